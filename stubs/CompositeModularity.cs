// Stand-in for the Composite Application Library (Microsoft.Practices.Composite.Modularity):
// modules, the module attribute and a catalog that lists the modules added to it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Microsoft.Practices.Composite.Modularity
{
    public interface IModule
    {
        void Initialize();
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ModuleAttribute : Attribute
    {
        public string ModuleName { get; set; }
    }

    public class ModuleInfo
    {
        public ModuleInfo(string moduleName, string moduleType)
        {
            ModuleName = moduleName;
            ModuleType = moduleType;
        }

        public string ModuleName { get; private set; }

        /// <summary>
        /// Assembly-qualified name of the module's type.
        /// </summary>
        public string ModuleType { get; private set; }
    }

    public class ConfigurationModuleCatalog
    {
        private readonly List<ModuleInfo> _modules = new List<ModuleInfo>();

        public List<ModuleInfo> Modules
        {
            get { return _modules; }
        }

        public void Load()
        {
            InnerLoad();
        }

        /// <summary>
        /// Modules from a configuration file would be added here; this stand-in reads none.
        /// </summary>
        protected virtual void InnerLoad()
        {
        }

        public void AddModule(string moduleName, string moduleType)
        {
            _modules.Add(new ModuleInfo(moduleName, moduleType));
        }

        public void AddModulesFromAssembly(Assembly assembly)
        {
            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                // Types whose base library cannot be loaded here are skipped.
                types = ex.Types.Where(t => t != null).ToArray();
            }

            foreach (Type type in types.Where(t => typeof(IModule).IsAssignableFrom(t) && !t.IsAbstract))
            {
                ModuleAttribute attribute = type.GetCustomAttributes(typeof(ModuleAttribute), false).OfType<ModuleAttribute>().FirstOrDefault();
                if (attribute != null)
                {
                    AddModule(attribute.ModuleName, type.AssemblyQualifiedName);
                }
            }
        }
    }
}
