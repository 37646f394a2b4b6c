// Stand-in for the host application framework's shell and help services
// (BelneLia.Visualisation.CommonShell, BelneLia.HtmlHelp.HelpIntegration): empty services that
// the converter's module registers, and a help module that has nothing to set up.
using Microsoft.Practices.Composite.Modularity;

namespace BelneLia.Visualisation.CommonShell
{
    public interface IScreenFactoryCatalog
    {
    }

    public interface ICommonShellViewRegistry
    {
    }

    public class GeneralScreenFactory : IScreenFactoryCatalog
    {
    }

    public class GeneralViewRegistry : ICommonShellViewRegistry
    {
    }
}

namespace BelneLia.HtmlHelp.HelpIntegration
{
    public class HtmlHelpIntegrationModule : IModule
    {
        public void Initialize()
        {
        }
    }
}
