// Stand-in for the host application framework's message box (BelneLia.TorroRex.UI.Model): shows
// a WPF MessageBox and maps its result. A static class, so that its callers still run where WPF
// does not until a message is really shown.
using System.Windows;

namespace BelneLia.TorroRex.UI.Model
{
    public enum AFAMMessageBoxWindowButton
    {
        OK = MessageBoxButton.OK,
        YesNo = MessageBoxButton.YesNo
    }

    public enum AFAMMessageBoxWindowImage
    {
        Warning = MessageBoxImage.Warning
    }

    /// <summary>
    /// What the OK and YesNo boxes can answer.
    /// </summary>
    public enum AFAMMessageBoxWindowResult
    {
        None = MessageBoxResult.None,
        OK = MessageBoxResult.OK,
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
