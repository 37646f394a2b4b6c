/*
 * Drives a wizard step that shows each cut of a run-time mapping as an editable grid row with tag,
 * hypo flag, component name, FVT and include flag. PrepareRawData stores the mapping, and
 * BuildData rebuilds both the records in RawData and the bound table, after which AddFormat sets
 * per-cell editors and colours. Edits reach RawData_PropertyChanged with a record as sender. That
 * handler writes them back onto the matching cut and often rebuilds the table. A trailing blank
 * row lets the user add a cut by picking a tag, and RunCommand handles removal, duplicate-tag
 * checks and FVT refreshes requested from outside.
 */
using BelneLia.TorroRex.GridControls;
using BelneLia.TorroRex.GridControls.Bindings;
using BelneLia.TorroRex.Infrastructure;
using BelneLia.TorroRex.UI.Infrastructure;
using BelneLia.TorroRex.Utility;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Commands;
using Unity;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace AFAMAssayConverter
{
    public class AFAMMapCompViewModel : AFAMAssayConverterWzdWorkspaceBaseViewModel
    {
        private DataTable _table;
        AFAMMapCompItemPropNames _propNames;
        private string ColHeaderPimsTag { get { return Properties.Resources.TextColumnHeaderTag; } }
        private string ColHeaderIsHype { get { return Properties.Resources.TextColumnHeaderHypo; } }
        private string ColHeaderComponentName { get { return Properties.Resources.TextColumnHeaderCompName; } }
        private string ColHeaderFVT { get { return Properties.Resources.TextColumnHeaderFVT; } }
        private string ColHeaderIncluded { get { return Properties.Resources.TextColumnHeaderIncluded; } }

        /// <summary>
        /// Column indexes into each record's DataColumns. They must match both the order in which
        /// BuildBindingTable adds values and the "[n]" binding paths built in CreateBindingFields,
        /// so changing one means changing all three.
        /// </summary>
        int TagCol = 0;
        int HypoCol = 1;
        int ComNameCol = 2;
        int FVTCol = 3;
        int IncludeCol = 4;


        ObservableCollection<AFAMMapCompItem> _mapCompItems = new ObservableCollection<AFAMMapCompItem>();
        AFAMDataCollection _rawData = new AFAMDataCollection();

        public AFAMMapCompViewModel(IUnityContainer container, IEventAggregator eventAggregator)
            : base(container, eventAggregator)
        {
            UnityContainer = container;
            EventAggregator = eventAggregator;
            Type = "AFAMWizardMapCompViewModel";
            // The handler is attached to the collection created by the field initializer;
            // assigning a different RawData later does not move this subscription.
            RawData.PropertyChanged += RawData_PropertyChanged;
        }

        /// <summary>
        /// Maps a changed record and column back onto its cut in Mapping, finding the cut by the
        /// record's tag value.
        /// </summary>
        void RawData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only notifications whose sender is a data record are handled; anything else is
            // ignored.
            AFAMDataRecord dr = sender as AFAMDataRecord;
            if (dr == null)
            {
                return;
            }
            // The record's position is also its row in Table and its cut's index in Mapping.Cuts,
            // because BuildBindingTable adds one record per cut in order and then the blank row.
            int row = RawData.DataRecords.IndexOf(dr);
            // A negative index means the property name does not denote a column, so there is
            // nothing to map.
            int col = AFAMUtility.GetDataIndexFromString(e.PropertyName);
            if (col < 0)
            {
                return;
            }
            // A row without a tag, such as the blank last row before a tag is chosen, has no cut
            // to update.
            if (dr.DataColumns[TagCol] == null)
            {
                //the code will not change
                return;
            }
            string code = dr.DataColumns[TagCol].ToString();

            // cut is null when no cut has this tag, for example for a tag just picked on the blank
            // row.
            PIMSCut cut = Mapping.Cuts.FirstOrDefault(c => string.Equals(c.CutCode, code));
            if (col == HypoCol)
            {
                //when it changed, then need to lock Name column
                if (cut != null)
                {
                    cut.IsHypo = (bool)dr.DataColumns[HypoCol];
                    // Hypothetical names are typed freely, so the cell becomes a text box; pure
                    // components must be picked from the unique component list in a combo box.
                    if (cut.IsHypo)
                    {
                        Table.Rows[row][ComNameCol].UIType = CellUIType.TextBox;
                        Table.Rows[row][ComNameCol].ItemsSource = null;
                    }
                    else
                    {
                        Table.Rows[row][ComNameCol].UIType = CellUIType.ComboBox;
                        Table.Rows[row][ComNameCol].ItemsSource = Mapping.UniqueComponents;
                    }
                }
            }
            else if (col == ComNameCol)
            {
                this.FindChildViewModel("AFAMWizardSelectFileViewModel");
                //if it is a pure component , when the user change it, need also to change the FVT value,
                cut.CutName = dr.DataColumns[ComNameCol].ToString();
                // For a pure component the name decides the FVT. InsertFVT looks up the boiling
                // point and stores it in the mapping, the parsed value goes into the record, and
                // the cuts are re-sorted by IFVT and the table rebuilt so the row moves to its new
                // position.
                if (!cut.IsHypo)
                {
                    string newStr = InsertFVT(cut);
                    double newDoubleVal;
                    // An empty or non-numeric result leaves the FVT cell as it was.
                    if (double.TryParse(newStr, out newDoubleVal))
                    {
                        dr.DataColumns[FVTCol] = newDoubleVal;
                    }
                    Mapping.OrderByPropertyData("IFVT", true);
                    BuildData();
                }
                else
                {
                    // Hypothetical cuts keep their place, so only the formatting is refreshed,
                    // letting empty and duplicate name highlighting follow the new name.
                    this.AddFormat(this.Table as BindingDataTable);
                }
            }
            else if (col == IncludeCol)
            {
                if (cut != null)
                {
                    cut.IsIncluded = (bool)dr.DataColumns[IncludeCol];
                }
            }
            else if (col == TagCol)
            {
                // Only the blank last row has index Cuts.Count, so choosing a tag there creates a
                // new cut named from its CRD description.
                if (row == Mapping.Cuts.Count)
                {
                    Mapping.InsertCrdCut((string)code, Mapping.GetCrdDescription((string)code));
                    // Rebuilding gives the new cut its own row and appends a fresh blank row for
                    // the next addition.
                    BuildData();
                    // The new tag's property is marked not included, the reverse of what
                    // RemoveComponent does, and other steps are told through
                    // AFAMUpdatePropertyCodeEvent.
                    Mapping.SetPropertyInclude((string)code, false);
                    //here will to update the status.  
                    EventAggregator.GetEvent<AFAMUpdatePropertyCodeEvent>().Publish(new AFAMUpdatePropertyCodeEventArgs() { Code = code.ToString() });
                }
            }
            else if (col == FVTCol && cut != null)
            {
                // A cleared FVT cell passes null to the mapping.
                string by = null;
                if (dr.DataColumns[FVTCol] != null)
                {
                    by = dr.DataColumns[FVTCol].ToString();
                }
                Mapping.InsertFvtValuleByCut(cut, by);
                // Re-sorting by IFVT and rebuilding moves the edited row to where its new FVT
                // places it.
                Mapping.OrderByPropertyData("IFVT", true);
                BuildData();
            }
        }

        /// <summary>
        /// Looks up the cut's component in the library and returns its boiling point in the current
        /// unit of the IFVT property (C, as the column header shows, when there is none), storing
        /// it in the mapping as well. An empty string comes back for an unnamed cut, an unknown
        /// component or a boiling point with no value.
        /// </summary>
        private string InsertFVT(PIMSCut cut)
        {
            //get fvt values in IFVT prop's unit
            IAfamUnitTable uTable = UnityContainer.Resolve<IAfamUnitTable>();
            IAfamComponentList cList = UnityContainer.Resolve<IAfamComponentList>();
            if (string.IsNullOrEmpty(cut.CutName))
            {
                return string.Empty;
            }
            // The component is looked up by the cut's name in the library resolved from the
            // container.
            IAfamComponent com = cList.FindComponent(cut.CutName);
            if (com == null)
            {
                return string.Empty;
            }
            PIMSPropertyInstance prop = Mapping.GetPropertyInstanceByCode("IFVT");
            IAfamUnitDimension afamDimension = uTable.FindDimension("Temperature");
            // With no IFVT property instance, C is used, the same default CreateBindingFields
            // gives the FVT column.
            IAfamUnitValue uValue = afamDimension.FindValue(prop != null ? prop.Unit : "C");
            string result = string.Empty;
            if (com.BoilingPoint.VType != AfamValueType.NULL)
            {
                // The boiling point is converted into the chosen temperature unit, and its string
                // form is both stored with the cut and returned.
                result = com.BoilingPoint.GetValueInUnits(uValue).ToString();
                Mapping.InsertFvtValuleByCut(cut, result);
            }
            return result;
        }


        /// <summary>
        /// The setter raises PropertyChanged so the bound grid picks up each rebuilt table.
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

        /// <summary>
        /// Created on first use.
        /// </summary>
        private AFAMMapCompItemPropNames PropNames
        {
            get
            {
                if (_propNames == null)
                {
                    _propNames = new AFAMMapCompItemPropNames();
                }
                return this._propNames;
            }
        }

        public ObservableCollection<AFAMMapCompItem> MapCompItems
        {
            get { return _mapCompItems; }
            set
            {
                _mapCompItems = value;
            }
        }
        void UnsubscribePropertyChanged()
        {
            MapCompItems.CollectionChanged -= MapCompItems_CollectionChanged;
            foreach (var item in MapCompItems)
            {
                item.PropertyChanged -= MapCompItem_PropertyChanged;
            }
        }
        /// <summary>
        /// Attaches to the collection and to each item present now; UnsubscribePropertyChanged
        /// detaches the same set.
        /// </summary>
        void SubscribePropertyChanged()
        {
            MapCompItems.CollectionChanged += MapCompItems_CollectionChanged;
            foreach (var item in MapCompItems)
            {
                item.PropertyChanged += MapCompItem_PropertyChanged;
            }
        }
        void MapCompItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {

        }
        void MapCompItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {

        }
        /// <summary>
        /// The setter raises PropertyChanged, but the handler from the constructor stays on the
        /// previous collection.
        /// </summary>
        public AFAMDataCollection RawData
        {
            get { return _rawData; }
            set
            {
                _rawData = value;
                OnPropertyChanged("RawData");
            }
        }
        /// <summary>
        /// Stays null until PrepareRawData supplies a mapping, which CanBeNavigatedTo uses to block
        /// entry to this step.
        /// </summary>
        RunTimeMapping Mapping { get; set; }
        public override void PrepareRawData(RunTimeMapping mapping)
        {
            // A missing mapping or cut list leaves the previous mapping and table untouched.
            if (mapping == null || mapping.Cuts == null)
            {
                return;
            }
            Mapping = mapping;

            BuildData();
        }
        public override void BuildData()
        {
            // The table is replaced instead of edited in place, so every cell's editor and colour
            // has to be reapplied afterwards by AddFormat.
            Table = BuildBindingTable();
            this.AddFormat(Table as BindingDataTable);
        }
        /// <summary>
        /// Rows are matched to cuts by position, relying on BuildBindingTable's one-record-per-cut
        /// order; after the loop, i points at the blank row.
        /// </summary>
        private void AddFormat(BindingDataTable table)
        {
            //this should make sure there are no duplicate components

            int i = 0;
            foreach (PIMSCut cut in Mapping.Cuts)
            {
                if (!cut.IsHypo)
                {
                    table.Rows[i][ComNameCol].UIType = CellUIType.ComboBox;
                    table.Rows[i][ComNameCol].ItemsSource = Mapping.UniqueComponents;
                }
                else
                {
                    // A hypothetical cut keeps its cell's current editor and loses its combo list.
                    table.Rows[i][ComNameCol].ItemsSource = null;
                }
                if (string.IsNullOrEmpty(cut.CutName))
                {
                    Table.Rows[i][ComNameCol].Background = new SolidColorBrush(Colors.Red);
                }
                else
                {
                    Table.Rows[i][ComNameCol].Background = null;
                }
                // The duplicate check runs after the empty-name check and keeps the red shown for
                // an empty name.
                if (Mapping.Cuts.FindAll(c => !string.IsNullOrEmpty(c.CutName) && String.Equals(c.CutName, cut.CutName)).Count > 1)
                {
                    // With two cuts both named the same component, FindAll returns both, the count
                    // is 2, and each of their name cells turns red.
                    Table.Rows[i][ComNameCol].Background = new SolidColorBrush(Colors.Red);
                }
                else if (!string.IsNullOrEmpty(cut.CutName))
                {
                    Table.Rows[i][ComNameCol].Background = null;
                }
                
                // A null here means BuildBindingTable found no parseable FVT for the cut, so the
                // missing value is marked red.
                if (Table.Rows[i][FVTCol].Value == null)
                {
                    Table.Rows[i][FVTCol].Background = new SolidColorBrush(Colors.Red);
                }
                else
                {
                    Table.Rows[i][FVTCol].Background = null;
                }
                //show the blue color on FVT and name column
                Table.Rows[i][FVTCol].FontWeight = FontWeights.Bold;
                // FVT and component name are styled alike on every cut row as the columns the user
                // fills in.
                Table.Rows[i][FVTCol].Foreground = new SolidColorBrush(Colors.Blue);
                Table.Rows[i][ComNameCol].FontWeight = FontWeights.Bold;
                Table.Rows[i][ComNameCol].Foreground = new SolidColorBrush(Colors.Blue);
                i++;
            }

            // After the loop i equals Cuts.Count, the blank record. Its tag cell becomes an
            // editable combo of tags still available, and its name stays read-only until picking a
            // tag creates a cut.
            table.Rows[i][TagCol].UIType = CellUIType.ComboBox;
            table.Rows[i][TagCol].ItemsSource = Mapping.GetAvailablePureComponentTag();
            table.Rows[i][TagCol].IsReadOnly = false;
            table.Rows[i][ComNameCol].IsReadOnly = true;
            table.Rows[i][HypoCol].UIType = CellUIType.CheckBox;
            table.Rows[i][IncludeCol].UIType = CellUIType.CheckBox;
        }
        /// <summary>
        /// Clears and refills RawData with one record per cut, five values in column order, and
        /// then adds a final record that holds only an empty tag.
        /// </summary>
        private BindingDataTable BuildBindingTable()
        {
            BindingDataTable dataTable = new BindingDataTable(CreateBindingFields());
            RawData.Clear();
            foreach (PIMSCut cut in Mapping.Cuts)
            {
                AFAMDataRecord record = new AFAMDataRecord();
                record.DataColumns.Add(cut.CutCode);
                record.DataColumns.Add(cut.IsHypo);
                record.DataColumns.Add(cut.CutName);

                // A pure cut with no stored FVT gets one from the component library, which
                // InsertFVT also saves into the mapping.
                string fvtStr = Mapping.GetFvtByCut(cut);
                if (string.IsNullOrEmpty(fvtStr) && !cut.IsHypo)
                {
                    fvtStr = InsertFVT(cut);
                }
                double doubleFVT;
                // Only a value that parses as a double is kept, stored as the original string;
                // otherwise null goes in, which AddFormat marks red.
                if (double.TryParse(fvtStr, out doubleFVT))
                {
                    record.DataColumns.Add(fvtStr);
                }
                else
                {
                    record.DataColumns.Add(null);
                }
                record.DataColumns.Add(cut.IsIncluded);
                RawData.DataRecords.Add(record);
            }

            #region Add last row for add record
            // This record carries only a tag value. Choosing a tag in it triggers the TagCol
            // branch of RawData_PropertyChanged.
            AFAMDataRecord dataRecord = new AFAMDataRecord();
            dataRecord.DataColumns.Add(string.Empty);
            RawData.DataRecords.Add(dataRecord);

            #endregion

            // The grid binds to the same record list whose changes RawData_PropertyChanged maps
            // back to cuts.
            dataTable.ItemsSource = RawData.DataRecords;

            return dataTable;
        }
        private IEnumerable<BindingDataColumn> CreateBindingFields()
        {
            List<BindingDataColumn> bindings = new List<BindingDataColumn>();

            // Every column binds two-way to "[n]" on a record, so grid edits are written back into
            // that record's DataColumns.
            BindingDataColumn col = new BindingDataColumn(string.Format("[{0}]", TagCol))
            {
                Header = ColHeaderPimsTag,
                DefaultDataType = DataRow.StringType,
                IsReadOnly = true,
                BindingMode = BindingMode.TwoWay,
                Tag = "TagCol"
            };
            bindings.Add(col);
            col  = new BindingDataColumn(string.Format("[{0}]", HypoCol))
            {
                Header = ColHeaderIsHype,
                DefaultDataType = DataRow.BooleanType,
                BindingMode = BindingMode.TwoWay,
            };
            bindings.Add(col);
            col = new BindingDataColumn(string.Format("[{0}]", ComNameCol))
            {
                Header = ColHeaderComponentName,
                DefaultDataType = DataRow.StringType,
                BindingMode = BindingMode.TwoWay,
            };
            bindings.Add(col);

            // The FVT column carries the IFVT unit, defaulting to C, which is the same unit
            // InsertFVT converts boiling points into.
            string fvtUnit = "C";
            if (Mapping != null)
            {
                PIMSPropertyInstance prop = Mapping.GetPropertyInstanceByCode("IFVT");
                if (prop != null)
                {
                    fvtUnit = prop.Unit;
                }
            }

            col = new BindingDataColumn(string.Format("[{0}]", FVTCol))
            {
                Header = ColHeaderFVT,
                DefaultDataType = DataRow.DoubleType,
                Tag = new AFAMDataTag() { DataType = AFAMDataColumnType.PureComponentFVT, UnitTable = UnityContainer.Resolve<IAfamUnitTable>(), PropertyParameter = new AFAMPropertyParameter() { PropertyName = "IFVT", DimensionName = "Temperature", UnitValue = fvtUnit } },
                BindingMode = BindingMode.TwoWay,
            };
            bindings.Add(col);


            col = new BindingDataColumn(string.Format("[{0}]", IncludeCol))
            {
                Header = ColHeaderIncluded,
                DefaultDataType = DataRow.BooleanType,
                BindingMode = BindingMode.TwoWay,
            };
            bindings.Add(col);
            return bindings;
        }
        /// <summary>
        /// Changes the unit on the mapping's property instance and announces it. An unknown code
        /// does nothing, and the table is not rebuilt here.
        /// </summary>
        public void SetPropertyUnit(string propcode, string unitname)
        {
            PIMSPropertyInstance prop = Mapping.GetPropertyInstanceByCode(propcode);
            if (prop != null)
            {
                prop.Unit = unitname;
                EventAggregator.GetEvent<AFAMPropertyUnitChangedEvent>().Publish(new AFAMPropertyUnitChangedEventArgs()
                {
                    PropCode = propcode
                });
            }
        }

        public override void ButtonGroupClick(object sender, AFAMWizardButtonGroupClickEventArgs e)
        {
            // Clicks meant for other steps are ignored by comparing the current step's type with
            // this view model's Type.
            if (!string.Equals(e.CurrentStepVMType, Type))
            {
                return;
            }
            // Cancel on this step closes the wizard, as on every other step.
            if (e.ClickedButton == AFAMWizardButton.Cancel)
            {
                CloseWizard(e.ClickedButton, false);
            }
        }

        protected override void NavPanSelItemChanged(object sender, AFAMWizardNavPanSelItemChangedEventArgs e)
        {
            // Acts only when leaving this step. Moving on to the property-mapping step prepares
            // that step with the Mapping of the assay held by the select-file step.
            if (!string.Equals(e.OldVmType, Type))
            {
                return;
            }
            string labelVmType = "AFAMWizardSelectFileViewModel";
            string propVmType = "AFAMWizardMapPropViewModel";
            if (string.Equals(e.NewVmType, propVmType))
            {
                object curVm = FindChildViewModel(labelVmType);

                AFAMAssayConverterWzdWorkspaceBaseViewModel nextVm = FindChildViewModel(propVmType) as AFAMAssayConverterWzdWorkspaceBaseViewModel;
                IAfamSelectFileViewModel selectVm = curVm as IAfamSelectFileViewModel;
                if (selectVm != null && nextVm != null && selectVm.PimsAssay != null)
                {
                    nextVm.PrepareRawData(selectVm.PimsAssay.Mapping);
                }
            }
        }

        public override void RunCommand(string commandname, object args)
        {
            // RemoveComponent expects a List<object> of tags. For each tag, the cut is removed,
            // its property is marked included again, other steps are notified and its record is
            // dropped; the table is rebuilt once after all tags.
            if (string.Equals(commandname, "RemoveComponent"))
            {
                foreach (var tag in args as List<object>)
                {
                    if (tag != null)
                    {
                        Mapping.RemoveCutByCode(tag.ToString());
                        Mapping.SetPropertyInclude(tag.ToString(), true);
                        EventAggregator.GetEvent<AFAMUpdatePropertyCodeEvent>().Publish(new AFAMUpdatePropertyCodeEventArgs() { Code = tag.ToString() });
                    }
                    List<AFAMDataRecord> recordsToRemove = new List<AFAMDataRecord>();
                    foreach (AFAMDataRecord record in RawData.DataRecords)
                    {
                        if (record.DataColumns.Count > 0)
                        {
                            if (record.DataColumns[TagCol] != null)
                            {
                                if (Object.Equals(tag, record.DataColumns[TagCol].ToString()))
                                {
                                    recordsToRemove.Add(record);
                                    // Stops at the first record with that tag, so at most one
                                    // record is removed per tag.
                                    break;
                                }
                            }
                        }
                    }
                    foreach (AFAMDataRecord record in recordsToRemove)
                    {
                        RawData.DataRecords.Remove(record);
                    }
                }
                BuildData();
            }
            else if (String.Equals(commandname, "HasSameCutTag"))
            {
                //the args is the cuttag;
                AFAMCommandGeneralResult ret = args as AFAMCommandGeneralResult;
                if (ret == null)
                {
                    return;
                }
                // Result is set to true when a cut already uses the given tag and is otherwise
                // left as the caller set it.
                if(Mapping.Cuts.FirstOrDefault(c=>String.Equals(c.CutCode, ret.Parameter.ToString())) != null)
                {
                    ret.Result = true;
                }
            }
            else if (String.Equals(commandname, "UpdateFVT"))
            {
                //the args is the list the cuttag;
                List<PIMSCut> cuttags = args as List<PIMSCut>;
                // UpdateFVT refreshes the stored FVT of each given cut without rebuilding the
                // table.
                if (cuttags != null)
                {
                    foreach (PIMSCut cut in cuttags)
                    {
                        InsertFVT(cut);
                    }
                }
            }
        }
        public override bool CanBeNavigatedTo(AFAMWizardStep oldStep)
        {
            // Entry is allowed only after PrepareRawData has supplied a mapping.
            if (Mapping == null)
            {
                return false;
            }
            return true;
        }
    }
}
