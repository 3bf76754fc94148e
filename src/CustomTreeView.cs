/*
 * A tree view whose generated item containers are CustomTreeViewItem. Items already of that type
 * serve as their own containers.
 */
using System.Windows;
using System.Windows.Controls;

namespace ToolboxConfiguration
{
    class CustomTreeView : TreeView
    {
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new CustomTreeViewItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return (item is CustomTreeViewItem);
        }
    }
}
