/*
 * Provides the WPF control for a wizard step that converts files and picks the output folder.
 * Setting the ViewModel dependency property makes it the DataContext and rebuilds the command
 * buttons that CustomerizedButtons exposes to the host. The folder button writes the chosen path
 * into the FolderName text box. Each change to that text then moves every task's output file into
 * the folder and replaces ViewModel.Tasks with a new collection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;
using System.IO;


using BelneLia.TorroRex.UI.Infrastructure;
using BelneLia.TorroRex.Utility;

namespace AFAMAssayConverter
{
    /// <summary>
    /// Interaction logic for AFAMConvertFileControl.xaml
    /// </summary>
    public partial class AFAMConvertFileControl : System.Windows.Controls.UserControl, IAfamWizardWorkspaceControl
    {
        /// <summary>
        /// Registered with a change callback, so every new value assigned here also resets
        /// DataContext and rebuilds the button list.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(
            "ViewModel",
            typeof(AFAMConvertFileViewModel),
            typeof(AFAMConvertFileControl),
            new UIPropertyMetadata(null, OnViewModelPropertyChanged));

        /// <summary>
        /// CustomerizedButtons
        /// </summary>
        public static readonly DependencyProperty CustomerizedButtonsProperty = DependencyProperty.Register(
             "CustomerizedButtons", typeof(List<Button>), typeof(AFAMConvertFileControl),
             new UIPropertyMetadata(null)
            );

        private Button btnOpen = new Button() { Content = Properties.Resources.BtnOpen };
        private List<Button> _customerBtns = new List<Button>();

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public AFAMConvertFileControl()
        {
            InitializeComponent();

            // ViewModel still holds its default null at this point, so the real DataContext is set
            // later by OnViewModelPropertyChanged.
            this.DataContext = this.ViewModel;

            AFAMHelpProvider.SetHelpId(this, "551613");
        }
        #endregion

        public AFAMConvertFileViewModel ViewModel
        {
            get { return (AFAMConvertFileViewModel)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        /// <summary>
        /// WPF calls this only when the value actually changes. DataContext follows the new value,
        /// including null, and SetOpenButton then wires the buttons to the new view model's
        /// commands.
        /// </summary>
        static void OnViewModelPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AFAMConvertFileControl userControl = d as AFAMConvertFileControl;

            if (userControl != null)
            {
                userControl.DataContext = e.NewValue;

                userControl.SetOpenButton();
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // A Windows Forms dialog is used for folder selection. Cancelling or getting an empty
            // path leaves the text unchanged; otherwise setting Text raises TextBox_TextChanged,
            // which rewrites the task paths.
            System.Windows.Forms.FolderBrowserDialog folderDialog = new System.Windows.Forms.FolderBrowserDialog();

            if (folderDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK || string.IsNullOrEmpty(folderDialog.SelectedPath))
                return;

            FolderName.Text = folderDialog.SelectedPath;
        }

        /// <summary>
        /// Property of CustomerizedButtons
        /// </summary>
        public List<Button> CustomerizedButtons
        {
            get
            {
                return (List<Button>)GetValue(CustomerizedButtonsProperty);
            }

            set
            {
                SetValue(CustomerizedButtonsProperty, value);
            }
        }

        private void SetOpenButton()
        {
            // A new list each time, so setting CustomerizedButtons tells the shell of the change.
            _customerBtns = new List<Button>();

            var btnOpen = new Button { Content = Properties.Resources.BtnOpen };
            var btnCheck = new Button { Content = Properties.Resources.BtnCheck };

            // With no view model the buttons are still created but carry no command. The list
            // order is Open and then Convert.
            if (ViewModel != null)
            {
                btnOpen.Command = ViewModel.OpenFileCommand;
                btnCheck.Command = ViewModel.CheckUpdateCommand;
            }
            _customerBtns.Add(btnOpen);

            var btnConvert = new Button { Content = Properties.Resources.TextButtonConvert, Uid = "Convert" };

            _customerBtns.Add(btnConvert);
            if (ViewModel != null)
            {
                btnConvert.Command = ViewModel.ConvertCommand;
            }

            CustomerizedButtons = _customerBtns;
        }

        /// <summary>
        /// Runs on every text change, including typing. Each task keeps only its file name, which
        /// is combined with the current text, so "C:\old\a.csv" with text "D:\out" becomes
        /// "D:\out\a.csv". The task objects are changed in place; only the collection is new.
        /// </summary>
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            ObservableCollection<ConversionTask> newtasks = new ObservableCollection<ConversionTask>();

            foreach (var task in ViewModel.Tasks)
            {
                var filename = System.IO.Path.GetFileName(task.OutputFile);
                task.OutputFile = System.IO.Path.Combine(FolderName.Text, filename);
                newtasks.Add(task);
            }

            ViewModel.Tasks = newtasks;
        }
    }
}
