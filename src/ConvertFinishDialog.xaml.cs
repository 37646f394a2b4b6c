/*
 * Shows a message once a conversion finishes and reports the user's choice to the caller through
 * DialogResult. OK gives false and convert-next gives true, and both buttons close the window.
 */
using System.Windows;

namespace AFAMAssayConverter
{
    /// <summary>
    /// Interaction logic for ConvertFinishDialog.xaml
    /// </summary>
    public partial class ConvertFinishDialog : Window
    {
        /// <summary>
        /// Registered with an empty-string default, so DisplayMessage reads empty rather than null
        /// until it is set.
        /// </summary>
        public static readonly DependencyProperty DisplayMessageProperty =
            DependencyProperty.Register("DisplayMessage", typeof(string), typeof(ConvertFinishDialog), new UIPropertyMetadata(string.Empty));

        public ConvertFinishDialog()
        {
            InitializeComponent();
        }

        public string DisplayMessage
        {
            get { return (string)GetValue(DisplayMessageProperty); }
            set { SetValue(DisplayMessageProperty, value); }
        }

        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void ButtonConvertNext_Click(object sender, RoutedEventArgs e)
        {
            // ShowDialog returns true here, which tells the caller this choice apart from OK.
            this.DialogResult = true;
            this.Close();
        }
    }
}
