using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace ToolboxConfiguration
{
    /// <summary>
    /// The cell template of a DynamicGridView column: a control of the given type showing one
    /// column of the row (a DataRowView).
    /// </summary>
    public class GridCellDataTemplate : DataTemplate
    {
        /// <summary>
        /// A check box shows the column as IsChecked, a text box as Text, a label as Content. A
        /// check box or text box is enabled by the access-control permission named sPermission
        /// (such as UiAllowEditContent); a custom property typed per configuration
        /// (bIsFastenerCustomProperty) by UiAllowConfigureProperties. bForeground keeps the text
        /// in the normal text colour while the control is disabled (the configurations grid).
        /// bIsDecimal reads and writes the number with a decimal point whatever the culture.
        /// </summary>
        public GridCellDataTemplate(string sColumnName, Type controlType, bool bForeground, string sPermission, bool bIsFastenerCustomProperty = false, bool bIsDecimal = false)
        {
            FrameworkElementFactory factory = new FrameworkElementFactory(controlType);
            Binding binding = new Binding("[" + sColumnName + "]");
            if (bIsDecimal)
            {
                binding.ConverterCulture = CultureInfo.InvariantCulture;
            }

            if (typeof(Label).IsAssignableFrom(controlType))
            {
                factory.SetBinding(ContentControl.ContentProperty, binding);
            }
            else
            {
                if (typeof(ToggleButton).IsAssignableFrom(controlType))
                {
                    factory.SetBinding(ToggleButton.IsCheckedProperty, binding);
                }
                else
                {
                    factory.SetBinding(TextBox.TextProperty, binding);
                }
                Binding allowed = new Binding(bIsFastenerCustomProperty ? "UiAllowConfigureProperties" : sPermission);
                allowed.Source = App.ToolboxAccessControl;
                factory.SetBinding(UIElement.IsEnabledProperty, allowed);
            }

            if (bForeground)
            {
                factory.SetValue(Control.ForegroundProperty, SystemColors.ControlTextBrush);
            }
            VisualTree = factory;
        }

        private tbConfigureApp App
        {
            get { return Application.Current as tbConfigureApp; }
        }
    }
}
