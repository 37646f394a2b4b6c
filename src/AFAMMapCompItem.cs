namespace AFAMAssayConverter
{
    #region Using Directives

    using System.Collections.Generic;
    using System.ComponentModel;

    #endregion

    /// <summary>
    /// One mapping row. Each setter stores the value and then always raises PropertyChanged, with
    /// the property's own name.
    /// </summary>
    public class AFAMMapCompItem : INotifyPropertyChanged
    {
        #region Member Variables

        /// <summary>
        /// String fields start as empty strings, so readers see "" rather than null until a setter
        /// assigns null.
        /// </summary>
        private string _pimsTag = string.Empty;
        private bool _isHype;
        private string _componentName = string.Empty;
        private List<string> _componentNames = new List<string>();
        private string _fvt = string.Empty;

        #endregion

        #region Public Properties

        /// <summary>
        ///     Gets or sets PIMS Tag.
        /// </summary>
        public string PimsTag
        {
            get => _pimsTag;
            set
            {
                // There is no equality check, so assigning the same value still notifies
                // subscribers.
                _pimsTag = value;
                RaisePropertyChanged(new AFAMMapCompItemPropNames().PimsTag);
            }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether isHIPO.
        /// </summary>
        public bool IsHype
        {

            get => _isHype;
            set
            {
                _isHype = value;
                RaisePropertyChanged(nameof(IsHype));
            }
        }

        /// <summary>
        ///     Gets or sets ComponentName
        /// </summary>
        public string ComponentName
        {

            get => _componentName;
            set
            {
                _componentName = value;
                RaisePropertyChanged(new AFAMMapCompItemPropNames().ComponentName);
            }
        }

        /// <summary>
        ///     Gets or sets ComponentNames
        /// </summary>
        public List<string> ComponentNames
        {

            get => _componentNames;
            set
            {
                // Only replacing the whole list notifies. Adding to or removing from the current
                // List<string> raises nothing.
                _componentNames = value;
                RaisePropertyChanged(new AFAMMapCompItemPropNames().ComponentNames);
            }
        }

        /// <summary>
        ///     Gets or sets FVT
        /// </summary>
        public string Fvt
        {

            get => _fvt;
            set
            {
                _fvt = value;
                RaisePropertyChanged(nameof(Fvt));
            }
        }

        #endregion

        #region Public Events

        /// <summary>
        ///     PropertyChangedEvent handler for the INotifyPropertyChangedEvent implementation
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Private Methods

        /// <summary>
        ///     Raise property change
        /// </summary>
        /// <param name="propertyName">Notifies the property name</param>
        private void RaisePropertyChanged(string propertyName)
        {
            // PropertyChanged is null while nothing has subscribed. Skipping the call then avoids
            // a NullReferenceException.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
