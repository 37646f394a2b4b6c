/*
 * Fills the shell's module catalog in a fixed order: first the help-integration module by type
 * name, then modules found in this assembly, then modules from each path in AdditionalAssemblies,
 * and finally the base class's own loading. Paths must be added before loading, because InnerLoad
 * reads the list only once.
 */
using BelneLia.HtmlHelp.HelpIntegration;
using BelneLia.Visualisation.CommonShell;
using Microsoft.Practices.Composite.Modularity;
using System.Collections.Generic;
using System.Reflection;

namespace AFAMAssayConverter
{
    internal class AFAMShellModuleCatalog : ConfigurationModuleCatalog
    {
        private readonly List<string> _additionalAssemblies = new List<string>();

        public AFAMShellModuleCatalog()
        {
        }

        protected override void InnerLoad()
        {
            this.AddModule("BelneLia.HtmlHelp.HelpIntegration.HtmlHelpIntegrationModule", typeof(HtmlHelpIntegrationModule).AssemblyQualifiedName);
            this.AddModulesFromAssembly(GetType().Assembly);
            foreach (string enumerateAllAssembly in AdditionalAssemblies)
            {
                // Assembly.LoadFile requires an absolute path.
                Assembly asm = Assembly.LoadFile(enumerateAllAssembly);
                this.AddModulesFromAssembly(asm);
            }

            base.InnerLoad();
        }
        public List<string> AdditionalAssemblies
        {
            get { return _additionalAssemblies; }
        }
    }
}
