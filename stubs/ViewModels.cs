// Stand-in for the host application framework's view-model bases and wizard events
// (BelneLia.TorroRex.Utility): the parent/child view-model tree, the wizard workspace base that
// answers the wizard's button and navigator events, and the small helpers the steps call.
using BelneLia.TorroRex.UI.Infrastructure;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Unity;

namespace BelneLia.TorroRex.Utility
{
    [Flags]
    public enum AFAMWizardButton
    {
        New = 1,
        Back = 2,
        Next = 4,
        Finished = 8,
        Cancel = 16,
        Help = 32
    }

    public class AFAMWizardButtonGroupClickEventArgs : EventArgs
    {
        public string CurrentStepVMType { get; set; }
        public AFAMWizardButton ClickedButton { get; set; }
    }

    public class AFAMWizardNavPanSelItemChangedEventArgs : EventArgs
    {
        public string OldVmType { get; set; }
        public string NewVmType { get; set; }
    }

    public class AFAMWizardButtonGroupClickEvent : CompositePresentationEvent<AFAMWizardButtonGroupClickEventArgs>
    {
    }

    public class AFAMWizardNavPanSelItemChangedEvent : CompositePresentationEvent<AFAMWizardNavPanSelItemChangedEventArgs>
    {
    }

    public class AFAMRefreshNavigatorPaneEvent : CompositePresentationEvent<object>
    {
    }

    public class AFAMCommandGeneralResult
    {
        public object Parameter { get; set; }
        public object Result { get; set; }
    }

    public interface IAfamViewModel
    {
        string Type { get; set; }
        IAfamViewModel Parent { get; set; }
        List<IAfamViewModel> Children { get; }
        void RunCommand(string commandname, object args);
    }

    public class AFAMBasicViewModel : IAfamViewModel, INotifyPropertyChanged
    {
        private readonly List<IAfamViewModel> _children = new List<IAfamViewModel>();

        public IUnityContainer UnityContainer { get; set; }
        public IEventAggregator EventAggregator { get; set; }
        public string Type { get; set; }
        public IAfamViewModel Parent { get; set; }

        public List<IAfamViewModel> Children
        {
            get { return _children; }
        }

        public virtual bool IsCompleted
        {
            get { return false; }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public void RunCommand(string commandname)
        {
            RunCommand(commandname, null);
        }

        public virtual void RunCommand(string commandname, object args)
        {
        }

        public virtual void BuildData()
        {
        }

        /// <summary>
        /// Finds the view model of the given Type among the children of the top-most parent, that
        /// is, a sibling step of the wizard.
        /// </summary>
        public IAfamViewModel FindChildViewModel(string type)
        {
            IAfamViewModel top = this;
            while (top.Parent != null)
            {
                top = top.Parent;
            }
            return top.Children.FirstOrDefault(c => string.Equals(c.Type, type));
        }
    }

    public class AFAMWizardWorkspaceBaseViewModel : AFAMBasicViewModel
    {
        public AFAMWizardWorkspaceBaseViewModel(IUnityContainer container, IEventAggregator eventAggregator)
        {
            UnityContainer = container;
            EventAggregator = eventAggregator;
        }

        public virtual void ButtonGroupClick(object sender, AFAMWizardButtonGroupClickEventArgs e)
        {
        }

        protected virtual void NavPanSelItemChanged(object sender, AFAMWizardNavPanSelItemChangedEventArgs e)
        {
        }

        public void SubscribeWizardButtonGroupClick()
        {
            EventAggregator.GetEvent<AFAMWizardButtonGroupClickEvent>().Subscribe(e => ButtonGroupClick(Parent, e));
        }

        public void SubscribeWizardNavPanSelItemChanged()
        {
            EventAggregator.GetEvent<AFAMWizardNavPanSelItemChangedEvent>().Subscribe(e => NavPanSelItemChanged(Parent, e));
        }

        public virtual bool CanBeNavigatedTo(AFAMWizardStep oldStep)
        {
            return true;
        }

        public virtual bool WantCloseWizard(AFAMWizardButton button, bool canSaveOtherData)
        {
            return true;
        }

        public virtual void SaveChangeBeforeCloseWizard()
        {
        }

        public void RaiseCloseWizard(AFAMWizardButton button)
        {
            AFAMWizardViewModel wizard = Parent as AFAMWizardViewModel;
            if (wizard != null)
            {
                wizard.RequestClose(button);
            }
        }

        /// <summary>
        /// With refresh set, this view model's own step gets enabledButton as its enabled buttons,
        /// loses hiddenButton from its visible buttons and gets defaultButton as its default.
        /// </summary>
        public void OnUpdateWizard(bool refresh, AFAMWizardButton defaultButton, AFAMWizardButton hiddenButton, AFAMWizardButton enabledButton)
        {
            AFAMWizardViewModel wizard = Parent as AFAMWizardViewModel;
            if (!refresh || wizard == null)
            {
                return;
            }
            AFAMWizardStep step = wizard.Steps.FirstOrDefault(s => s.WorkspaceVm == this);
            if (step == null)
            {
                return;
            }
            step.EnabledButton = enabledButton;
            step.VisiableButton &= ~hiddenButton;
            step.DefaultButton = defaultButton;
            AFAMUtility.RefreshNavigatorPane(EventAggregator);
        }
    }

    public static class AFAMUtility
    {
        /// <summary>
        /// "[3]" gives 3; anything else gives -1.
        /// </summary>
        public static int GetDataIndexFromString(string text)
        {
            int index;
            if (text != null && text.Length > 2 && text.StartsWith("[") && text.EndsWith("]")
                && int.TryParse(text.Substring(1, text.Length - 2), NumberStyles.None, CultureInfo.InvariantCulture, out index))
            {
                return index;
            }
            return -1;
        }

        public static void RefreshNavigatorPane(IEventAggregator eventAggregator)
        {
            eventAggregator.GetEvent<AFAMRefreshNavigatorPaneEvent>().Publish(null);
        }

        public static DependencyObject GetParentByType(DependencyObject child, Type type)
        {
            DependencyObject current = child;
            while (current != null)
            {
                current = VisualTreeHelper.GetParent(current);
                if (current != null && type.IsInstanceOfType(current))
                {
                    return current;
                }
            }
            return null;
        }
    }
}
