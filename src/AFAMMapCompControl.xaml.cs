using BelneLia.TorroRex.UI.Infrastructure;
using BelneLia.TorroRex.Utility;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace AFAMAssayConverter
{
    /// <summary>
    /// Interaction logic for AFAMMapCompControl.xaml
    /// </summary>
    public partial class AFAMMapCompControl : UserControl, IAfamWizardWorkspaceControl
    {
        public AFAMMapCompControl()
        {
            InitializeComponent();
            // The template is looked up here, so the boiling temperature column header can show
            // its unit.
            var fvtColHeaderTemplate = FindResource("ColumnHeaderWithUnitTemplate") as System.Windows.DataTemplate;
            MapComp.FVTColHeaderTemplate = fvtColHeaderTemplate;
            AFAMHelpProvider.SetHelpId(this, "551611");
        }

        // Using a DependencyProperty as the backing store for ViewModel.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register("ViewModel", typeof(AFAMMapCompViewModel), typeof(AFAMMapCompControl),
                                        new UIPropertyMetadata(null, OnViewModelPropertyChanged));

        public AFAMMapCompViewModel ViewModel
        {
            get { return (AFAMMapCompViewModel)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        /// <summary>
        /// Clearing ViewModel to null leaves the old DataContext and grid view model in place.
        /// </summary>
        private static void OnViewModelPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AFAMMapCompControl control = d as AFAMMapCompControl;
            if (control != null && e.NewValue != null)
            {
                control.DataContext = e.NewValue;
                control.OnViewModelChanged(e.OldValue as AFAMMapCompViewModel, e.NewValue as AFAMMapCompViewModel);
            }
        }

        private void OnViewModelChanged(AFAMMapCompViewModel oldValue, AFAMMapCompViewModel newValue)
        {
            MapComp.ViewModel = newValue;
            SetOpenButton();
        }
        List<Button> _customerBtns = new List<Button>();
        public List<Button> CustomerizedButtons
        {
            get { return (List<Button>)GetValue(CustomerizedButtonsProperty); }
            set { SetValue(CustomerizedButtonsProperty, value); }
        }
        // Using a DependencyProperty as the backing store for CustomerizedButtons.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty CustomerizedButtonsProperty =
            DependencyProperty.Register("CustomerizedButtons", typeof(List<Button>), typeof(AFAMMapCompControl), new UIPropertyMetadata(null));


        /// <summary>
        /// Builds the extra buttons for the wizard shell each time the view model changes, in a new
        /// list so the buttons do not pile up and the shell is told of the change.
        /// </summary>
        void SetOpenButton()
        {
            _customerBtns = new List<Button>();

            Button btnOpen = new Button()
            {
                Content = Properties.Resources.BtnOpen,
            };
            Button btnCheck = new Button()
            {
                Content = Properties.Resources.BtnCheck,
            };

            if (ViewModel != null)
            {
                btnOpen.Command = ViewModel.OpenFileCommand;
                btnCheck.Command = ViewModel.CheckUpdateCommand;
            }

            // Only the Open button is shown; Check gets a command but is never added to the list.
            _customerBtns.Add(btnOpen);
            CustomerizedButtons = _customerBtns;
        }
    }
}
