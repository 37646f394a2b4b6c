/*
 * Adds remove-row, remove-column and insert-row items to the top of a grid's default context menu.
 * Which items appear depends on where the menu opened and what is selected. Each item is built
 * only when its parameter delegate exists and returns true and its command is set. The delegate
 * runs even when the command is null.
 */
using BelneLia.TorroRex.GridControls;
using BelneLia.TorroRex.GridControls.EventArgs;
using BelneLia.TorroRex.Utility;
using System.Linq;
using System.Windows.Controls;

namespace AFAMAssayConverter
{
	public class MapCompContextMenuBuilder : GenericContextMenuBuilder
	{
		public override void BuildMainGridDefaultContextMenu(object sender, BelneLia.TorroRex.GridControls.EventArgs.DefaultContextMenuEventArgs e)
		{
			object entiRowParam = null;
			object entiColParam = null;
			MenuItem insertEntireRowMenuItem = null;
			MenuItem insertEntireColumnMenuItem = null;
			if (this.GetCmdParamForRemoveEntireRow != null &&
				this.GetCmdParamForRemoveEntireRow(sender, e, out entiRowParam) &&
				this.RemoveEntireRowCommand != null)
			{
				insertEntireRowMenuItem = new MenuItem()
				{
					Command = this.RemoveEntireRowCommand,
					Header = this.RemoveEntireRowHeader,
					CommandParameter = entiRowParam
				};
			}
			if (this.GetCmdParamForRemoveEntireClm != null &&
				this.GetCmdParamForRemoveEntireClm(sender, e, out entiColParam) &&
				this.RemoveEntireColumnCommand != null)
			{
				insertEntireColumnMenuItem = new MenuItem()
				{
					Command = this.RemoveEntireColumnCommand,
					Header = this.RemoveEntireColumnHeader,
					CommandParameter = entiColParam
				};
			}

			// Every item goes in at index 0, so whichever is inserted last sits at the top.
			if (e.IsOpenFromRowHeader)
			{
				if (insertEntireRowMenuItem != null)
				{
					e.DefaultContextMenu.Items.Insert(0, insertEntireRowMenuItem);
				}
			}
			else if (e.IsOpenFromColumnHeader)
			{
				if (insertEntireColumnMenuItem != null)
				{
					e.DefaultContextMenu.Items.Insert(0, insertEntireColumnMenuItem);
				}
			}
			else if (e.IsOpenFromGridCell)
			{
				GridControl gridControl = sender as GridControl;
				if (gridControl == null)
				{
					return;
				}
				// With no selection, or with both rows and columns selected, both items are added,
				// and the column item ends up above the row item.
				if ((gridControl.SelectedColumns.Count() <= 0 && gridControl.SelectedRows.Count() <= 0) ||//selected nothing
					(gridControl.SelectedColumns.Count() > 0 && gridControl.SelectedRows.Count() > 0))//selected something
				{
					if (insertEntireRowMenuItem != null)
					{
						e.DefaultContextMenu.Items.Insert(0, insertEntireRowMenuItem);
					}
					if (insertEntireColumnMenuItem != null)
					{
						e.DefaultContextMenu.Items.Insert(0, insertEntireColumnMenuItem);
					}

				}
				else if ((gridControl.SelectedColumns.Count() <= 0 && gridControl.SelectedRows.Count() > 0))//selected row
				{
					if (insertEntireRowMenuItem != null)
					{
						e.DefaultContextMenu.Items.Insert(0, insertEntireRowMenuItem);
					}
				}
				else if ((gridControl.SelectedColumns.Count() > 0 && gridControl.SelectedRows.Count() <= 0))//selected column
				{
					if (insertEntireColumnMenuItem != null)
					{
						e.DefaultContextMenu.Items.Insert(0, insertEntireColumnMenuItem);
					}
					else if (insertEntireRowMenuItem != null)
					{
						e.DefaultContextMenu.Items.Insert(0, insertEntireRowMenuItem);
					}
				}
			}

			object param = null;
			// The insert-row item is checked last, wherever the menu opened, so when present it is
			// the first entry.
			if (this.GetCmdParamForInsertEntireRow != null &&
				this.GetCmdParamForInsertEntireRow(sender, e, out param) &&
				this.InsertEntireRowCommand != null)
			{
				MenuItem tmp = new MenuItem()
				{
					Command = this.InsertEntireRowCommand,
					Header = this.InsertEntireRowHeader,
					CommandParameter = param
				};
				e.DefaultContextMenu.Items.Insert(0, tmp);
			}
		}
	}
}
