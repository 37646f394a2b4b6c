/*
 * Builds the converter's four-step wizard and gives it to a window. DisplaySetupWizardWindow
 * resolves the wizard view model by name, sets its header and adds the steps in order: file
 * selection, component mapping, property mapping and conversion. It then registers step links,
 * makes the first step current and assigns the view model to the window. Each step gets a new
 * control filled by BuildUp and a new view model sharing the same container and event aggregator.
 * The control and view model are wrapped in an AFAMWizardStepBuilder with a navigation title and
 * button flags.
 */
using BelneLia.TorroRex.UI.Infrastructure;
using BelneLia.TorroRex.Utility;
using Microsoft.Practices.Composite.Events;
using Unity;
using System.Linq;

namespace AFAMAssayConverter
{
    /// <summary>
    /// The converter wizard. Given the IUnityContainer, sets up the steps.
    /// </summary>
    public class WizardSetup
    {
        public WizardSetup(IUnityContainer container, IEventAggregator eventAggregator)
        {
            UnityContainer = container;
            EventAggregator = eventAggregator;
        }

        /// <summary>
        /// Gets or sets the Unity container.
        /// </summary>
        [Dependency]
        public IUnityContainer UnityContainer { get; set; }

        /// <summary>
        /// Gets or sets the event aggregator.
        /// </summary>
        [Dependency]
        public IEventAggregator EventAggregator { get; set; }

        /// <summary>
        /// Each label is read from the resources on every access and is used both as the step name
        /// and as its navigation title.
        /// </summary>
        private static string SelectFileToConvert
        {
            get { return Properties.Resources.TextWizardLabelSelectFile; }
        }

        private static string MapComponents
        {
            get { return Properties.Resources.TextWizardLabelMapComponent; }
        }

        private static string MapProperties
        {
            get { return Properties.Resources.TextWizardLabelMapProperty; }
        }

        private static string ConvertFile
        {
            get { return Properties.Resources.TextWizardLabelConvert; }
        }

        /// <summary>
        /// Sets up the wizard steps and assigns the wizard view model to the window.
        /// </summary>
        public void DisplaySetupWizardWindow(AFAMWizardWindow wizardWindow)
        {
            // Resolved by name from the container. The as cast yields null for any other type, and
            // the next line would then throw.
            AFAMWizardViewModel wizardVM = UnityContainer.Resolve<IAfamViewModel>("AFAMWizardViewModel") as AFAMWizardViewModel;
            wizardVM.HeaderText = Properties.Resources.TextWizardHeader;
            wizardVM.HelpId = null;

            // Steps are added in display order, so Steps.First() below is the file-selection step.
            AddSelectFileToConverterStep(wizardVM);
            AddMapCompStep(wizardVM);
            AddMapPropStep(wizardVM);
            AddConvertFileStep(wizardVM);

            SetActiveSteps(wizardVM);
            // Four steps were just added, so Steps is not empty and First() does not throw.
            wizardVM.CurrentStep = wizardVM.Steps.First();
            wizardWindow.ViewModel = wizardVM;
        }

        private void AddSelectFileToConverterStep(AFAMWizardViewModel wizardVM)
        {
            var ctrl = new AFAMOpenFileControl();
            // BuildUp fills the control's [Dependency] properties, such as the EventAggregator the
            // open-file control uses when the file list changes.
            UnityContainer.BuildUp(ctrl);

            // The view model shares the wizard's container and event aggregator, so events it
            // publishes or subscribes to pass through the same aggregator as the other steps.
            var vm = new AFAMOpenFileViewModel(UnityContainer, EventAggregator);
            // Assigning ViewModel sets the control's DataContext and builds its Open and Check
            // buttons.
            ctrl.ViewModel = vm;
            // The first step has no Back button. The visible and enabled sets are the same, so
            // every shown button starts enabled.
            var step = new AFAMWizardStepBuilder
            {
                UnityContainer = UnityContainer,
                EventAggregator = EventAggregator,
                StepName = SelectFileToConvert,
                NavPaneItemImage = null,
                NavPaneTitle = SelectFileToConvert,
                WorkspaceCtrl = ctrl,
                WorkspaceVm = vm,
                VisiableButton = AFAMWizardButton.Next | AFAMWizardButton.Cancel,
                EnabledButton = AFAMWizardButton.Next | AFAMWizardButton.Cancel
            };

            wizardVM.AddWizardStep(step);
        }
        
        private void AddMapCompStep(AFAMWizardViewModel wizardVM)
        {
            var ctrl = new AFAMMapCompControl();
            UnityContainer.BuildUp(ctrl);

            var vm = new AFAMMapCompViewModel(UnityContainer, EventAggregator);
            ctrl.ViewModel = vm;
            // The middle steps show and enable Next, Back and Cancel.
            var pageOne = new AFAMWizardStepBuilder
            {
                UnityContainer = UnityContainer,
                EventAggregator = EventAggregator,
                StepName = MapComponents,
                NavPaneItemImage = null,
                NavPaneTitle = MapComponents,
                WorkspaceCtrl = ctrl,
                WorkspaceVm = vm,
                VisiableButton = AFAMWizardButton.Next | AFAMWizardButton.Back | AFAMWizardButton.Cancel,
                EnabledButton = AFAMWizardButton.Next | AFAMWizardButton.Back | AFAMWizardButton.Cancel
            };

            wizardVM.AddWizardStep(pageOne);
        }

        private void AddMapPropStep(AFAMWizardViewModel wizardVM)
        {
            var ctrl = new AFAMMapPropControl();
            UnityContainer.BuildUp(ctrl);

            var vm = new AFAMMapPropViewModel(UnityContainer, EventAggregator);
            ctrl.ViewModel = vm;
            var pageTwo = new AFAMWizardStepBuilder
            {
                UnityContainer = UnityContainer,
                EventAggregator = EventAggregator,
                StepName = MapProperties,
                NavPaneItemImage = null,
                NavPaneTitle = MapProperties,
                WorkspaceCtrl = ctrl,
                WorkspaceVm = vm,
                VisiableButton = AFAMWizardButton.Next | AFAMWizardButton.Back | AFAMWizardButton.Cancel,
                EnabledButton = AFAMWizardButton.Next | AFAMWizardButton.Back | AFAMWizardButton.Cancel
            };

            wizardVM.AddWizardStep(pageTwo);
        }

        private void AddConvertFileStep(AFAMWizardViewModel wizardVM)
        {
            var ctrl = new AFAMConvertFileControl();
            UnityContainer.BuildUp(ctrl);

            var vm = new AFAMConvertFileViewModel(UnityContainer, EventAggregator);
            ctrl.ViewModel = vm;
            // The last step swaps Next for Finished and has no Cancel.
            var pageFour = new AFAMWizardStepBuilder
            {
                UnityContainer = UnityContainer,
                EventAggregator = EventAggregator,
                StepName = ConvertFile,
                NavPaneItemImage = null,
                NavPaneTitle = ConvertFile,
                WorkspaceCtrl = ctrl,
                WorkspaceVm = vm,
                VisiableButton = AFAMWizardButton.Finished | AFAMWizardButton.Back,
                EnabledButton = AFAMWizardButton.Finished | AFAMWizardButton.Back
            };

            wizardVM.AddWizardStep(pageFour);
        }

        /// <summary>
        /// Links are given by plain string keys, each paired with a list of other keys. For
        /// example, the map-component key lists only the convert-file key.
        /// AFAMWizardViewModel.SetActiveSteps decides what the pairing means.
        /// </summary>
        private static void SetActiveSteps(AFAMWizardViewModel wizardVM)
        {
            wizardVM.SetActiveSteps("AFAMWizardSelectFileViewModel", new System.Collections.Generic.List<string> { "AFAMWizardMapPropViewModel", "AFAMWizardConvertFileViewModel" });
            wizardVM.SetActiveSteps("AFAMWizardMapCompViewModel", new System.Collections.Generic.List<string> { "AFAMWizardConvertFileViewModel" });
            wizardVM.SetActiveSteps("AFAMWizardMapPropViewModel", new System.Collections.Generic.List<string> { "AFAMWizardSelectFileViewModel" });
            wizardVM.SetActiveSteps("AFAMWizardConvertFileViewModel", new System.Collections.Generic.List<string> { "AFAMWizardSelectFileViewModel", "AFAMWizardMapCompViewModel" });
        }
    }
}
