namespace AFAMAssayConverter
{
    using BelneLia.TorroRex.GridControls.Bindings;
    using BelneLia.TorroRex.Utility;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for ColumnHeaderWithUnit.xaml
    /// </summary>
    public partial class ColumnHeaderWithUnit : UserControl
    {
        public ColumnHeaderWithUnit()
        {
            this.InitializeComponent();
        }

        private void ComboBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Only a pick made from the open list is forwarded; selections set while the list is
            // closed, such as by code or binding, are ignored so they do not rewrite the property
            // data.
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
                    // Columns without a data tag or property parameter have no property to update.
                    if (!(column.Tag is AFAMDataTag dataTag) || dataTag.PropertyParameter == null)
                    {
                        return;
                    }

                    parentControl.UpdatePropertyData(dataTag.PropertyParameter.PropertyName, this.cbUnits.SelectedItem.ToString());
                }
            }
        }
    }
}
