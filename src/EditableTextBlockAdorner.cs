using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace ToolboxConfiguration
{
    /// <summary>
    /// The editing part of an EditableTextBlock: a text box laid over the text block while it is
    /// in edit mode. The text box is bound two-way to the block's Text, and the typed text is
    /// written back on Return or when the box loses focus.
    /// </summary>
    public class EditableTextBlockAdorner : Adorner
    {
        private VisualCollection _visuals;
        private TextBox _text_box;
        private EditableTextBlock _text_block;

        public EditableTextBlockAdorner(EditableTextBlock adornedElement) : base(adornedElement)
        {
            _text_block = adornedElement;
            _visuals = new VisualCollection(this);

            _text_box = new TextBox();
            Binding textBinding = new Binding("Text");
            textBinding.Source = adornedElement;
            textBinding.Mode = BindingMode.TwoWay;
            _text_box.SetBinding(TextBox.TextProperty, textBinding);
            Binding lengthBinding = new Binding("MaxLength");
            lengthBinding.Source = adornedElement;
            _text_box.SetBinding(TextBox.MaxLengthProperty, lengthBinding);

            // This handler is attached first, so the text is in the block before the block's own
            // KeyUp handler leaves edit mode.
            _text_box.KeyUp += OnTextBoxKeyUp;
            _text_box.Loaded += OnTextBoxLoaded;
            _visuals.Add(_text_box);
        }

        /// <summary>
        /// Raised by the text box; the EditableTextBlock ends editing on Return and Escape.
        /// </summary>
        public event KeyEventHandler TextBoxKeyUp
        {
            add { _text_box.KeyUp += value; }
            remove { _text_box.KeyUp -= value; }
        }

        /// <summary>
        /// Raised by the text box; the EditableTextBlock ends editing when it fires.
        /// </summary>
        public event RoutedEventHandler TextBoxLostFocus
        {
            add { _text_box.LostFocus += value; }
            remove { _text_box.LostFocus -= value; }
        }

        private void OnTextBoxKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                BindingExpression expr = _text_box.GetBindingExpression(TextBox.TextProperty);
                if (expr != null)
                {
                    expr.UpdateSource();
                }
            }
        }

        /// <summary>
        /// The adorner is added again for each edit, so the box takes focus each time it loads.
        /// </summary>
        private void OnTextBoxLoaded(object sender, RoutedEventArgs e)
        {
            _text_box.Focus();
            _text_box.SelectAll();
        }

        protected override int VisualChildrenCount
        {
            get { return _visuals.Count; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return _visuals[index];
        }

        protected override Size MeasureOverride(Size constraint)
        {
            _text_box.Measure(constraint);
            return _text_block.RenderSize;
        }

        /// <summary>
        /// The box covers the block and is at least as wide as its text needs.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            double width = Math.Max(_text_block.RenderSize.Width + 20, _text_box.DesiredSize.Width);
            double height = Math.Max(_text_block.RenderSize.Height, _text_box.DesiredSize.Height);
            _text_box.Arrange(new Rect(0, 0, width, height));
            return finalSize;
        }
    }
}
