/*
 * Drives the wizard's view models without their views. CreateWizard assembles the four steps on
 * one container and event aggregator, and PublishInputFiles raises the file-change event that the
 * open-file and convert steps react to. The tests check module loading and singleton registration,
 * which buttons close the wizard, and when Next and Open File are enabled. They also check how
 * conversion tasks and their output paths follow the chosen input files. Temporary files serve as
 * inputs, so deleting one changes what the steps see as existing.
 */
using BelneLia.HtmlHelp.HelpIntegration;
using BelneLia.TorroRex.UI.Infrastructure;
using BelneLia.TorroRex.Utility;
using BelneLia.Visualisation.CommonShell;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Modularity;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Unity;
using Xunit;

namespace AFAMAssayConverter.Tests
{
    public class WizardTests
    {
        /// <summary>
        /// The wizard's four steps with their buttons, as WizardSetup adds them (without their
        /// WPF views).
        /// </summary>
        private static AFAMWizardViewModel CreateWizard(IUnityContainer container)
        {
            // Every step gets the aggregator resolved from the same container, so an event
            // published through it reaches all of them.
            IEventAggregator eventAggregator = container.Resolve<IEventAggregator>();
            AFAMWizardViewModel wizard = new AFAMWizardViewModel(container, eventAggregator);
            AFAMWizardButton nextBackCancel = AFAMWizardButton.Next | AFAMWizardButton.Back | AFAMWizardButton.Cancel;
            // The first step shows no Back button, and the last shows Finished and Back in place
            // of Next and Cancel.
            wizard.AddWizardStep(new AFAMWizardStepBuilder { WorkspaceVm = new AFAMOpenFileViewModel(container, eventAggregator), VisiableButton = AFAMWizardButton.Next | AFAMWizardButton.Cancel, EnabledButton = AFAMWizardButton.Next | AFAMWizardButton.Cancel });
            wizard.AddWizardStep(new AFAMWizardStepBuilder { WorkspaceVm = new AFAMMapCompViewModel(container, eventAggregator), VisiableButton = nextBackCancel, EnabledButton = nextBackCancel });
            wizard.AddWizardStep(new AFAMWizardStepBuilder { WorkspaceVm = new AFAMMapPropViewModel(container, eventAggregator), VisiableButton = nextBackCancel, EnabledButton = nextBackCancel });
            wizard.AddWizardStep(new AFAMWizardStepBuilder { WorkspaceVm = new AFAMConvertFileViewModel(container, eventAggregator), VisiableButton = AFAMWizardButton.Finished | AFAMWizardButton.Back, EnabledButton = AFAMWizardButton.Finished | AFAMWizardButton.Back });
            wizard.CurrentStep = wizard.Steps.First();
            return wizard;
        }

        private static void PublishInputFiles(IUnityContainer container, params string[] fileNames)
        {
            // Publishing this event is how the steps learn the selected file names.
            container.Resolve<IEventAggregator>().GetEvent<AFAMInputFileChangedEvent>().Publish(new AFAMInputFileChangedEventArgs { FileNames = fileNames.ToList() });
        }

        [Fact]
        public void StartLoadsTheModulesWhichRegisterTheShellServicesOnce()
        {
            AFAMShellModuleCatalog catalog = new AFAMShellModuleCatalog();
            catalog.Load();

            // Type.GetType resolves each type name the catalog lists, so these checks fail if a
            // module type cannot be loaded.
            Assert.Contains(catalog.Modules, m => m.ModuleName == "AFAMAssayConverter" && Type.GetType(m.ModuleType) == typeof(Module));
            Assert.Contains(catalog.Modules, m => Type.GetType(m.ModuleType) == typeof(HtmlHelpIntegrationModule));

            IUnityContainer container = new UnityContainer();
            foreach (ModuleInfo module in catalog.Modules)
            {
                ((IModule)container.Resolve(Type.GetType(module.ModuleType))).Initialize();
            }
            Assert.IsType<GeneralScreenFactory>(container.Resolve<IScreenFactoryCatalog>());
            // Resolving twice gives the same instance, so each of the two services is expected as
            // a single shared instance.
            Assert.Same(container.Resolve<IScreenFactoryCatalog>(), container.Resolve<IScreenFactoryCatalog>());
            Assert.IsType<GeneralViewRegistry>(container.Resolve<ICommonShellViewRegistry>());
            Assert.Same(container.Resolve<ICommonShellViewRegistry>(), container.Resolve<ICommonShellViewRegistry>());
        }

        [Fact]
        public void CancelOnMapComponentsClosesTheWizardAndNextDoesNot()
        {
            AFAMWizardViewModel wizard = CreateWizard(TestData.CreateContainer());
            List<AFAMWizardButton> closedBy = new List<AFAMWizardButton>();
            wizard.CloseRequested += (sender, e) => closedBy.Add(e.Button);
            // The test jumps straight to Map Components, without any assay loaded in the first
            // step.
            wizard.CurrentStep = wizard.Steps[1];

            wizard.ClickButton(AFAMWizardButton.Next);
            Assert.Empty(closedBy);
            // Map Properties has no mapping yet, so Next stays on Map Components.
            Assert.Same(wizard.Steps[1], wizard.CurrentStep);

            wizard.ClickButton(AFAMWizardButton.Cancel);
            // Assert.Single also checks that Cancel raised exactly one close request.
            Assert.Equal(AFAMWizardButton.Cancel, Assert.Single(closedBy));
        }

        [Fact]
        public void FinishedOnConvertClosesTheWizard()
        {
            AFAMWizardViewModel wizard = CreateWizard(TestData.CreateContainer());
            List<AFAMWizardButton> closedBy = new List<AFAMWizardButton>();
            wizard.CloseRequested += (sender, e) => closedBy.Add(e.Button);
            wizard.CurrentStep = wizard.Steps[3];

            wizard.ClickButton(AFAMWizardButton.Finished);

            // Finished on the last step raises exactly one close request, carrying Finished.
            Assert.Equal(AFAMWizardButton.Finished, Assert.Single(closedBy));
        }

        [Fact]
        public void UpdateWizardEnablesNextOnlyWithAnAssayAndAFile()
        {
            AFAMWizardViewModel wizard = CreateWizard(TestData.CreateContainer());
            AFAMOpenFileViewModel selectFile = (AFAMOpenFileViewModel)wizard.Steps[0].WorkspaceVm;

            selectFile.FileNames.Add("crudes.csv");
            selectFile.RunCommand("UpdateWizard");
            // A file without an assay leaves only Cancel enabled.
            Assert.Equal(AFAMWizardButton.Cancel, wizard.Steps[0].EnabledButton);

            selectFile.PimsAssay = new PIMSAssay();
            selectFile.RunCommand("UpdateWizard");
            // Any assay, even an empty one, together with a file enables Next.
            Assert.Equal(AFAMWizardButton.Next | AFAMWizardButton.Cancel, wizard.Steps[0].EnabledButton);
        }

        [Fact]
        public void ConvertStepHasOneTaskPerAssayWhileItsInputFileExists()
        {
            IUnityContainer container = TestData.CreateContainer();
            AFAMWizardViewModel wizard = CreateWizard(container);
            AFAMOpenFileViewModel selectFile = (AFAMOpenFileViewModel)wizard.Steps[0].WorkspaceVm;
            AFAMConvertFileViewModel convert = (AFAMConvertFileViewModel)wizard.Steps[3].WorkspaceVm;
            string input = Path.GetTempFileName();
            string folder = Path.GetDirectoryName(input);
            List<PIMSAssay> assays;
            // The select-file step holds the merged assay and, keyed by input path, the assays
            // read from that file.
            selectFile.PimsAssay = TestData.CreateMapping(container, out assays);
            selectFile.CoverterAssays.Add(input, assays);

            PublishInputFiles(container, input);

            // There is one task for each assay, and each writes "<assay name>_Refsys.csv" in its
            // input file's folder.
            Assert.Equal(new[] { Path.Combine(folder, "ARL_Refsys.csv"), Path.Combine(folder, "BRT_Refsys.csv") }, convert.Tasks.Select(t => t.OutputFile));
            Assert.True(convert.ConvertCommand.CanExecute(null));
            foreach (ConversionTask task in convert.Tasks)
            {
                task.IsSelected = false;
            }
            // With no task selected, the command cannot run.
            Assert.False(convert.ConvertCommand.CanExecute(null));
            convert.Tasks[0].IsSelected = true;
            File.Delete(input);
            // One task is selected again, but the input file is gone, so the command still cannot
            // run.
            Assert.False(convert.ConvertCommand.CanExecute(null));

            // Files picked later from another folder get their outputs in that folder.
            string otherInput = Path.Combine(folder, Path.GetRandomFileName(), "other.csv");
            selectFile.CoverterAssays.Add(otherInput, assays);
            PublishInputFiles(container, otherInput);
            Assert.Equal(Path.Combine(Path.GetDirectoryName(otherInput), "ARL_Refsys.csv"), convert.Tasks[0].OutputFile);

            // A step that has not heard of the files builds the same tasks from the select-file step.
            selectFile.FileNames.Add(input);
            // This step is created after the events were published, and with Parent set it reads
            // the file names and assays from the select-file step.
            AFAMConvertFileViewModel later = new AFAMConvertFileViewModel(container, container.Resolve<IEventAggregator>()) { Parent = wizard };
            Assert.Equal(Path.Combine(folder, "ARL_Refsys.csv"), later.Tasks[0].OutputFile);
        }

        [Fact]
        public void OpenFileIsDisabledWhileAListedFileIsMissing()
        {
            IUnityContainer container = TestData.CreateContainer();
            AFAMOpenFileViewModel selectFile = new AFAMOpenFileViewModel(container, container.Resolve<IEventAggregator>());
            string existing = Path.GetTempFileName();

            PublishInputFiles(container, existing, existing + ".missing");
            // One listed file does not exist, so Open File is disabled.
            Assert.False(selectFile.OpenFileCommand.CanExecute(null));

            PublishInputFiles(container, existing);
            // Once only the existing file is listed, Open File is enabled again.
            Assert.True(selectFile.OpenFileCommand.CanExecute(null));
            File.Delete(existing);
        }
    }
}
