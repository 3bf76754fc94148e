/*
 * A toggle button that opens a context menu below itself. Its checked state is bound to the menu's
 * IsOpen, so it looks pressed while the menu is open. DropDownMenu reports opening and closing
 * back through IsOpened, and OnClick uses that flag to choose between opening and closing.
 * DropDownMenuItem copies its header onto the button and closes the menu.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace ToolboxConfiguration
{
    public class DropDownButton : ToggleButton
    {
        public DropDownButton()
        {
            // The path runs through the DropDown property with the button as source, so the
            // binding follows whichever menu is assigned later.
            Binding binding = new Binding("DropDown.IsOpen");
            binding.Source = this;
            this.SetBinding(ToggleButton.IsCheckedProperty, binding);
        }

        public ContextMenu DropDown
        {
            get { return (ContextMenu)GetValue(DropDownProperty); }
            set { SetValue(DropDownProperty, value); }
        }

        public static readonly DependencyProperty DropDownProperty =
            DependencyProperty.Register("DropDown", typeof(ContextMenu),
            typeof(DropDownButton), new UIPropertyMetadata(null));

        /// <summary>
        /// Set only from outside through IsOpened. With a plain ContextMenu in place of
        /// DropDownMenu it stays false, and every click tries to open.
        /// </summary>
        private bool bIsOpen;
        /// <summary>
        /// The base method is not called, so the Click event is not raised and the toggle is
        /// skipped. The checked look comes only from the binding.
        /// </summary>
        protected override void OnClick()
        {
            if (DropDown != null)
            {
                if (!bIsOpen)
                {
                    DropDown.PlacementTarget = this;
                    DropDown.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
                    DropDown.IsOpen = true;
                }
                else
                    DropDown.IsOpen = false;
            }
        }

        public bool IsOpened
        {
            get { return bIsOpen; }
            set { bIsOpen = value; }
        }
    }

    public class DropDownMenu : ContextMenu
    {
        /// <summary>
        /// The button is updated only when the menu was placed on a DropDownButton.
        /// </summary>
        protected override void OnOpened(RoutedEventArgs e)
        {
            DropDownButton parent = PlacementTarget as DropDownButton;
            if (parent != null)
            {
                parent.IsOpened = true;
            }
        }

        protected override void OnClosed(RoutedEventArgs e)
        {
            DropDownButton parent = PlacementTarget as DropDownButton;
            if (parent != null)
            {
                parent.IsOpened = false;
            }
        }
    }

    public class DropDownMenuItem : MenuItem
    {
        /// <summary>
        /// The base runs first, so Click and command handlers see the item before the menu closes.
        /// The header becomes the button's content only when the placement target is a
        /// ToggleButton.
        /// </summary>
        protected override void OnClick()
        {
            base.OnClick();
            ContextMenu ctm = this.Parent as ContextMenu;
            if (ctm != null)
            {
                ToggleButton parent = ctm.PlacementTarget as ToggleButton;
                if (parent != null)
                {
                    parent.Content = this.Header;
                }
                ctm.IsOpen = false;
            }
        }
    }
}
