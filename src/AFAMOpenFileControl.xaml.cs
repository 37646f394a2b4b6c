/*
 * WPF control for the file-selection step of the wizard. Its Button_Click handler shows an
 * OpenFileDialog for CSV files and replaces the view model's FileNames with the choice. It then
 * runs the view model's "CreateMapping" command, publishes AFAMInputFileChangedEvent with a copy
 * of the names, and finally runs "UpdateWizard". Setting ViewModel makes it the DataContext and
 * rebuilds the Open and Check buttons, which are bound to the view model's commands and exposed
 * through CustomerizedButtons. UnityContainer and EventAggregator are filled by property
 * injection, so BuildUp must run before a click.
 */
using BelneLia.TorroRex.UI.Infrastructure;
using BelneLia.TorroRex.Utility;
using Microsoft.Practices.Composite.Events;
using Unity;
using Microsoft.Win32;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace AFAMAssayConverter
{
    /// <summary>
    /// Interaction logic for AFAMOpenFileControl.xaml
    /// </summary>
    public partial class AFAMOpenFileControl : IAfamWizardWorkspaceControl
    {
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register("ViewModel", typeof(AFAMOpenFileViewModel), typeof(AFAMOpenFileControl),
                new UIPropertyMetadata(null, OnViewModelPropertyChanged));

        public static readonly DependencyProperty CustomerizedButtonsProperty =
            DependencyProperty.Register("CustomerizedButtons", typeof(List<Button>), typeof(AFAMOpenFileControl),
                new UIPropertyMetadata(null));

        private List<Button> _customerBtns = new List<Button>();

        public AFAMOpenFileControl()
        {
            InitializeComponent();
            // ViewModel still holds its default null here, so the real DataContext comes from
            // OnViewModelPropertyChanged once a view model is assigned.
            DataContext = ViewModel;
            AFAMHelpProvider.SetHelpId(this, "551610");
        }

        public AFAMOpenFileViewModel ViewModel
        {
            get { return (AFAMOpenFileViewModel)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        static private void OnViewModelPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ctrl = d as AFAMOpenFileControl;
            if (ctrl != null)
            {
                // A null new value leaves the old DataContext in place, but the buttons are still
                // rebuilt, this time without commands.
                if (e.NewValue != null)
                {
                    ctrl.DataContext = e.NewValue;
                }

                ctrl.SetOpenButton();
            }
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

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();

            // Default file extension
            dlg.DefaultExt = "csv";
            dlg.Filter = "PIMS CSV File (*.csv)|*.csv";

            bool? result = dlg.ShowDialog();

            // Process open file dialog box results
            if ((result.HasValue && result.Value != true) || dlg.FileNames.Count() <= 0)
            {
                return;
            }

            // A new selection replaces the list rather than adding to it.
            ViewModel.FileNames.Clear();
            foreach (var item in dlg.FileNames)
            {
                ViewModel.FileNames.Add(item);
            }

            var gridView = ListView.View as GridView;
            if (gridView != null)
            {
                foreach (var column in gridView.Columns)
                {
                    // Setting the width to its actual value and then to NaN (auto) makes each
                    // column size itself again to the new file names.
                    column.Width = column.ActualWidth;
                    column.Width = double.NaN; 
                }
            }

            ViewModel.RunCommand("CreateMapping");

            // The ToList copy keeps subscribers' lists apart from FileNames, which the next
            // selection clears. Publishing comes after CreateMapping and before UpdateWizard.
            EventAggregator.GetEvent<AFAMInputFileChangedEvent>().Publish(new AFAMInputFileChangedEventArgs
            {
                FileNames = ViewModel.FileNames.ToList()
            });

            ViewModel.RunCommand("UpdateWizard");
        }

        public List<Button> CustomerizedButtons
        {
            get { return (List<Button>) GetValue(CustomerizedButtonsProperty); }
            set { SetValue(CustomerizedButtonsProperty, value); }
        }

        private void SetOpenButton()
        {
            // A new list each time, so setting CustomerizedButtons tells the shell of the change.
            _customerBtns = new List<Button>();

            var openBtn = new Button
            {
                Content = Properties.Resources.BtnOpen,
            };

            var updateBtn = new Button
            {
                Content = Properties.Resources.BtnCheck,
            };

            // Without a view model both buttons are still shown, but they have no command.
            if (ViewModel != null)
            {
                openBtn.Command = ViewModel.OpenFileCommand;
                updateBtn.Command = ViewModel.CheckUpdateCommand;
            }

            _customerBtns.Add(openBtn);
            _customerBtns.Add(updateBtn);

            CustomerizedButtons = _customerBtns;
        }
    }
}
