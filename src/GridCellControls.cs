using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ToolboxConfiguration
{
    /// <summary>
    /// The read-only cell of a DynamicGridView column.
    /// </summary>
    public class CustLabel : Label
    {
    }

    /// <summary>
    /// The cell showing a configuration's row number.
    /// </summary>
    public class RowCustLabel : Label
    {
    }

    /// <summary>
    /// The text box of the configuration name cell while custom configuration names are allowed;
    /// its tool tip tells which characters a name may not hold.
    /// </summary>
    public class FlatTextBoxWithToolTip : FlatTextBox
    {
        public FlatTextBoxWithToolTip()
        {
            ToolTip = App.GetResourceString(ResourceStrings.textConfigNameToolTipMsg);
        }

        private tbConfigureApp App
        {
            get { return Application.Current as tbConfigureApp; }
        }
    }

    /// <summary>
    /// The check box of a data table's "enabled" column. Turning a row off is refused when the
    /// grid says no row would stay enabled.
    /// </summary>
    public class MultiCheckBox : CheckBox
    {
        public MultiCheckBox()
        {
            // DynamicGridView finds the box of a row by this name.
            this.Name = "MultiCheckBox";
        }

        protected override void OnClick()
        {
            if (IsChecked == true)
            {
                ListViewItem item = getAncestor<ListViewItem>(this);
                DynamicGridView grid = getAncestor<DynamicGridView>(this);
                if (item != null && grid != null && !grid.CanDisable(item))
                {
                    TbMessageBox.ShowByKey(ResourceStrings.errAllValuesDisabled);
                    return;
                }
            }
            base.OnClick();
        }

        private static T getAncestor<T>(DependencyObject obj) where T : DependencyObject
        {
            DependencyObject parent = VisualTreeHelper.GetParent(obj);
            while (parent != null && !(parent is T))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }
            return parent as T;
        }
    }
}
