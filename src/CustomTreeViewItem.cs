/*
 * Changes mouse handling for tree items and checkboxes. The tree item overrides the left-button
 * preview. The checkboxes refuse to be unchecked when the bound item says it cannot be disabled,
 * and show an error instead.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using sldtoolboxdata;

namespace ToolboxConfiguration
{
    #region Tree View Item
    public class CustomTreeViewItem : TreeViewItem
    {
        /// <summary>
        /// The body is empty and the base method is not called, so the base handling of this
        /// preview is skipped.
        /// </summary>
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Children also get CustomTreeViewItem containers, so every nested level behaves the same.
        /// </summary>
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new CustomTreeViewItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return (item is CustomTreeViewItem);
        }
    }
    #endregion Tree View Item

    /// <summary>
    /// Checkbox that cannot be unchecked if doing so creates a problem (such as no CustomPropertyValues enabled)
    /// </summary>
    public class CustomPropAppliedCheckBox : CheckBox
    {
        private tbConfigureApp App
        {
            get
            {
                return System.Windows.Application.Current as tbConfigureApp;
            }
        }

        /// <summary>
        /// Acts only when the box is checked, that is, when the click would uncheck it. Marking the
        /// event handled stops the toggle. The DataContext must be a CustomPropertyValue, or the
        /// as-cast gives null and reading CanDisable throws.
        /// </summary>
        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            if (this.IsChecked.GetValueOrDefault())
            {
                CustomPropertyValue item = this.DataContext as CustomPropertyValue;
                if (!item.CanDisable)
                {
                    e.Handled = true;
                    TbMessageBox.ShowByKey(ResourceStrings.errAllValuesDisabled);
                }
            }
        }
    }

    /// <summary>
    /// Checkbox that cannot be unchecked if doing so creates a problem (such as no item in the DataGrid enabled)
    /// </summary>
    public class GraphicDatasetItemCheckBox : CheckBox
    {
        /// <summary>
        /// Same rule as above, but CanDisable is a method on the bound GraphicDatasetItem.
        /// </summary>
        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            if (this.IsChecked.GetValueOrDefault())
            {
                GraphicDatasetItem item = this.DataContext as GraphicDatasetItem;
                if (!item.CanDisable())
                {
                    e.Handled = true;
                    TbMessageBox.ShowByKey(ResourceStrings.errAllValuesDisabled);
                }
            }
        }
    }
}
