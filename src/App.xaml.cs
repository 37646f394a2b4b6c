/*
 * Builds the Unity container and the shared services at startup, initializes every module the
 * catalog lists in catalog order, then prepares the wizard window and shows it as the main window.
 */
using BelneLia.TorroRex.Infrastructure;
using BelneLia.TorroRex.UI.Infrastructure;
using BelneLia.TorroRex.Utility;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Modularity;
using System;
using System.Windows;
using Unity;

namespace AFAMAssayConverter
{
    /// <summary>
    /// Sets up the container and the host services, initializes the modules of the catalog and
    /// shows the converter wizard.
    /// </summary>
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            IUnityContainer container = new UnityContainer();
            IEventAggregator eventAggregator = new EventAggregator();
            // The same aggregator instance goes to the container and to WizardSetup, so both work
            // on one set of events.
            container.RegisterInstance<IEventAggregator>(eventAggregator);
            container.RegisterInstance<IAfamUnitTable>(new AfamUnitTable());
            container.RegisterInstance<IAfamComponentList>(new AfamComponentList());
            // A named type registration: resolving IAfamViewModel needs the name
            // "AFAMWizardViewModel", and with Unity's default lifetime each resolve creates a new
            // view model.
            container.RegisterType<IAfamViewModel, AFAMWizardViewModel>("AFAMWizardViewModel");

            AFAMShellModuleCatalog catalog = new AFAMShellModuleCatalog();
            catalog.Load();
            foreach (ModuleInfo module in catalog.Modules)
            {
                ((IModule)container.Resolve(Type.GetType(module.ModuleType))).Initialize();
            }

            AFAMWizardWindow window = new AFAMWizardWindow();
            new WizardSetup(container, eventAggregator).DisplaySetupWizardWindow(window);
            MainWindow = window;
            window.Show();
        }
    }
}
