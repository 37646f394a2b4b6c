// Stand-in for the host application framework's message box (BelneLia.TorroRex.UI.Model): shows
// a WPF MessageBox and maps its result. A static class, so that its callers still run where WPF
// does not until a message is really shown.
using System.Windows;

namespace BelneLia.TorroRex.UI.Model
{
    public enum AFAMMessageBoxWindowButton
    {
        OK = MessageBoxButton.OK,
        OKCancel = MessageBoxButton.OKCancel,
        YesNoCancel = MessageBoxButton.YesNoCancel,
        YesNo = MessageBoxButton.YesNo
    }

    public enum AFAMMessageBoxWindowImage
    {
        None = MessageBoxImage.None,
        Error = MessageBoxImage.Error,
        Question = MessageBoxImage.Question,
        Warning = MessageBoxImage.Warning,
        Information = MessageBoxImage.Information
    }

    public enum AFAMMessageBoxWindowResult
    {
        None = MessageBoxResult.None,
        OK = MessageBoxResult.OK,
        Cancel = MessageBoxResult.Cancel,
        Yes = MessageBoxResult.Yes,
        No = MessageBoxResult.No
    }

    public static class AFAMMessageBoxWindow
    {
        /// <summary>
        /// showHelp, defaultButton, helpFile and helpId belong to the help integration, which this
        /// stand-in does not have.
        /// </summary>
        public static AFAMMessageBoxWindowResult Show(string message, string caption, AFAMMessageBoxWindowButton button, AFAMMessageBoxWindowImage image,
            bool showHelp, int defaultButton, string helpFile, int helpId)
        {
            return (AFAMMessageBoxWindowResult)MessageBox.Show(message, caption, (MessageBoxButton)button, (MessageBoxImage)image);
        }
    }
}
