// Stand-in for the host application framework's grid data (BelneLia.TorroRex.GridControls.Bindings):
// records of cell values that report each changed cell, a record collection that passes those
// reports on, and the tag a column carries.
using BelneLia.TorroRex.Infrastructure;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace BelneLia.TorroRex.GridControls.Bindings
{
    public class AFAMDataRecord : INotifyPropertyChanged
    {
        private readonly List<object> _dataColumns = new List<object>();

        public List<object> DataColumns
        {
            get { return _dataColumns; }
        }

        /// <summary>
        /// Null past the end; setting a value past the end grows the list. Each set raises
        /// PropertyChanged named "[index]".
        /// </summary>
        public object this[int index]
        {
            get { return index >= 0 && index < _dataColumns.Count ? _dataColumns[index] : null; }
            set
            {
                while (_dataColumns.Count <= index)
                {
                    _dataColumns.Add(null);
                }
                _dataColumns[index] = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("[" + index + "]"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    public class AFAMDataCollection : INotifyPropertyChanged
    {
        private readonly ObservableCollection<AFAMDataRecord> _dataRecords = new ObservableCollection<AFAMDataRecord>();

        public AFAMDataCollection()
        {
            _dataRecords.CollectionChanged += DataRecords_CollectionChanged;
        }

        public ObservableCollection<AFAMDataRecord> DataRecords
        {
            get { return _dataRecords; }
        }

        /// <summary>
        /// Passes on every record's PropertyChanged, with the record as sender.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public void Clear()
        {
            foreach (AFAMDataRecord record in _dataRecords)
            {
                record.PropertyChanged -= Record_PropertyChanged;
            }
            _dataRecords.Clear();
        }

        private void DataRecords_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (AFAMDataRecord record in e.OldItems)
                {
                    record.PropertyChanged -= Record_PropertyChanged;
                }
            }
            if (e.NewItems != null)
            {
                foreach (AFAMDataRecord record in e.NewItems)
                {
                    record.PropertyChanged += Record_PropertyChanged;
                }
            }
        }

        private void Record_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            PropertyChanged?.Invoke(sender, e);
        }
    }

    public enum AFAMDataColumnType
    {
        PureComponentFVT
    }

    public class AFAMPropertyParameter
    {
        public string PropertyName { get; set; }
        public string DimensionName { get; set; }
        public string UnitValue { get; set; }
    }

    public class AFAMDataTag
    {
        public AFAMDataColumnType DataType { get; set; }
        public IAfamUnitTable UnitTable { get; set; }
        public AFAMPropertyParameter PropertyParameter { get; set; }
        public object PropertyInstance { get; set; }
    }
}
