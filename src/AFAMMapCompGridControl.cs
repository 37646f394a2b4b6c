/*
 * Hosts the component-mapping grid. It binds the grid to ViewModel.Table, gates pastes and cell
 * edits, and adds a Remove Component item to the grid's context menu. Edits to the tag column are
 * checked against the view model's HasSameCutTag command. Removals go through
 * RemovePropertyCommand to the view model's RemoveComponent command, carrying the list built by
 * GetCmdParamForRemoveEntireRowFunc. The FVT header template is reapplied to the fourth column
 * when the control loads, when the data source changes and when the view model changes, since each
 * can bring a new table.
 */
using BelneLia.TorroRex.GridControls;
using BelneLia.TorroRex.GridControls.Bindings;
using BelneLia.TorroRex.GridControls.EventArgs;
using BelneLia.TorroRex.UI.Infrastructure;
using BelneLia.TorroRex.Utility;
using Microsoft.Practices.Composite.Presentation.Commands;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace AFAMAssayConverter
{
	public class AFAMMapCompGridControl : AFAMCompositeEditorControl
	{
		public AFAMMapCompGridControl()
		{
			// The command has to exist before any menu opens, because MapCompContextMenuBuilder
			// adds the remove item only when RemoveEntireRowCommand is non-null.
			this.InitializeCommand();
			this.MainGrid.SetBinding(BelneLia.TorroRex.GridControls.GridControl.DataSourceProperty,
				new Binding() { Source = this, Path = new PropertyPath("ViewModel.Table") });// bind the table property with the ViewModel.Table

			this.MainGrid.AllowRecordFiltering = false;
			this.MainGrid.FilterHeaderVisibility = Visibility.Collapsed; // no filterheader
			this.MainGrid.ShowLastRowAsNewlyAdded = true;
			this.MainGrid.DefaultContextMenuOpening += new EventHandler<DefaultContextMenuEventArgs>(MainGrid_DefaultContextMenuOpening);
			this.MainGrid.GridCellValidation += new EventHandler<CellValueValidateEventArgs>(MainGrid_GridCellValidation);
			this.Loaded += new RoutedEventHandler(AFAMMapCompGridControl_Loaded);
			this.MainGrid.CellPasting += new EventHandler<CellPastingEventArgs>(MainGrid_CellPasting);
		}

		#region Virtual Code
		/// <summary>
		/// A paste into a column tagged TagCol is always allowed. Any other cell, tagged or not,
		/// accepts a paste only when the row's first cell holds a non-empty value. For example,
		/// pasting into a row whose first cell is null sets Result false, while the same paste into
		/// a TagCol cell succeeds.
		/// </summary>
		public virtual void MainGrid_CellPasting(object sender, CellPastingEventArgs e)
		{
			var dataRow = e.Cell.Row as BindingDataRow;
			object rowDataItem = dataRow.DataItem;
			if (e.Cell.Column.Tag != null)
			{
				string colType = e.Cell.Column.Tag.ToString();
				if (string.Equals("TagCol", colType)) //this is tag column, can be empty
				{
					e.Result = true;
					return;
				}
				else if (e.Cell.Row[0] == null || string.IsNullOrEmpty(e.Cell.Row[0].ToString()))
				{
					e.Result = false;
					return;
				}
				else
				{
					e.Result = true;
					return;
				}
			}

			if (e.Cell.Row[0] == null || string.IsNullOrEmpty(e.Cell.Row[0].ToString()))
			{
				e.Result = false;
				return;
			}
			else
			{
				e.Result = true;
				return;
			}
		}
		#endregion

		#region Control Event -- MainGrid_GridCellValidation, MainGrid_DefaultContextMenuOpening, AFAMMapCompGridControl_Loaded

		/// <summary>
		/// Only tag-column edits on rows whose record has data columns are checked. HasSameCutTag
		/// receives the new value in Parameter and reports a duplicate by setting Result to true.
		/// Result starts as false, so a command that leaves it untouched counts as no duplicate.
		/// </summary>
		private void MainGrid_GridCellValidation(object sender, BelneLia.TorroRex.GridControls.CellValueValidateEventArgs e)
		{
			if (((e.Cell.Row as BindingDataRow).DataItem as AFAMDataRecord).DataColumns.Count > 0)//exclude the root level
			{
				string cellValue = (e.Value == null) ? null : e.Value.ToString();
				if (e.Cell.Column.Tag != null)
				{
					string colType = e.Cell.Column.Tag.ToString();
					if (string.Equals("TagCol", colType)) //this is tag column, can be empty
					{
						AFAMCommandGeneralResult result = new AFAMCommandGeneralResult();
						result.Parameter = cellValue;
						result.Result = false;
						this.ViewModel.RunCommand("HasSameCutTag", result);
						// A duplicate shows a message and rejects the edit. Result is type-checked
						// because the command may store a non-bool in it.
						if (result.Result is bool && (bool)result.Result == true) //has the same cut tag
						{
							MessageBox.Show("Same tag has been added. Please select another tag.", AFAMAssayConverter.Properties.Resources.Shell_ProductName, MessageBoxButton.OK, MessageBoxImage.Asterisk);
							e.Result = false;
						}
					}
				}
			}
		}

		/// <summary>
		/// A new builder is made on each opening, so the menu reflects the current selection. Only
		/// the remove-row command, header and parameter delegate are supplied.
		/// </summary>
		private void MainGrid_DefaultContextMenuOpening(object sender, BelneLia.TorroRex.GridControls.EventArgs.DefaultContextMenuEventArgs e)
		{
			new MapCompContextMenuBuilder()
			{
				RemoveEntireRowCommand = this.RemovePropertyCommand
				,
				RemoveEntireRowHeader = "Remove Component"
				,
				GetCmdParamForRemoveEntireRow = GetCmdParamForRemoveEntireRowFunc
			}.BuildMainGridDefaultContextMenu(sender, e);
		}

		private void InitializeCommand()
		{
			this.RemovePropertyCommand = new DelegateCommand<object>(this.ExecutRemovePropertyCommand, this.CanExecuteRemovePropertyCommand);
		}

		private void ExecutRemovePropertyCommand(object args)
		{
			// Receives either the first-cell values of the chosen rows or a property instance
			// taken from a column tag.
			List<object> assayComponentPropertyNames = args as List<object>;
			this.ViewModel.RunCommand("RemoveComponent", assayComponentPropertyNames);
		}
		private bool CanExecuteRemovePropertyCommand(object args)
		{
			return true;
		}

		public override void MainGrid_DataSourceChanged(object sender, DataSourceChangedEventArgs e)
		{
			this.SetColumnsTemplate();
		}

		void AFAMMapCompGridControl_Loaded(object sender, RoutedEventArgs e)
		{
			this.MainGrid.SyncColumnsFilterVisibility();
			this.SetColumnsTemplate();
		}

		public DataTemplate FVTColHeaderTemplate { get; set; }
		/// <summary>
		/// Tables with fewer than four columns, a null table or a view model of another type are
		/// left untouched, so calling this before data arrives does nothing.
		/// </summary>
		private void SetColumnsTemplate()
		{
			AFAMMapCompViewModel vm = this.ViewModel as AFAMMapCompViewModel;
			if (vm != null &&
				vm.Table != null && vm.Table.Columns.Count >= 4)
			{
				vm.Table.Columns[3].HeaderContentTemplate = this.FVTColHeaderTemplate;
			}
		}


		public override void OnViewModelChanged(IAfamViewModel oldValue, IAfamViewModel newValue)
		{

			this.SetColumnsTemplate();
		}

		public override void UpdatePropertyData(string PropName, string UnitName)
		{
			(this.ViewModel as AFAMMapCompViewModel).SetPropertyUnit(PropName, UnitName);
		}

		/// <summary>
		/// Rows are chosen in priority order: selected rows, then the distinct rows of the selected
		/// cells, then the row under the clicked cell. For example, three selected cells spread
		/// over two rows yield two rows. Each BindingDataRow whose record has data columns
		/// contributes its first value. If rows were found but none qualifies, the method returns
		/// false without trying the column path.
		/// </summary>
		public bool GetCmdParamForRemoveEntireRowFunc(object sender, DefaultContextMenuEventArgs e, out object param)
		{
			param = null;
			IEnumerable<DataRow> wantedDataRows = null;
			#region Get datarow
			if (e.GridControl != null && e.GridControl.SelectedRows != null && e.GridControl.SelectedRows.Count() > 0)
			{
				wantedDataRows = e.GridControl.SelectedRows;
			}
			if (wantedDataRows==null)
			{
				if (e.GridControl != null && e.GridControl.SelectedCells != null && e.GridControl.SelectedCells.Count() > 0)
				{
					List<DataRow> tmpDataRows = new List<DataRow>();
					foreach (var item in e.GridControl.SelectedCells)
					{
						if (item.Row != null && !tmpDataRows.Contains(item.Row))
						{
							tmpDataRows.Add(item.Row);
						}
					}
					wantedDataRows = tmpDataRows;
				}

				if (wantedDataRows == null && e.SourceCell != null)
				{
					wantedDataRows = new List<DataRow>() { e.SourceCell.DataContext as DataRow };
				}
			}
			#endregion
			if (wantedDataRows != null && wantedDataRows.Count() > 0)
			{
				param = new List<object>();
				foreach (var item in wantedDataRows)
				{
					BindingDataRow row = item as BindingDataRow;
					if (row != null)
					{
						AFAMDataRecord record = (item as BindingDataRow).DataItem as AFAMDataRecord;
						if (record.DataColumns.Count > 0)
						{
							(param as List<object>).Add(record[0]);
						}
					}
				}
				if ((param as List<object>).Count > 0)
				{
					return true;
				}
				else
				{
					param = null;
					return false;
				}
			}
			else
			{
				// Reached when no row was found, including a cell selection whose cells all have
				// null rows. The header under the pointer takes precedence over the clicked cell's
				// column, and the column's AFAMDataTag supplies the property instance.
				BindingDataColumn bindingColumn = null;
				if (e.SourceColumnHeader != null && e.SourceColumnHeader.Column != null)
				{
					bindingColumn = e.SourceColumnHeader.Column.Header as BindingDataColumn;
				}
				if (bindingColumn == null && e.SourceCell != null && e.SourceCell.Column != null)
				{
					bindingColumn = e.SourceCell.Column.Header as BindingDataColumn;
				}
				if (bindingColumn != null)//data column option
				{
					AFAMDataTag dataTag = (bindingColumn as DataColumn).Tag as AFAMDataTag;
					if (dataTag != null && dataTag.PropertyInstance != null)
					{
						param = new List<object>();
						(param as List<object>).Add(dataTag.PropertyInstance);
						return true;
					}
				}

				return false;
			}
		}
		#endregion
	}
}
