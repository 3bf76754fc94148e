/*
 * Supplies two WPF controls. CustomPropertyPopup is a popup placed in a MenuItem's template. When
 * Return is pressed or a mouse button is released over it, it finds the focused child menu item
 * and writes that item's header plus a fixed suffix into the toggle button the context menu was
 * placed on. It then closes the menu. EditableTextBlock is a text block that shows an editor
 * adorner on a middle click, or on a click that comes more than 1000 and less than 4000 ms after
 * the previous one. It leaves edit mode on Return, Escape or loss of editor focus.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;


namespace ToolboxConfiguration
{
    public class CustomPropertyPopup : System.Windows.Controls.Primitives.Popup
    {
        /// <summary>
        /// Fixed suffix added to every header before it is written into the toggle button.
        /// </summary>
        string _toolbox_custom_prop_suffix = "_TBX_Cust_Prop";
        /// <summary>
        /// Acts only on Return, and other keys pass through untouched. The event args are never
        /// marked handled.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // The templated parent is the menu item whose child items are scanned. Without a
                // MenuItem parent the key does nothing.
                System.Windows.Controls.MenuItem mi = this.TemplatedParent as MenuItem;
                if (mi != null)
                {
                    for (int i = 0; i < mi.Items.Count; i++)
                    {
                        MenuItem menuItem1 = mi.Items.GetItemAt(i) as MenuItem;
                        if (menuItem1 != null)
                        {
                            // Keyboard focus decides which child is chosen. If no child has focus,
                            // the loop ends and nothing changes.
                            if (menuItem1.IsFocused == true)
                            {
                                // The parent item must sit directly in a ContextMenu. Otherwise
                                // the scan moves on to later items without acting.
                                System.Windows.Controls.ContextMenu cm = mi.Parent as System.Windows.Controls.ContextMenu;
                                if (cm != null)
                                {
                                    // PlacementTarget is the element the context menu was opened
                                    // for. If it is not a ToggleButton, no content is written, but
                                    // the menu is still closed below.
                                    System.Windows.Controls.Primitives.ToggleButton sourceDropDown = cm.PlacementTarget as System.Windows.Controls.Primitives.ToggleButton;
                                    if (sourceDropDown != null)
                                    {
                                        string tag_or_title = (string)menuItem1.Header;

                                        // Example: a header "Width" becomes the content
                                        // "Width_TBX_Cust_Prop".
                                        tag_or_title = tag_or_title + _toolbox_custom_prop_suffix;

                                        sourceDropDown.Content = tag_or_title;
                                    }

                                    // Closing and returning ends the scan at the first focused
                                    // item, so at most one header is written per keypress.
                                    cm.IsOpen = false;
                                    return;
                                }
                            }
                        }
                    }
                }
            }
        } 
        
        /// <summary>
        /// A right-button release is handled exactly like a left-button release, so either button
        /// commits the focused item.
        /// </summary>
        protected override void OnPreviewMouseRightButtonUp(MouseButtonEventArgs e)
        {
            OnPreviewMouseLeftButtonUp(e);
        }
        /// <summary>
        /// Follows the same selection path as the Return handler. The child chosen is the one
        /// holding focus at release, not necessarily the one under the pointer. With no focused
        /// child, nothing happens.
        /// </summary>
        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            System.Windows.Controls.MenuItem mi = this.TemplatedParent as MenuItem;
            if (mi != null)
            {
                for (int i = 0; i < mi.Items.Count; i++)
                {
                    MenuItem menuItem1 = mi.Items.GetItemAt(i) as MenuItem;
                    if (menuItem1 != null)
                    {
                        if (menuItem1.IsFocused == true)
                        {
                            System.Windows.Controls.ContextMenu cm = mi.Parent as System.Windows.Controls.ContextMenu;
                            if (cm != null)
                            {
                                System.Windows.Controls.Primitives.ToggleButton sourceDropDown = cm.PlacementTarget as System.Windows.Controls.Primitives.ToggleButton;
                                if (sourceDropDown != null)
                                {
                                    string tag_or_title = (string)menuItem1.Header;

                                    tag_or_title = tag_or_title + _toolbox_custom_prop_suffix;

                                    sourceDropDown.Content = tag_or_title;
                                }

                                cm.IsOpen = false;
                                return;
                            }
                        }
                    }
                }
            }
        }


    }





    /// <summary>
    /// Provides a text block that allows on the fly editing through streamlined interaction on the TextBlock.
    /// </summary>
    public class EditableTextBlock : TextBlock
    {
        /// <summary>
        /// A reference to the editing component
        /// </summary>
        private EditableTextBlockAdorner _adorner;

        /// <summary>
        /// Timestamp in milliseconds of the last non-middle mouse press. It is 0 initially and
        /// again after the mouse leaves.
        /// </summary>
        private Int32 iClickTimeStamp = new Int32();

        /// <summary>
        /// The text to edit
        /// </summary>
        private string iOrigText;

        /// <summary>
        /// Initializes the instance.
        /// </summary>
        public EditableTextBlock()
        {
            this.Name = "EditableTextBlock";
        }
        protected override void OnMouseLeave(MouseEventArgs e)
        {
            // Resetting the stamp means a press after re-entering is not measured against a press
            // made before the mouse left.
            iClickTimeStamp = 0;
            base.OnMouseLeave(e);
        }

        #region "IsInEditMode"
        /// <summary>
        /// Defines the IsInEditMode dependency property.
        /// </summary>
        public static readonly DependencyProperty IsInEditModeProperty = DependencyProperty.Register(
            "IsInEditMode",
            typeof(bool),
            typeof(EditableTextBlock),
            new UIPropertyMetadata(false, IsInEditModeUpdate));

        /// <summary>
        /// Gets or Sets the current value of IsInEditMode
        /// </summary>
        public bool IsInEditMode
        {
            set
            {
                // Takes a snapshot of the text on every set made through this wrapper, whether
                // entering or leaving edit mode, so that Escape can restore it. Values applied via
                // SetValue or a binding bypass the wrapper and take no snapshot.
                iOrigText = this.Text;
                this.SetValue(EditableTextBlock.IsInEditModeProperty, value);
            }
            get
            {
                return (bool)this.GetValue(IsInEditModeProperty);
            }
        }


        //-----------------------------------------------------------------------
        /// <summary>
        /// Callback used to update the IsInEditMode property.
        /// </summary>
        /// <param name="obj">Reference to the container object</param>
        /// <param name="e">Event arguments</param>
        private static void IsInEditModeUpdate(
            DependencyObject obj,
            DependencyPropertyChangedEventArgs e)
        {
            // Runs on every change of the property. Entering edit mode adds the editor adorner to
            // the block's adorner layer. Leaving removes it and refreshes Text from its binding.
            EditableTextBlock etb = obj as EditableTextBlock;
            if (etb != null)
            {
                AdornerLayer layer = System.Windows.Documents.AdornerLayer.GetAdornerLayer(etb);

                if (etb.IsInEditMode)
                {
                    // The adorner is created and its events wired only once per block and then
                    // reused. This keeps the handlers from being subscribed twice on later
                    // entries.
                    if (etb._adorner == null)
                    {
                        etb._adorner = new EditableTextBlockAdorner(etb);
                        etb._adorner.TextBoxKeyUp += etb.TextBoxKeyUp;
                        etb._adorner.TextBoxLostFocus += etb.TextBoxLostFocus;
                    }

                    // Added on each entry to edit mode and removed by the false branch, so it sits
                    // in the layer only while editing.
                    layer.Add(etb._adorner);
                }
                else
                {
                    // GetAdorners returns null when the block has no adorners, hence the check.
                    // Only editor adorners are removed, and any others stay.
                    Adorner[] toRemoveArray = layer.GetAdorners(etb);

                    if (toRemoveArray != null)
                    {
                        foreach (Adorner item in toRemoveArray)
                        {
                            if (item is EditableTextBlockAdorner)
                            {
                                layer.Remove(item);
                            }
                        }
                    }

                    // Re-reads Text from its binding source so the block shows the source's value
                    // after editing. With no binding on Text, this step is skipped.
                    BindingExpression expr =
                        etb.GetBindingExpression(EditableTextBlock.TextProperty);
                    if (expr != null)
                    {
                        expr.UpdateTarget();
                    }
                }
            }
        }
        #endregion

        #region "MaxLength"

        /// <summary>
        /// Defines the MaxLength dependency property
        /// </summary>
        public static readonly DependencyProperty MaxLengthProperty = DependencyProperty.Register(
            "MaxLength",
            typeof(int),
            typeof(EditableTextBlock),
            new UIPropertyMetadata(0));

        /// <summary>
        /// Gets or Sets the current value of MaxLength
        /// </summary>
        public int MaxLength
        {
            get
            {
                return (int)(GetValue(MaxLengthProperty));
            }

            set
            {
                this.SetValue(EditableTextBlock.MaxLengthProperty, value);
            }
        }
        #endregion

        #region "EventHandlers"
        /// <summary>
        /// Losing focus in the editor leaves edit mode without restoring the snapshot.
        /// </summary>
        private void TextBoxLostFocus(object sender, RoutedEventArgs e)
        {
            this.IsInEditMode = false;
        }

        private void TextBoxKeyUp(object sender, KeyEventArgs e)
        {
            // Return leaves edit mode keeping the current Text. Escape first puts back the text
            // captured by the wrapper setter.
            if (e.Key == Key.Return)
            {
                this.IsInEditMode = false;
            }
            else if (e.Key == Key.Escape)
            {
                this.Text = this.iOrigText;
                this.IsInEditMode = false;

            }
        }

        /// <summary>
        /// A middle press enters edit mode at once and returns without updating the click stamp.
        /// Any other press is timed against the previous press and then becomes the new stamp.
        /// </summary>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            if (e.MiddleButton == MouseButtonState.Pressed)
            {
                this.IsInEditMode = true;
                return;
            }
            else
            {
                // Example: presses at 10000 and 12500 give 2500, which enters edit mode. Presses
                // at 10000 and 10300 give 300, so a quick double click does not. After a mouse
                // leave the stamp is 0, so the difference is the raw timestamp.
                var timeSinceLastTimeStamp = e.Timestamp - iClickTimeStamp;
                if ((timeSinceLastTimeStamp > 1000) && (timeSinceLastTimeStamp < 4000)) this.IsInEditMode = true;

            }

            iClickTimeStamp = e.Timestamp;
        }

        #endregion

    }




}
