/*
 * Holds one conversion job's input and output paths, assay name and result flag. Only IsSelected
 * raises PropertyChanged, so bound views update when the selection changes but not when the other
 * properties are reassigned.
 */
using System.ComponentModel;

namespace AFAMAssayConverter
{
    public class ConversionTask : INotifyPropertyChanged
    {
        #region Property

        public string InputFile { get; set; }
        public string OutputFile { get; set; }
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // Raises the notification even when the value is unchanged, because there is no
                // equality check.
                _isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        public bool ConversionResult { get; set; }
        public string AssayName { get; set; }

        #endregion


        #region PropertyChange Event Notification handling

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #region variables
        /// <summary>
        /// Starts true, so every new task is selected until it is cleared.
        /// </summary>
        private bool _isSelected = true;
        #endregion
    }
}
