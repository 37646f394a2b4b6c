/*
 * Binds a wizard workspace view to an AFAMMapPropViewModel and supplies the Open, Import and
 * Export buttons that go with it. Setting ViewModel runs the change callback. The callback makes
 * the new view model the DataContext and builds a new button list wired to that view model's
 * commands. The list is then published through CustomerizedButtons for whatever shows the
 * control's buttons.
 */
using BelneLia.TorroRex.UI.Infrastructure;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace AFAMAssayConverter
{
    /// <summary>
    /// Interaction logic for AFAMMapPropControl.xaml
    /// </summary>
    public partial class AFAMMapPropControl : UserControl, IAfamWizardWorkspaceControl
    {
        /// <summary>
        /// WPF calls OnViewModelPropertyChanged only when the value really changes, so assigning
        /// the same view model again rebuilds no buttons.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register("ViewModel", typeof(AFAMMapPropViewModel), typeof(AFAMMapPropControl),
                new UIPropertyMetadata(null, OnViewModelPropertyChanged));

        /// <summary>
        /// Null until the first ViewModel change; after that it holds the list that SetOpenButton
        /// built last.
        /// </summary>
        public static readonly DependencyProperty CustomerizedButtonsProperty =
            DependencyProperty.Register("CustomerizedButtons", typeof(List<Button>), typeof(AFAMMapPropControl),
                new UIPropertyMetadata(null));

        private List<Button> _customerBtns = new List<Button>();

        public AFAMMapPropControl()
        {
            InitializeComponent();
            AFAMHelpProvider.SetHelpId(this, "551612");
        }

        public AFAMMapPropViewModel ViewModel
        {
            get { return (AFAMMapPropViewModel)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        private static void OnViewModelPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AFAMMapPropControl control = d as AFAMMapPropControl;
            if (control != null)
            {
                control.DataContext = e.NewValue;
                control.SetOpenButton();
            }
        }

        public List<Button> CustomerizedButtons
        {
            get { return (List<Button>)GetValue(CustomerizedButtonsProperty); }
            set { SetValue(CustomerizedButtonsProperty, value); }
        }

        /// <summary>
        /// Open, Import and Export, rebuilt on each view-model change so their commands point at
        /// the current view model.
        /// </summary>
        private void SetOpenButton()
        {
            // A new list rather than a cleared one: setting CustomerizedButtons to the same
            // reference would raise no property change, so bindings to it would not update.
            _customerBtns = new List<Button>();

            Button btnOpen = new Button { Content = Properties.Resources.BtnOpen };
            Button btnImport = new Button { Content = Properties.Resources.BtnImport };
            Button btnExport = new Button { Content = Properties.Resources.BtnExport };

            // With a null view model, for example after ViewModel is cleared, the three buttons
            // are still published, only without commands.
            if (ViewModel != null)
            {
                btnOpen.Command = ViewModel.OpenFileCommand;
                btnImport.Command = ViewModel.ImportTemplateCommand;
                btnExport.Command = ViewModel.ExportTemplateCommand;
            }

            _customerBtns.Add(btnOpen);
            _customerBtns.Add(btnImport);
            _customerBtns.Add(btnExport);

            CustomerizedButtons = _customerBtns;
        }
    }
}
