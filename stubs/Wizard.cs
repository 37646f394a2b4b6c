// Stand-in for the host application framework's wizard (BelneLia.TorroRex.UI.Infrastructure): the
// wizard view model with its steps, navigation and close request, the step description, the
// interface of a step's view, the help-id holder and the predefined values.
using BelneLia.TorroRex.Utility;
using Microsoft.Practices.Composite.Events;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Unity;

namespace BelneLia.TorroRex.UI.Infrastructure
{
    public static class AFAMPreDefineValue
    {
        /// <summary>
        /// The final-boiling-point mark.
        /// </summary>
        public const double FBP = 9999d;
        public const double TOL = 0.001d;
    }

    public interface IAfamWizardWorkspaceControl
    {
        List<Button> CustomerizedButtons { get; set; }
    }

    public static class AFAMHelpProvider
    {
        public static readonly DependencyProperty HelpIdProperty =
            DependencyProperty.RegisterAttached("HelpId", typeof(string), typeof(AFAMHelpProvider), new PropertyMetadata(null));

        public static void SetHelpId(DependencyObject element, string helpId)
        {
            element.SetValue(HelpIdProperty, helpId);
        }
    }

    public class AFAMWizardStep
    {
        public string StepName { get; set; }
        public string NavPaneTitle { get; set; }
        public object NavPaneItemImage { get; set; }
        public IAfamWizardWorkspaceControl WorkspaceCtrl { get; set; }
        public AFAMWizardWorkspaceBaseViewModel WorkspaceVm { get; set; }
        public AFAMWizardButton VisiableButton { get; set; }
        public AFAMWizardButton EnabledButton { get; set; }
        public AFAMWizardButton DefaultButton { get; set; }
    }

    public class AFAMWizardStepBuilder : AFAMWizardStep
    {
        public IUnityContainer UnityContainer { get; set; }
        public IEventAggregator EventAggregator { get; set; }
    }

    public class AFAMWizardCloseEventArgs : EventArgs
    {
        public AFAMWizardButton Button { get; set; }
    }

    public class AFAMWizardViewModel : AFAMBasicViewModel
    {
        private readonly List<AFAMWizardStep> _steps = new List<AFAMWizardStep>();
        private readonly Dictionary<string, List<string>> _activeSteps = new Dictionary<string, List<string>>();
        private AFAMWizardStep _currentStep;
        private string _headerText;

        public AFAMWizardViewModel(IUnityContainer container, IEventAggregator eventAggregator)
        {
            UnityContainer = container;
            EventAggregator = eventAggregator;
            Type = "AFAMWizardViewModel";
            EventAggregator.GetEvent<AFAMRefreshNavigatorPaneEvent>().Subscribe(o => OnPropertyChanged("Steps"));
        }

        /// <summary>
        /// Raised when a step asks the wizard to close.
        /// </summary>
        public event EventHandler<AFAMWizardCloseEventArgs> CloseRequested;

        public string HeaderText
        {
            get { return _headerText; }
            set
            {
                _headerText = value;
                OnPropertyChanged("HeaderText");
            }
        }

        public string HelpId { get; set; }

        public List<AFAMWizardStep> Steps
        {
            get { return _steps; }
        }

        /// <summary>
        /// Setting the step publishes the navigator event with the old and the new step's
        /// view-model Type.
        /// </summary>
        public AFAMWizardStep CurrentStep
        {
            get { return _currentStep; }
            set
            {
                AFAMWizardStep oldStep = _currentStep;
                _currentStep = value;
                EventAggregator.GetEvent<AFAMWizardNavPanSelItemChangedEvent>().Publish(new AFAMWizardNavPanSelItemChangedEventArgs
                {
                    OldVmType = oldStep?.WorkspaceVm?.Type,
                    NewVmType = value?.WorkspaceVm?.Type
                });
                OnPropertyChanged("CurrentStep");
            }
        }

        public void AddWizardStep(AFAMWizardStepBuilder builder)
        {
            _steps.Add(builder);
            if (builder.WorkspaceVm != null)
            {
                builder.WorkspaceVm.Parent = this;
                Children.Add(builder.WorkspaceVm);
            }
        }

        /// <summary>
        /// Names the steps, by view-model Type, that the navigator may jump to from the step of
        /// vmType.
        /// </summary>
        public void SetActiveSteps(string vmType, List<string> activeVmTypes)
        {
            _activeSteps[vmType] = activeVmTypes;
        }

        /// <summary>
        /// Moves to a step chosen in the navigator when the current step's active list names it.
        /// </summary>
        public void SelectStep(AFAMWizardStep step)
        {
            List<string> active;
            if (step == null || _currentStep == null || step == _currentStep
                || !_activeSteps.TryGetValue(_currentStep.WorkspaceVm.Type, out active)
                || !active.Contains(step.WorkspaceVm.Type))
            {
                return;
            }
            if (step.WorkspaceVm.CanBeNavigatedTo(_currentStep))
            {
                CurrentStep = step;
            }
        }

        /// <summary>
        /// Tells every step which button was clicked on the current step; then Next and Back move
        /// to the neighbouring step when that step can be navigated to.
        /// </summary>
        public void ClickButton(AFAMWizardButton button)
        {
            AFAMWizardStep current = _currentStep;
            EventAggregator.GetEvent<AFAMWizardButtonGroupClickEvent>().Publish(new AFAMWizardButtonGroupClickEventArgs
            {
                CurrentStepVMType = current?.WorkspaceVm?.Type,
                ClickedButton = button
            });

            int index = _steps.IndexOf(current);
            int target = button == AFAMWizardButton.Next ? index + 1 : button == AFAMWizardButton.Back ? index - 1 : -1;
            if (current == _currentStep && index >= 0 && target >= 0 && target < _steps.Count
                && _steps[target].WorkspaceVm.CanBeNavigatedTo(current))
            {
                CurrentStep = _steps[target];
            }
        }

        public void RequestClose(AFAMWizardButton button)
        {
            CloseRequested?.Invoke(this, new AFAMWizardCloseEventArgs { Button = button });
        }
    }
}
