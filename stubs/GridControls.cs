// Stand-in for the host application framework's grid (BelneLia.TorroRex.GridControls and its
// Bindings and EventArgs namespaces): a DataGrid that shows a DataTable of records, one column
// per table column, with the grid events the converter handles. Boolean columns are check boxes
// bound through the column's path to each row's record; every other cell is shown with its
// DataCell's colours and weight and edited as its UIType says, a committed edit writing the text
// to the cell's value. A new DataSource is shown once the edit in progress has ended.
using BelneLia.TorroRex.GridControls.Bindings;
using BelneLia.TorroRex.GridControls.EventArgs;
using BelneLia.TorroRex.Utility;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace BelneLia.TorroRex.GridControls
{
    public enum CellUIType
    {
        TextBox,
        ComboBox,
        CheckBox
    }

    public class DataColumn
    {
        public object Header { get; set; }
        public object Tag { get; set; }
        public bool IsReadOnly { get; set; }
        public Type DefaultDataType { get; set; }
        public DataTemplate HeaderContentTemplate { get; set; }
        public HorizontalAlignment CellContentHorizontalAlignment { get; set; }

        public override string ToString()
        {
            return Convert.ToString(Header);
        }
    }

    public class DataRow
    {
        public static readonly Type StringType = typeof(string);
        public static readonly Type BooleanType = typeof(bool);
        public static readonly Type DoubleType = typeof(double);

        private readonly List<DataCell> _cells = new List<DataCell>();

        public DataRow(DataTable table)
        {
            foreach (DataColumn column in table.Columns)
            {
                _cells.Add(new DataCell(this, column));
            }
        }

        public DataCell this[int index]
        {
            get { return _cells[index]; }
        }
    }

    /// <summary>
    /// The cell that Rows[i][j] returns: its value is read from, and written to, the row's record.
    /// </summary>
    public class DataCell
    {
        public DataCell(DataRow row, DataColumn column)
        {
            Row = row;
            Column = column;
            IsReadOnly = column.IsReadOnly;
        }

        public DataRow Row { get; private set; }
        public DataColumn Column { get; private set; }
        public CellUIType UIType { get; set; }
        public IEnumerable ItemsSource { get; set; }
        public bool IsReadOnly { get; set; }
        public bool IsComboEditable { get; set; }
        public Brush Background { get; set; }
        public Brush Foreground { get; set; }
        public FontWeight FontWeight { get; set; }

        public object Value
        {
            get { return Record == null ? null : Record[Index]; }
            set
            {
                if (Record != null)
                {
                    Record[Index] = value;
                }
            }
        }

        private AFAMDataRecord Record
        {
            get { return (Row as BindingDataRow)?.DataItem as AFAMDataRecord; }
        }

        private int Index
        {
            get { return AFAMUtility.GetDataIndexFromString((Column as BindingDataColumn)?.Path); }
        }

        public override string ToString()
        {
            return Convert.ToString(Value);
        }
    }

    public class DataTable
    {
        private readonly List<DataColumn> _columns = new List<DataColumn>();
        private readonly List<DataRow> _rows = new List<DataRow>();

        public List<DataColumn> Columns
        {
            get { return _columns; }
        }

        public List<DataRow> Rows
        {
            get { return _rows; }
        }
    }

    public class CellValueValidateEventArgs : System.EventArgs
    {
        public DataCell Cell { get; set; }
        public object Value { get; set; }
        public bool Result { get; set; }
    }

    public delegate bool GetCommandParameter(object sender, DefaultContextMenuEventArgs e, out object param);

    public class GenericContextMenuBuilder
    {
        public ICommand RemoveEntireRowCommand { get; set; }
        public object RemoveEntireRowHeader { get; set; }
        public GetCommandParameter GetCmdParamForRemoveEntireRow { get; set; }
        public ICommand RemoveEntireColumnCommand { get; set; }
        public object RemoveEntireColumnHeader { get; set; }
        public GetCommandParameter GetCmdParamForRemoveEntireClm { get; set; }
        public ICommand InsertEntireRowCommand { get; set; }
        public object InsertEntireRowHeader { get; set; }
        public GetCommandParameter GetCmdParamForInsertEntireRow { get; set; }

        /// <summary>
        /// Puts the remove-row item on top of the menu when its parameter function gives one.
        /// </summary>
        public virtual void BuildMainGridDefaultContextMenu(object sender, DefaultContextMenuEventArgs e)
        {
            object param;
            if (GetCmdParamForRemoveEntireRow != null && RemoveEntireRowCommand != null && GetCmdParamForRemoveEntireRow(sender, e, out param))
            {
                e.DefaultContextMenu.Items.Insert(0, new MenuItem { Command = RemoveEntireRowCommand, Header = RemoveEntireRowHeader, CommandParameter = param });
            }
        }
    }

    public class GridControl : DataGrid
    {
        public static readonly DependencyProperty DataSourceProperty =
            DependencyProperty.Register("DataSource", typeof(DataTable), typeof(GridControl), new PropertyMetadata(null, OnDataSourcePropertyChanged));

        public GridControl()
        {
            AutoGenerateColumns = false;
            CanUserAddRows = false;
            CanUserDeleteRows = false;
            CanUserReorderColumns = false;
            CanUserSortColumns = false;
            SelectionUnit = DataGridSelectionUnit.CellOrRowHeader;
            BeginningEdit += GridControl_BeginningEdit;
            CellEditEnding += GridControl_CellEditEnding;
            PreviewMouseRightButtonUp += GridControl_PreviewMouseRightButtonUp;
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Paste, Paste_Executed));
        }

        public event EventHandler<DefaultContextMenuEventArgs> DefaultContextMenuOpening;
        public event EventHandler<CellValueValidateEventArgs> GridCellValidation;
        public event EventHandler<CellPastingEventArgs> CellPasting;
        public event EventHandler<DataSourceChangedEventArgs> DataSourceChanged;

        public DataTable DataSource
        {
            get { return (DataTable)GetValue(DataSourceProperty); }
            set { SetValue(DataSourceProperty, value); }
        }

        public bool AllowRecordFiltering { get; set; }
        public Visibility FilterHeaderVisibility { get; set; }
        public bool ShowLastRowAsNewlyAdded { get; set; }

        public IEnumerable<DataRow> SelectedRows
        {
            get { return SelectedItems.OfType<DataRow>().ToList(); }
        }

        public new IEnumerable<DataCell> SelectedCells
        {
            get { return base.SelectedCells.Select(ToDataCell).Where(c => c != null).ToList(); }
        }

        /// <summary>
        /// Columns whose cells are selected in every row.
        /// </summary>
        public IEnumerable<DataColumn> SelectedColumns
        {
            get
            {
                if (DataSource == null || Items.Count == 0)
                {
                    return new List<DataColumn>();
                }
                return DataSource.Columns.Where((c, i) => base.SelectedCells.Count(s => Columns.IndexOf(s.Column) == i) == Items.Count).ToList();
            }
        }

        /// <summary>
        /// This grid draws no filter row, so there is nothing to keep in step.
        /// </summary>
        public void SyncColumnsFilterVisibility()
        {
        }

        private static void OnDataSourcePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var grid = (GridControl)d;
            grid.DataSourceChanged?.Invoke(grid, new DataSourceChangedEventArgs());
            grid.AfterEdit(grid.ShowDataSource);
        }

        /// <summary>
        /// A view model rebuilds its table from inside a cell's commit, while the row is still in
        /// edit, and a DataGrid's items cannot be replaced or refreshed then. So the items are
        /// changed later on the dispatcher, after the row's edit has been ended.
        /// </summary>
        private void AfterEdit(Action changeItems)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                CommitEdit(DataGridEditingUnit.Row, true);
                changeItems();
            }));
        }

        private void ShowDataSource()
        {
            ItemsSource = null;
            Columns.Clear();
            if (DataSource == null)
            {
                return;
            }
            foreach (DataColumn column in DataSource.Columns)
            {
                var bindingColumn = column as BindingDataColumn;
                DataGridColumn gridColumn = column.DefaultDataType == DataRow.BooleanType
                    ? new DataGridCheckBoxColumn { Binding = new Binding("DataItem" + bindingColumn?.Path) { Mode = bindingColumn?.BindingMode ?? BindingMode.OneWay } }
                    : (DataGridColumn)new DataCellColumn(Columns.Count);
                gridColumn.Header = column;
                gridColumn.HeaderTemplate = column.HeaderContentTemplate;
                Columns.Add(gridColumn);
            }
            ItemsSource = DataSource.Rows;
        }

        private DataCell ToDataCell(DataGridCellInfo info)
        {
            var row = info.Item as DataRow;
            int index = Columns.IndexOf(info.Column);
            return row == null || index < 0 ? null : row[index];
        }

        private void GridControl_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            DataCell cell = ToDataCell(new DataGridCellInfo(e.Row.Item, e.Column));
            if (cell != null && cell.IsReadOnly)
            {
                e.Cancel = true;
            }
        }

        private void GridControl_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            if (e.EditAction != DataGridEditAction.Commit || GridCellValidation == null)
            {
                return;
            }
            object value = e.EditingElement is CheckBox checkBox ? (object)checkBox.IsChecked : DataCellColumn.EditedText(e.EditingElement);
            var args = new CellValueValidateEventArgs { Cell = ToDataCell(new DataGridCellInfo(e.Row.Item, e.Column)), Value = value, Result = true };
            GridCellValidation(this, args);
            if (!args.Result)
            {
                e.Cancel = true;
            }
        }

        private void GridControl_PreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            var source = e.OriginalSource as DependencyObject;
            var args = new DefaultContextMenuEventArgs
            {
                GridControl = this,
                DefaultContextMenu = new ContextMenu(),
                SourceCell = FindSelfOrParent<DataGridCell>(source),
                SourceColumnHeader = FindSelfOrParent<DataGridColumnHeader>(source)
            };
            args.IsOpenFromGridCell = args.SourceCell != null;
            args.IsOpenFromColumnHeader = args.SourceColumnHeader != null;
            args.IsOpenFromRowHeader = FindSelfOrParent<DataGridRowHeader>(source) != null;
            DefaultContextMenuOpening?.Invoke(this, args);
            if (args.DefaultContextMenu.Items.Count > 0)
            {
                args.DefaultContextMenu.PlacementTarget = this;
                args.DefaultContextMenu.IsOpen = true;
                e.Handled = true;
            }
        }

        private void Paste_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            DataCell cell = ToDataCell(CurrentCell);
            if (cell == null || cell.IsReadOnly || !Clipboard.ContainsText())
            {
                return;
            }
            var args = new CellPastingEventArgs { Cell = cell, Result = true };
            CellPasting?.Invoke(this, args);
            if (args.Result)
            {
                cell.Value = Clipboard.GetText().Trim();
                AfterEdit(Items.Refresh);
            }
        }

        private static T FindSelfOrParent<T>(DependencyObject source) where T : DependencyObject
        {
            return source as T ?? AFAMUtility.GetParentByType(source, typeof(T)) as T;
        }
    }

    /// <summary>
    /// A column whose cells follow their DataCell: shown as text in the cell's colours and weight,
    /// edited in a list of the cell's items when it is a ComboBox (typed text only where
    /// IsComboEditable), else in a text box.
    /// </summary>
    public class DataCellColumn : DataGridColumn
    {
        private readonly int _index;

        public DataCellColumn(int index)
        {
            _index = index;
        }

        /// <summary>
        /// The text of a text box or an editable combo box, or the item picked in a list; null when
        /// nothing is picked.
        /// </summary>
        public static string EditedText(FrameworkElement editingElement)
        {
            var comboBox = editingElement as ComboBox;
            if (comboBox != null)
            {
                return comboBox.IsEditable ? comboBox.Text : comboBox.SelectedItem?.ToString();
            }
            return (editingElement as TextBox)?.Text;
        }

        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            DataCell dataCell = ((DataRow)dataItem)[_index];
            var textBlock = new TextBlock { Text = dataCell.ToString(), Background = dataCell.Background, FontWeight = dataCell.FontWeight };
            if (dataCell.Foreground != null)
            {
                textBlock.Foreground = dataCell.Foreground;
            }
            return textBlock;
        }

        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
        {
            DataCell dataCell = ((DataRow)dataItem)[_index];
            string text = dataCell.ToString();
            if (dataCell.UIType != CellUIType.ComboBox)
            {
                return new TextBox { Text = text };
            }
            var comboBox = new ComboBox { ItemsSource = dataCell.ItemsSource, IsEditable = dataCell.IsComboEditable };
            comboBox.SelectedItem = dataCell.ItemsSource?.Cast<object>().FirstOrDefault(item => string.Equals(Convert.ToString(item), text));
            comboBox.Text = text;
            return comboBox;
        }

        protected override object PrepareCellForEdit(FrameworkElement editingElement, RoutedEventArgs editingEventArgs)
        {
            editingElement.Focus();
            return null;
        }

        /// <summary>
        /// Writes the edited text to the cell's value, and so to the record, unless it is unchanged
        /// or nothing was picked.
        /// </summary>
        protected override bool CommitCellEdit(FrameworkElement editingElement)
        {
            DataCell dataCell = ((DataRow)editingElement.DataContext)[_index];
            string text = EditedText(editingElement);
            if (text != null && text != dataCell.ToString())
            {
                dataCell.Value = text;
            }
            return true;
        }
    }
}

namespace BelneLia.TorroRex.GridControls.Bindings
{
    public class BindingDataColumn : DataColumn
    {
        public BindingDataColumn(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }
        public BindingMode BindingMode { get; set; }
    }

    public class BindingDataRow : DataRow
    {
        public BindingDataRow(DataTable table, object dataItem) : base(table)
        {
            DataItem = dataItem;
        }

        public object DataItem { get; private set; }
    }

    public class BindingDataTable : DataTable
    {
        private IEnumerable _itemsSource;

        public BindingDataTable(IEnumerable<BindingDataColumn> columns)
        {
            Columns.AddRange(columns);
        }

        /// <summary>
        /// Setting the items makes one BindingDataRow per item.
        /// </summary>
        public IEnumerable ItemsSource
        {
            get { return _itemsSource; }
            set
            {
                _itemsSource = value;
                Rows.Clear();
                if (value != null)
                {
                    foreach (object item in value)
                    {
                        Rows.Add(new BindingDataRow(this, item));
                    }
                }
            }
        }
    }
}

namespace BelneLia.TorroRex.GridControls.EventArgs
{
    public class DefaultContextMenuEventArgs : System.EventArgs
    {
        public GridControl GridControl { get; set; }
        public DataGridCell SourceCell { get; set; }
        public DataGridColumnHeader SourceColumnHeader { get; set; }
        public bool IsOpenFromRowHeader { get; set; }
        public bool IsOpenFromColumnHeader { get; set; }
        public bool IsOpenFromGridCell { get; set; }
        public ContextMenu DefaultContextMenu { get; set; }
    }

    public class CellPastingEventArgs : System.EventArgs
    {
        public DataCell Cell { get; set; }
        public bool Result { get; set; }
    }

    public class DataSourceChangedEventArgs : System.EventArgs
    {
    }
}

namespace BelneLia.TorroRex.Utility
{
    using BelneLia.TorroRex.GridControls;

    /// <summary>
    /// A control holding the grid MainGrid and the view model it edits.
    /// </summary>
    public class AFAMCompositeEditorControl : UserControl
    {
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register("ViewModel", typeof(IAfamViewModel), typeof(AFAMCompositeEditorControl),
                new PropertyMetadata(null, (d, e) => ((AFAMCompositeEditorControl)d).OnViewModelChanged(e.OldValue as IAfamViewModel, e.NewValue as IAfamViewModel)));

        public AFAMCompositeEditorControl()
        {
            MainGrid = new GridControl();
            MainGrid.DataSourceChanged += (s, e) => MainGrid_DataSourceChanged(s, e);
            Content = MainGrid;
        }

        public GridControl MainGrid { get; private set; }

        public IAfamViewModel ViewModel
        {
            get { return (IAfamViewModel)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        public ICommand RemovePropertyCommand { get; set; }

        public virtual void OnViewModelChanged(IAfamViewModel oldValue, IAfamViewModel newValue)
        {
        }

        public virtual void MainGrid_DataSourceChanged(object sender, DataSourceChangedEventArgs e)
        {
        }

        public virtual void UpdatePropertyData(string propertyName, string unitName)
        {
        }
    }
}
