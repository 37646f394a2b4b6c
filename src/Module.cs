/*
 * Registers the module's screen factory catalog and view registry with the Unity container when
 * the module system calls Initialize.
 */
using BelneLia.Visualisation.CommonShell;
using Microsoft.Practices.Composite.Modularity;
using Unity;
using Unity.Lifetime;
using BelneLia.TorroRex.UI.Model;

namespace AFAMAssayConverter
{
    [Module(ModuleName = "AFAMAssayConverter")]
    public class Module : IModule
    {
        IUnityContainer _container = null;
        public Module(IUnityContainer container)
        {
            _container = container;
        }

        public void Initialize()
        {
            // ContainerControlledLifetimeManager keeps one instance per container, so every
            // resolve of the interface returns the same object.
            _container.RegisterType<IScreenFactoryCatalog, GeneralScreenFactory>(new ContainerControlledLifetimeManager());
            _container.RegisterType<ICommonShellViewRegistry, GeneralViewRegistry>(new ContainerControlledLifetimeManager());
        }
    }
}
