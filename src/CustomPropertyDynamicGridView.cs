/*
 * A multi-select list view whose rows take their style from a shared resource dictionary and whose
 * Tab key cycles focus inside the view. Edited cells call OnFieldEdit, which raises
 * GridDataChanged for any subscriber. The key-down and key-up overrides track whether a Shift key
 * is held. The constructor reads a registry flag and writes it back.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Input;
using tbTask;
using sw_toolbox_base.Util;
using sw_toolbox_base.Reg;
using sldtoolboxdata;

namespace ToolboxConfiguration
{

	public class CustomPropertyDynamicGridView : ListView
	{
		public delegate void GridDataChangedHandler();
		/// <summary>
		/// OnFieldEdit raises this event with no arguments, so subscribers learn only that some
		/// field changed, not which one.
		/// </summary>
		public event GridDataChangedHandler GridDataChanged;

		public ResourceDictionary resourceDictionary;

        private bool m_useSQLiteDB;

		private bool _shift_is_down = false;
        
		public CustomPropertyDynamicGridView()
		{
			this.resourceDictionary = Application.LoadComponent(new System.Uri("ToolBoxResourceDictionary.xaml", System.UriKind.Relative)) as ResourceDictionary;
			this.ItemContainerStyle = (Style) resourceDictionary["RowHL_ListViewItemStyle"];

			KeyboardNavigation.SetTabNavigation(this, KeyboardNavigationMode.Cycle);

			this.SelectionMode = SelectionMode.Extended;

			TbReg reg = new TbReg("Solidworks Toolbox Browser");

			// The flag defaults to true. GetBoolValue overwrites it through the reference only
			// when it can read the value. Both branches then write the value back, so the registry
			// holds the flag after construction either way.
			m_useSQLiteDB = true;
            if (reg.GetBoolValue("UseSQLITEDB", ref m_useSQLiteDB))
            {
                reg.SetValue("UseSQLITEDB", m_useSQLiteDB);
            }
            else
            {
                reg.SetValue("UseSQLITEDB", true);
            }
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (e.Key == Key.RightShift || e.Key == Key.LeftShift)
			{
				// The flag is set on any Shift key down and cleared on every key up, so releasing
				// any key, not only Shift, clears it.
				this._shift_is_down = true;
			}
			base.OnKeyDown(e);

			if (e.Key != Key.RightShift
				&& e.Key != Key.LeftShift
				&& e.Key != Key.RightAlt
				&& e.Key != Key.LeftCtrl
				&& e.Key != Key.RightCtrl
				&& e.Key != Key.Tab
				&& e.Key != Key.Capital
				&& e.Key != Key.System
				&& e.Key != Key.F12
				&& e.Key != Key.F1
				&& e.Key != Key.F2
				&& e.Key != Key.F3
				&& e.Key != Key.F4
				&& e.Key != Key.F5
				&& e.Key != Key.F6
				&& e.Key != Key.F7
				&& e.Key != Key.F8
				&& e.Key != Key.F9
				&& e.Key != Key.F10
				&& e.Key != Key.F11)
			{
				sldtoolboxdata.CfgItemDataTable ct = this.DataContext as sldtoolboxdata.CfgItemDataTable;
				if (ct != null && ct.DataOwner != null && ct.DataOwner != null)
				{
					ToolboxFile tbf = ct.DataOwner;
				}
			}
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			this._shift_is_down = false;
			base.OnKeyUp(e);
		}

		public void OnFieldEdit()
		{
			// The null check skips the call when no handler is subscribed.
			if (GridDataChanged != null)
			{
				GridDataChanged();
			}
		}

		public bool Visible
		{
			get {return this.Visibility == System.Windows.Visibility.Visible;}
			// False maps to Hidden rather than Collapsed, so the hidden view still takes up its
			// layout space.
			set {this.Visibility = value == true ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;}
		}

		public bool ShiftIsDown
		{
			get
			{
				return this._shift_is_down;
			}
			// Any assigned value clears the flag; only a Shift key down can set it.
			set
			{
				this._shift_is_down = false;
			}
		}

        private bool _processing_multi_rows;

		private void Table_ColumnChanged(object sender, System.Data.DataColumnChangeEventArgs e)
		{
		}

		protected override void OnItemsSourceChanged(System.Collections.IEnumerable oldValue, System.Collections.IEnumerable newValue)
		{
			base.OnItemsSourceChanged(oldValue, newValue);
		}

        #region "Find controls"
		/// <summary>
		/// The search is depth-first in child order. Each child is tested before its own
		/// descendants, and the first match stops the search at every level. The method returns
		/// null when no descendant of type T has the given name.
		/// </summary>
		private T FindChildFromName<T>(DependencyObject parent, string name) where T : FrameworkElement
		{
			T foundChild = default(T);

			int children = VisualTreeHelper.GetChildrenCount(parent);

			for (int i = 0; i < children; i++)
			{
				FrameworkElement child = VisualTreeHelper.GetChild(parent, i) as FrameworkElement;
				T tchild = child as T;
				if (tchild != null && tchild.Name == name)
				{
					foundChild = tchild;
					break;
				}
				else
				{
					foundChild = FindChildFromName<T>(child, name);
					if (foundChild != null)
					{
						break;
					}
				}
			}
			return foundChild;
		}
        #endregion

        private tbConfigureApp App
        {
            get { return Application.Current as tbConfigureApp; }
        }

    }
}
