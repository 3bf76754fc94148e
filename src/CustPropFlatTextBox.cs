using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using ConstStrings = sw_toolbox_base.Util.GlobalStrings;

namespace ToolboxConfiguration
{
	public class CustPropFlatTextBox : TextBox
	{       
		public CustPropFlatTextBox()
		{}

		protected override void OnKeyUp(KeyEventArgs e)
		{
 
			base.OnKeyUp(e);
		}

        /// <summary>
        /// Walks up the visual tree until it reaches a DynamicGridView ancestor or the root. It
        /// returns that ancestor cast to CustPropFlatTextBox, or null.
        /// </summary>
        private CustPropFlatTextBox getGridView(DependencyObject obj)
        {
            DependencyObject parent = VisualTreeHelper.GetParent(obj);

            while (parent != null)
            {
                if (parent is DynamicGridView)
                    break;
                parent = VisualTreeHelper.GetParent(parent);
            }

            return parent as CustPropFlatTextBox;
        }
    }
}
