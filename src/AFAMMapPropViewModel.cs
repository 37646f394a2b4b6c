/*
 * Backs the wizard step that maps property codes to properties, parameters and units in an
 * editable grid. PrepareRawData stores the RunTimeMapping, and BuildData builds a BindingDataTable
 * over RawData with one record per supported property instance, then formats cells as combo boxes,
 * read-only or highlighted. Grid edits come back through RawData_PropertyChanged, which writes
 * them into the matching instance and reformats the row. Aggregator events trigger a full rebuild
 * on unit changes and a row reformat on code updates. The mapping can be exported and imported as
 * XML ".map" files, and leaving the step hands it to the next step's view model.
 */
using System.Collections.Generic;
using System.Linq;

using Microsoft.Win32;

using System.Xml;

using System.Xml.Serialization;
using System.IO;


using System.Windows;
using System.Windows.Media;
using System.ComponentModel;

using Microsoft.Practices.Composite.Events;
using Unity;

using BelneLia.TorroRex.UI.Infrastructure;
using BelneLia.TorroRex.GridControls;

using BelneLia.TorroRex.GridControls.Bindings;
using BelneLia.TorroRex.Utility;
using BelneLia.TorroRex.Infrastructure;

using AFAMAssayConverter.Properties;

namespace AFAMAssayConverter
{
    /// <summary>
    /// Type identifies this step in wizard events; handlers compare it with the event's step type
    /// before acting.
    /// </summary>
    public class AFAMMapPropViewModel : AFAMAssayConverterWzdWorkspaceBaseViewModel
    {
        #region Private members

        #region (MapPropTable related) Colum Index
        
        /// <summary>
        /// These indices must match the order in which BuildBindingTable adds values to each record
        /// and the "[n]" binding paths built in CreateBindingFields. Some code uses literal 0, 1
        /// and 3 for the same columns.
        /// </summary>
        private int PropCodeCol = 0;     // pims code

        private int PropNameCol = 1;     // property name

        private int PropParamCol = 2;    // parameter name  

        private int PropUnitCol = 3;    // unit name  

        /// <summary>
        /// This is the index of the user-defined flag column, not a flag itself.
        /// </summary>
        private int IsUserDefined = 4;    //IsUserDefined
        #endregion

        #region (MapPropTable related) Column Header Text
        
        private string ColHeaderPimsTag
        {
            get { return Resources.TextColumnHeaderTag; }
        }

        private string ColHeaderPropertyName
        {
            get { return Resources.TextColumnHeaderPropName; }
        }

        private string ColHeaderUnits
        {
            get { return Resources.TextColumnHeaderUnit; }
        }

        private string ColHeaderIsUserDefined
        {
            get { return Resources.TextColumnHeaderUserDefined; }
        }

        private string ColHeaderParameter
        {
            get { return Resources.TextColumnHeaderParameter; }
        }
        #endregion

        /// <summary>
        /// Grid model rebuilt by BuildData; its row i is expected to correspond to
        /// RawData.DataRecords[i].
        /// </summary>
        private DataTable _table;

        /// <summary>
        /// The constructor subscribes to this instance's PropertyChanged, and BuildBindingTable
        /// clears and refills it rather than replacing it.
        /// </summary>
        private AFAMDataCollection _rawData = new AFAMDataCollection();
        #endregion

        #region Constructor
        public AFAMMapPropViewModel(IUnityContainer container, IEventAggregator eventAggregator)
            : base(container, eventAggregator)
        {
            UnityContainer = container;

            EventAggregator = eventAggregator;

            Type = "AFAMWizardMapPropViewModel";
           
            // Cell edits reach RawData_PropertyChanged through this event, and the handler expects
            // the edited AFAMDataRecord as sender.
            RawData.PropertyChanged += new PropertyChangedEventHandler(RawData_PropertyChanged);

            // A unit change anywhere rebuilds the whole table, while a code update only reformats
            // the rows with that code.
            EventAggregator.GetEvent<AFAMPropertyUnitChangedEvent>().Subscribe(OnPropertyUnitChanged);

            EventAggregator.GetEvent<AFAMUpdatePropertyCodeEvent>().Subscribe(OnPropertyCodeUpdated);
        }
        #endregion

        #region OnPropertyCodeUpdated Event handler
        /// <summary>
        /// Compares the code column of every record with arg.Code as strings, so duplicate codes
        /// are all reformatted. Null codes are skipped. The record index is reused as a table row
        /// index.
        /// </summary>
        private void OnPropertyCodeUpdated(AFAMUpdatePropertyCodeEventArgs arg)
        {
            for (int i = 0, end = RawData.DataRecords.Count; i < end; i++)
            {
                if (RawData.DataRecords[i][0] != null 
                    && string.Equals(RawData.DataRecords[i][0].ToString(), arg.Code))
                {
                    SetCellFormatForInstance(i);
                }
            }
        }
        #endregion


        private void OnPropertyUnitChanged(AFAMPropertyUnitChangedEventArgs arg)
        {
            BuildData();
        }

        /// <summary>
        /// Sorted list of property names used as the combo box source for the name column of every
        /// row.
        /// </summary>
        protected List<string> AllPropNames = new List<string>();

        /// <summary>
        /// Maps a changed record property to a column index through AFAMUtility. Negative indices,
        /// records whose code matches no supported instance, and columns other than name, parameter
        /// and unit are ignored. A name edit may rename or create a user-defined property.
        /// Parameter and unit edits are copied into the instance before the row is reformatted.
        /// </summary>
        private void RawData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var dataRecord = sender as AFAMDataRecord;

            if (dataRecord == null || string.IsNullOrEmpty(e.PropertyName)) return;
            
            var colIndex = AFAMUtility.GetDataIndexFromString(e.PropertyName);

            if (colIndex < 0)
            {
                return;
            }

            var nRow = RawData.DataRecords.IndexOf(dataRecord);

            var propInstance = Mapping.SupportedPropinstances.Where(x => x.PropCode == RawData.DataRecords[nRow][PropCodeCol].ToString()).FirstOrDefault();

            if (propInstance == null) return;

            if (colIndex == PropNameCol)
            {
                PIMSPropertyInstance oldinstance = propInstance ?? Mapping.SupportedPropinstances.Where(x => x.PropCode == RawData.DataRecords[nRow][PropCodeCol].ToString()).FirstOrDefault();

                // For a name edit there are three cases. If the current property is user defined
                // and the new name matches no supported property, it is renamed in place. If
                // nothing matches otherwise, a new user-defined, "Unitless" property is created
                // and added. If a supported property matches, that property is taken over.
                var curPropName = RawData.DataRecords[nRow][PropNameCol].ToString();
                // create new property ?
                PIMSProperty newProp = Mapping.SupportedProps.Where(x => x.PropName == curPropName).FirstOrDefault();

                if (oldinstance.Property != null && oldinstance.Property.IsUserDefined 
                    && newProp == null)
                {
                    // direct modify the property name
                    // did't change the property from supported to user defined
                    oldinstance.Property.PropName = curPropName;
                    newProp = oldinstance.Property;
                    AllPropNames = Mapping.GetAllSupportedPropertyNameList();
                    AllPropNames.Sort();
                }
                else if (newProp == null)
                {
                    newProp = new PIMSProperty();
                    newProp.PropName = RawData.DataRecords[nRow][PropNameCol].ToString();
                    newProp.IsUserDefined = true;

                    newProp.Dimension = "Unitless";
                    Mapping.SupportedProps.Add(newProp);
                    oldinstance.Property = newProp;
                    AllPropNames = Mapping.GetAllSupportedPropertyNameList();
                    AllPropNames.Sort();
                }

                // The instance takes the row's code, the chosen property, and that property's
                // default parameter and unit, so earlier parameter and unit choices are replaced.
                oldinstance.PropCode = RawData.DataRecords[nRow][PropCodeCol].ToString();

                oldinstance.Property = newProp;

                oldinstance.Param = newProp.DefParam;
                oldinstance.Unit = newProp.Unit;
              

                // A user-defined property may have changed the name list. A full reformat assigns
                // the new AllPropNames to every row's combo box.
                if (newProp.IsUserDefined)
                    SetTableCellsFormat();

                SetCellFormatForInstance(nRow);

                // Detaching the handler keeps these write-backs of parameter, unit and flag from
                // re-entering this method and running the parameter and unit branches. It is
                // reattached right after.
                RawData.PropertyChanged -= RawData_PropertyChanged;
                RawData.DataRecords[nRow][PropParamCol] = oldinstance.Param;
                RawData.DataRecords[nRow][PropUnitCol] = oldinstance.Unit;
                RawData.DataRecords[nRow][IsUserDefined] = oldinstance.Property.IsUserDefined;
                RawData.PropertyChanged += RawData_PropertyChanged;
            }
            else if (colIndex == PropParamCol)
            {
                // param
                PIMSPropertyInstance prop = Mapping.SupportedPropinstances.Where(x => x.PropCode == RawData.DataRecords[nRow][PropCodeCol].ToString()).FirstOrDefault();

                // The edited text is stored as the instance's parameter, and the row is
                // reformatted so the required-parameter highlight follows it.
                prop.Param = RawData.DataRecords[nRow][colIndex].ToString();

                SetCellFormatForInstance(nRow);
            }
            else if (colIndex == PropUnitCol)
            {
                // unit
                PIMSPropertyInstance prop = Mapping.SupportedPropinstances.Where(x => x.PropCode == RawData.DataRecords[nRow][PropCodeCol].ToString()).FirstOrDefault();

                // Same as the parameter case: the edited unit is stored, and reformatting clears
                // or sets the missing-unit highlight.
                prop.Unit = RawData.DataRecords[nRow][colIndex].ToString();

                SetCellFormatForInstance(nRow);
            }

        }


        #region Public properties

        /// <summary>
        /// Mapping from UI
        /// </summary>
        RunTimeMapping Mapping { get; set; }

        /// <summary>
        /// Setting Table raises PropertyChanged so the bound grid swaps to the new table.
        /// </summary>
        public DataTable Table
        {
            get { return _table; }

            set
            {
                _table = value;
                OnPropertyChanged("Table");
            }
        }

        public AFAMDataCollection RawData
        {
            get { return _rawData; }

            set
            {
                _rawData = value;
                OnPropertyChanged("RawData");
            }
        }
        #endregion

        /// <summary>
        /// Sets raw data to the view
        /// </summary>
        /// <param name="mapping"></param>
        public override void PrepareRawData(RunTimeMapping mapping)
        {
            // A null mapping is ignored, leaving any earlier mapping and table in place.
            if (mapping == null) return;

            Mapping = mapping;

            BuildData();
        }

        public override void BuildData()
        {
            // The table must exist before formatting, because SetTableCellsFormat and
            // SetCellFormatForInstance read Table.Rows.
            Table = BuildBindingTable();

            SetTableCellsFormat();
        }

        #region Create columns

        /// <summary>
        /// Creates binding table
        /// </summary>
        /// <returns>New binding table</returns>
        private BindingDataTable BuildBindingTable()
        {
            // RawData and the name list are cleared before Mapping is checked. With no mapping the
            // result is null, so Table becomes null and formatting returns early.
            var table = new BindingDataTable(CreateBindingFields());

            // clear data
            RawData.Clear();

            AllPropNames.Clear();

            if (Mapping == null) return null;

            // Starts from the supported property names, then adds any instance's property name not
            // already listed. Duplicates are skipped, and the list is sorted at the end.
            AllPropNames = Mapping.GetAllSupportedPropertyNameList();

            // One record per instance, in SupportedPropinstances order, with values added in
            // column-index order: code, name, parameter, unit, user-defined flag.
            foreach (PIMSPropertyInstance prop in Mapping.SupportedPropinstances)
            {
                AFAMDataRecord rows = new AFAMDataRecord();
                rows.DataColumns.Add(prop.PropCode);
                rows.DataColumns.Add(prop.Property.PropName);
                rows.DataColumns.Add(prop.Param);

                rows.DataColumns.Add(prop.Unit);
                rows.DataColumns.Add(prop.Property.IsUserDefined);

                RawData.DataRecords.Add(rows);

                if (!AllPropNames.Contains(prop.Property.PropName))
                    AllPropNames.Add(prop.Property.PropName);
            }

            AllPropNames.Sort();

            // Records are attached as the items source only after they are all built.
            table.ItemsSource = RawData.DataRecords;

            return table;
        }

        /// <summary>
        /// Sets datatable datacells format (textbox or combobox)
        /// </summary>
        private void SetTableCellsFormat()
        {
            // For each row the name cell becomes a combo box over AllPropNames, and
            // SetCellFormatForInstance runs first. For instances found by code, name, parameter
            // and unit are then shown bold and blue. The unit cell is red when a dimensioned
            // property has no unit; otherwise the name combo becomes editable. This unit
            // background overrides the one set by SetCellFormatForInstance.
            if (Table == null) return;

            for (int i = 0; i < Table.Rows.Count; i++)
            {
                Table.Rows[i][1].UIType = CellUIType.ComboBox;
                Table.Rows[i][1].ItemsSource = AllPropNames;
                SetCellFormatForInstance(i);

                PIMSPropertyInstance supportedProp =
                    Mapping.GetPropertyInstanceByCode(RawData.DataRecords[i][PropCodeCol].ToString());

                if (supportedProp == null) continue;

                Table.Rows[i][PropUnitCol].Background = null;

                Table.Rows[i][PropNameCol].FontWeight = FontWeights.Bold;
                Table.Rows[i][PropNameCol].Foreground = new SolidColorBrush(Colors.Blue);

                Table.Rows[i][PropParamCol].FontWeight = FontWeights.Bold;
                Table.Rows[i][PropParamCol].Foreground = new SolidColorBrush(Colors.Blue);

                Table.Rows[i][PropUnitCol].FontWeight = FontWeights.Bold;
                Table.Rows[i][PropUnitCol].Foreground = new SolidColorBrush(Colors.Blue);

                if (!string.Equals(supportedProp.Property.Dimension, "Unitless")
                    && string.IsNullOrEmpty(supportedProp.Unit))
                {
                    Table.Rows[i][PropUnitCol].Background = new SolidColorBrush(Colors.Red);
                }
                else
                {
                    Table.Rows[i][PropNameCol].IsComboEditable = true;
                }
            }
        }

        /// <summary>
        /// Finds the instance by the row's code cell and does nothing if there is none. Excluded
        /// instances get read-only cells and a gray code cell, and formatting stops there. For
        /// included ones the parameter cell is set up first, then the unit cell.
        /// </summary>
        public void SetCellFormatForInstance(int nRow)
        {
            var prop = Mapping.SupportedPropinstances.Where(x => x.PropCode == Table.Rows[nRow][0].ToString())
                .FirstOrDefault();

            if (prop == null) return;

            // set param
            if (!prop.IsIncluded)
            {
                Table.Rows[nRow][PropCodeCol].IsReadOnly = true;
                Table.Rows[nRow][PropParamCol].IsReadOnly = true;
                Table.Rows[nRow][PropNameCol].IsReadOnly = true;

                Table.Rows[nRow][PropUnitCol].IsReadOnly = true;
                Table.Rows[nRow][PropCodeCol].Background = new SolidColorBrush(Colors.Gray);
                return;
            }

            Table.Rows[nRow][PropCodeCol].Background = null;

            // Mass and volume composition take their parameter from a fixed list in BuildInMap,
            // keyed by property name.
            if (string.Equals(
                prop.Property.PropName,
                "MassComposition") || string.Equals(
                    prop.Property.PropName,
                    "VolumeComposition"))
            {
                Table.Rows[nRow][PropParamCol].IsReadOnly = false;
                Table.Rows[nRow][PropParamCol].ItemsSource = BuildInMap.pimsPureCompentPropertyMap[prop.Property.PropName];
            }
            else
            {
                // if contains define in param define list
                if (!string.IsNullOrEmpty(prop.Param) || BuildInMap.gcPropertyParameter.Contains(prop.Property.PropName))
                    Table.Rows[nRow][PropParamCol].IsReadOnly = false;
                else
                    Table.Rows[nRow][PropParamCol].IsReadOnly = true;

                if (string.IsNullOrEmpty(prop.Param) && BuildInMap.gcPropertyParameter.Contains(prop.Property.PropName))
                {
                    // prompts requried
                    Table.Rows[nRow][PropParamCol].Background = new SolidColorBrush(Colors.Red);
                }
                else
                {
                    Table.Rows[nRow][PropParamCol].Background = null;
                }

                Table.Rows[nRow][PropParamCol].ItemsSource = null;
            }


            // set unit
            var iunitTableEntry = UnityContainer.Resolve<IAfamUnitTable>();

            var unitDimension = iunitTableEntry.FindDimension(prop.Property.Dimension);

            if (unitDimension == null) return;

            var unitDimensions = new List<string>();

            foreach (var unitDimensionValue in unitDimension.Values)
            {
                unitDimensions.Add(unitDimensionValue.Name);
            }

            // A dimension with unit names gives an editable combo box of those names. One with no
            // names makes the unit cell read-only.
            if (unitDimensions.Count > 0)
            {
                Table.Rows[nRow][3].IsReadOnly = false;
                Table.Rows[nRow][3].UIType = CellUIType.ComboBox;
                Table.Rows[nRow][3].ItemsSource = unitDimensions;
            }
            else
                Table.Rows[nRow][3].IsReadOnly = true;

            // set unit background color
            Table.Rows[nRow][PropUnitCol].Background = null;

            if (prop != null)
            {
                if (!string.Equals(prop.Property.Dimension, "Unitless"))
                {
                    if (string.IsNullOrEmpty(prop.Unit))
                    {
                        Table.Rows[nRow][PropUnitCol].Background = new SolidColorBrush(Colors.Red);
                    }
                    Table.Rows[nRow][PropNameCol].IsComboEditable = true;
                }
            }
        }

        /// <summary>
        /// Creates table columns
        /// </summary>
        /// <returns>List of table columns</returns>
        private IEnumerable<BindingDataColumn> CreateBindingFields()
        {
            // Each column binds to the record through an indexer path built from its column index,
            // such as "[3]" for units. The code and user-defined columns are read-only, and the
            // flag column is boolean.
            List<BindingDataColumn> bindingFields = new List<BindingDataColumn>();

            BindingDataColumn dataColumn;

            dataColumn = new BindingDataColumn("[" + PropCodeCol.ToString() + "]")
            {
                CellContentHorizontalAlignment = System.Windows.HorizontalAlignment.Center,
                Header = ColHeaderPimsTag,
                IsReadOnly = true,
                DefaultDataType = DataRow.StringType,
                BindingMode = System.Windows.Data.BindingMode.TwoWay
            };

            bindingFields.Add(dataColumn);

            dataColumn = new BindingDataColumn("[" + PropNameCol.ToString() + "]")
            {
                Header = ColHeaderPropertyName,
                DefaultDataType = DataRow.StringType,
                BindingMode = System.Windows.Data.BindingMode.TwoWay
            };

            bindingFields.Add(dataColumn);


            dataColumn = new BindingDataColumn("[" + PropParamCol.ToString() + "]")
            {
                Header = ColHeaderParameter,
                DefaultDataType = DataRow.StringType,
                BindingMode = System.Windows.Data.BindingMode.TwoWay
            };

            bindingFields.Add(dataColumn);


            dataColumn = new BindingDataColumn("[" + PropUnitCol.ToString() + "]")
            {
                Header = ColHeaderUnits,
                DefaultDataType = DataRow.StringType,
                BindingMode = System.Windows.Data.BindingMode.TwoWay
            };

            bindingFields.Add(dataColumn);

            dataColumn = new BindingDataColumn("[" + IsUserDefined.ToString() + "]")
            {
                Header = ColHeaderIsUserDefined,
                DefaultDataType = DataRow.BooleanType,
                BindingMode = System.Windows.Data.BindingMode.TwoWay,
                IsReadOnly = true
            };

            bindingFields.Add(dataColumn);


            return bindingFields;
        }
        #endregion 

        /// <summary>
        /// Button group event handler
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">Event parameter</param>
        public override void ButtonGroupClick(object sender, AFAMWizardButtonGroupClickEventArgs e)
        {
            // Only clicks made while this step is current are handled, and of the buttons only
            // Cancel acts, by closing the wizard.
            if (!string.Equals(e.CurrentStepVMType, Type)) return;

            switch (e.ClickedButton)
            {
                case AFAMWizardButton.Help:
                    break;
                case AFAMWizardButton.Back:
                    break;
                case AFAMWizardButton.Cancel:
                    CloseWizard(AFAMWizardButton.Cancel, false);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// When navigation leaves this step, the new step's view model receives the current Mapping
        /// with the edits made here. Nothing happens if that view model does not derive from
        /// AFAMAssayConverterWzdWorkspaceBaseViewModel.
        /// </summary>
        protected override void NavPanSelItemChanged(object sender, AFAMWizardNavPanSelItemChangedEventArgs e)
        {
            if (!string.Equals(e.OldVmType, Type)) return;

            var vm = FindChildViewModel(e.NewVmType) as AFAMAssayConverterWzdWorkspaceBaseViewModel;

            if (vm != null)
                vm.PrepareRawData(Mapping);

        }

        public override void RunCommand(string commandname, object args)
        {
            // Recognises "ExportTemplate" and "ImportTemplate"; any other name is ignored and args
            // is not used.
            switch (commandname)
            {
                case "ExportTemplate":
                    ExportTemplate();
                    break;
                case "ImportTemplate":
                    ImportTemplate();
                    break;
            }
        }

        /// <summary>
        /// Serializes the whole current mapping as indented XML to the chosen ".map" file,
        /// overwriting it if it exists. NewLineHandling.Replace normalises line breaks inside text
        /// values.
        /// </summary>
        public void ExportTemplate()
        {
            if (Mapping == null) return;

            var saveFileDialog = new SaveFileDialog();

            saveFileDialog.DefaultExt = "map";
            saveFileDialog.Filter = "Converter Mapping (*.map)|*.map";
            var result = saveFileDialog.ShowDialog();

            if (result.HasValue && result.Value == true)
            {
                FileStream fs = new FileStream(saveFileDialog.FileName, FileMode.Create, FileAccess.Write);
                XmlSerializer serializer = new XmlSerializer(typeof(RunTimeMapping));

                var settings = new XmlWriterSettings();
                settings.NewLineHandling = NewLineHandling.Replace;
                settings.Indent = true;

                XmlWriter writer = XmlWriter.Create(fs, settings);
                serializer.Serialize(writer, Mapping);

                fs.Close();
            }
        }

        /// <summary>
        /// Reads a ".map" file back as a RunTimeMapping, merges it into the current mapping, and
        /// rebuilds the grid. The merged mapping's TemplateFile is then set to the file's path.
        /// Cancelling the dialog changes nothing.
        /// </summary>
        public void ImportTemplate()
        {
            if (Mapping == null) return;

            OpenFileDialog fileDialog = new OpenFileDialog();

            fileDialog.DefaultExt = "map";
            fileDialog.Filter = "Converter Mapping (*.map)|*.map";
            var result = fileDialog.ShowDialog();

            if (result.HasValue && result.Value == true)
            {
                XmlSerializer serializer = new XmlSerializer(typeof(RunTimeMapping));

                RunTimeMapping mapping;
                // The file is closed even when it is not a mapping and Deserialize throws.
                using (FileStream fs = new FileStream(fileDialog.FileName, FileMode.Open, FileAccess.Read))
                {
                    mapping = serializer.Deserialize(fs) as RunTimeMapping;
                }

                MergeRunTimeMapping(mapping);

                BuildData();

                Mapping.TemplateFile = fileDialog.FileName;
            }

        }

        public void MergeRunTimeMapping(RunTimeMapping mapping)
        {
            Mapping.Merge(mapping);
        }

        #region CanBeNavigateTo
        /// <summary>
        /// The step can be entered only once PrepareRawData has supplied a mapping.
        /// </summary>
        public override bool CanBeNavigatedTo(AFAMWizardStep oldStep)
        {
            if (Mapping == null) return false;
                        
            return true;
        }
        #endregion
    }


}
