/*
 * A fixed-size toggle button, 20 units high and at least 125 wide, kept out of the tab order, that
 * loads a shared resource dictionary when built and swallows the Delete key. Two private helpers
 * climb the visual tree to the nearest enclosing list view item or list view.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ToolboxConfiguration
{
	public class CustomPropButton : System.Windows.Controls.Primitives.ToggleButton
	{
		public ResourceDictionary resourceDictionary;

		public CustomPropButton()
			:base()
		{
			this.Height = 20.0;
			this.MinWidth = 125.0;
			this.IsTabStop = false;

			// The dictionary is loaded from a relative pack URI, and the as-cast leaves the field
			// null if the XAML root is not a ResourceDictionary.
			this.resourceDictionary = Application.LoadComponent(new System.Uri("ToolBoxResourceDictionary.xaml", System.UriKind.Relative)) as ResourceDictionary;
		}

        private ListViewItem getParent(DependencyObject obj)
        {
            DependencyObject parent = VisualTreeHelper.GetParent(obj);

            while (parent != null)
            {
                if (parent is ListViewItem)
                    break;
                parent = VisualTreeHelper.GetParent(parent);
            }

            return parent as ListViewItem;
        }

        private ListView getListView(DependencyObject obj)
        {
            DependencyObject parent = VisualTreeHelper.GetParent(obj);

            while (parent != null)
            {
                if (parent is ListView)
                    break;
                parent = VisualTreeHelper.GetParent(parent);
            }

            return parent as ListView;
        }

		/// <summary>
		/// The base method is never called, so no key press reaches ToggleButton's own key
		/// handling. Delete is also marked handled, which stops it from routing on to ancestors.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e) {
			Key kKey = e.Key;
			if ((kKey == Key.Delete))
			{
				e.Handled = true;
				return;
			} else
			{
				return;
			}
		}
	}
}
