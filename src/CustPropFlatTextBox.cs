using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using ConstStrings = sw_toolbox_base.Util.GlobalStrings;

namespace ToolboxConfiguration
{
	/// <summary>
	/// The text box of an editable grid cell; each key typed in it tells the grid that a field was
	/// edited.
	/// </summary>
	public class FlatTextBox : TextBox
	{       
		public FlatTextBox()
		{}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			DynamicGridView grid = getGridView(this);
			if (grid != null)
			{
				grid.OnFieldEdit();
			}
			base.OnKeyUp(e);
		}

        /// <summary>
        /// Walks up the visual tree until it reaches a DynamicGridView ancestor or the root. It
        /// returns that ancestor, or null.
        /// </summary>
        private DynamicGridView getGridView(DependencyObject obj)
        {
            DependencyObject parent = VisualTreeHelper.GetParent(obj);

            while (parent != null)
            {
                if (parent is DynamicGridView)
                    break;
                parent = VisualTreeHelper.GetParent(parent);
            }

            return parent as DynamicGridView;
        }
    }
}
