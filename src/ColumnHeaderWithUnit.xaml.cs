/*
 * A WPF header control for a grid column that shows the column's header text beside a combo box of
 * unit names. Whenever its DataContext changes, it fills the combo box from the dimension that the
 * column tag's unit table holds and selects the tag's current unit. A unit the user picks from the
 * open drop-down goes to the enclosing AFAMCompositeEditorControl as a property name and unit-name
 * pair.
 */
namespace AFAMAssayConverter
{
    using BelneLia.TorroRex.GridControls.Bindings;
    using BelneLia.TorroRex.Infrastructure;
    using BelneLia.TorroRex.Utility;
    using System.Linq;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for ColumnHeaderWithUnit.xaml
    /// </summary>
    public partial class ColumnHeaderWithUnit : UserControl
    {
        public ColumnHeaderWithUnit()
        {
            this.InitializeComponent();
            // Hooking DataContextChanged keeps the header text and unit list in step with
            // whichever column is assigned to the control.
            this.DataContextChanged += (sender, e) => this.ShowColumn();
        }

        /// <summary>
        /// The DataContext is the column: its header is shown, and the units of the dimension its
        /// tag names are listed with the tag's unit selected.
        /// </summary>
        private void ShowColumn()
        {
            // A DataContext that is not a BindingDataColumn, including null, leaves the current
            // content unchanged.
            if (!(this.DataContext is BindingDataColumn column))
            {
                return;
            }

            this.UnEditableText.Content = column.Header;
            if (column.Tag is AFAMDataTag dataTag && dataTag.PropertyParameter != null && dataTag.UnitTable != null)
            {
                IAfamUnitDimension dimension = dataTag.UnitTable.FindDimension(dataTag.PropertyParameter.DimensionName);
                if (dimension != null)
                {
                    // The list holds plain name strings, so UnitValue selects an entry only when
                    // it equals one of these names.
                    this.cbUnits.ItemsSource = dimension.Values.Select(v => v.Name).ToList();
                    this.cbUnits.SelectedItem = dataTag.PropertyParameter.UnitValue;
                }
            }
        }

        private void ComboBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Setting SelectedItem in ShowColumn happens with the drop-down closed, so this check
            // keeps that step from being sent back to the parent as a user edit.
            if (!((ComboBox)sender).IsDropDownOpen)
            {
                return;
            }

            // An event related to the selection change, forwards to the parent AFAMCompositeEditorControl.
            if (AFAMUtility.GetParentByType(this, typeof(AFAMCompositeEditorControl)) is AFAMCompositeEditorControl parentControl)
            {
                if (parentControl.ViewModel == null)
                {
                    return;
                }

                if (this.DataContext is BindingDataColumn column)
                {
                    if (!(column.Tag is AFAMDataTag dataTag) || dataTag.PropertyParameter == null)
                    {
                        return;
                    }

                    // The unit is passed on by name, the same string shown in the list.
                    parentControl.UpdatePropertyData(dataTag.PropertyParameter.PropertyName, this.cbUnits.SelectedItem.ToString());
                }
            }
        }
    }
}
