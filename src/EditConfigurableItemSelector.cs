/*
 * Picks a WPF data template from the runtime type of the bound item: fastener-property items get
 * one named resource and data-table items another. Any other item gets null, which leaves the
 * choice to WPF's default.
 */
using System.Windows;
using System.Windows.Controls;
using sldtoolboxdata;

namespace ToolboxConfiguration
{
    public class EditConfigurableItemSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // FindResource searches from this element up through its ancestors and then the
            // application resources.
            var element = container as FrameworkElement;

            if (item is CfgItemFastenerProperties)
            {
                return element.FindResource("ConfigureFastenerProperties") as DataTemplate;
            } 
            if (item is CfgItemDataTable)
            {
                return element.FindResource("ConfigureDataGrid") as DataTemplate;
            }
       
            return null;
        }
    }
}
