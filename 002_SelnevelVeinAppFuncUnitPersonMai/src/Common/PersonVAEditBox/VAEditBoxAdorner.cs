/*
 * A WPF adorner that lays a TextBox over the adorned TextBlock so its text can be edited in place.
 * The constructor caps the box's length from settings, makes it the adorner's only visual child
 * and binds its Text two-way to the TextBlock's Text. UpdateVisibilty sets a flag that measure,
 * arrange and the layout handler all read: when it is off the adorner sizes to zero, and when it
 * is on the box is centred across the parent element. ResetBinding changes the link to one-way,
 * and UnInitialize drops the binding, handlers and children before the adorner is discarded.
 */
using System;

using System.Windows.Documents;
using PersonVAEditBox = Selnevel.VeinApp.FuncUnit.Person.Main.Common.PersonVAEditBox;
using PersonCommon = Selnevel.VeinApp.FuncUnit.Person.Main.Common;

using Selnevel.VeinApp.FuncUnit.Person.Main.Common.PersonVAEditBox;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Data;

using System.Windows;
using Selnevel.VeinApp.Common;
using Selnevel.VeinApp.Common.Exceptions;

namespace Selnevel.VeinApp.FuncUnit.Person.Main.Common.PersonVAEditBox
{
    /// <summary>
    /// Class VAEditBoxAdorner
    /// </summary>
    internal sealed class VAEditBoxAdorner : Adorner
    {
        private VisualCollection _VisualChildren;
        private TextBox editBox;
        private TextBlock textBlock;
        private bool isVisible;
        private FrameworkElement parent;
        /// <summary>
        /// Initializes a new instance of the <see cref="VAEditBoxAdorner"/> class.
        /// </summary>
        /// <param name="adornedElement">The adorned element.</param>
        /// <param name="adorningElement">The adorning element.</param>
        public VAEditBoxAdorner(UIElement adornedElement, UIElement adorningElement)
            : base(adornedElement)
        {
            this.textBlock = adornedElement as TextBlock;
            this._VisualChildren = new VisualCollection(this);
            this.editBox = adorningElement as TextBox;

            // When the adorning element is not a TextBox, the adorner is left empty, with no
            // child, no length cap and no binding.
            if (this.editBox == null) { return; }
            this.editBox.MaxLength = 
                                     PersonAddOnMain.Settings.PersonSetting.MaxPersonNumberOfCharacters;
            // This must run after _VisualChildren is created, because CreateEditBox adds the box
            // to that collection.
            CreateEditBox();
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="VAEditBoxAdorner"/> class.
        /// </summary>
        /// <param name="adornedParent">The adorned parent.</param>
        /// <param name="adornedElement">The adorned element.</param>
        /// <param name="adorningElement">The adorning element.</param>
        public VAEditBoxAdorner(FrameworkElement adornedParent, UIElement adornedElement, UIElement adorningElement)
            : this(adornedElement, adorningElement)
        {
            // This runs after the chained constructor has finished. ArrangeOverride reads parent
            // to centre the box.
            this.parent = adornedParent;
        }

        /// <summary>
        /// Uns the initialize.
        /// </summary>
        public void UnInitialize()
        {
            // Any failure other than a VAException is rewrapped as a VA exception type, with
            // OutOfMemoryException kept distinct.
            try
            {
                if (editBox != null)
                {
                    DependencyProperty prop = TextBox.TextProperty;
                    if (BindingOperations.IsDataBound(editBox, prop))
                    {
                        // The binding is cleared first, so the box can no longer write back into
                        // the TextBlock's Text.
                        BindingOperations.ClearBinding(editBox, prop);
                    }

                    // This detaches the handlers that CreateEditBox attached, so the box holds no
                    // more references to this adorner. After this, editBox is null.
                    editBox.LayoutUpdated -= OnTextBoxLayoutUpdated;
                    editBox.ContextMenuOpening -= OnTextBoxContextMenuOpening;
                    editBox.DataContext = null;
                    editBox = null;
                }
                _VisualChildren.Clear();
                this.DataContext = null;
            }
            catch (VAException) { throw; }
            catch (OutOfMemoryException memory) { throw new VAOutOfMemoryException(memory.Message, memory); }
            catch (Exception ex) { throw new VAUnknownException(ex.Message, ex); }
        }
        /// <summary>
        /// Updates the visibilty.
        /// </summary>
        /// <param name="isVisibleFlag">if set to <c>true</c> [is visible flag].</param>
        public void UpdateVisibilty(bool isVisibleFlag)
        {
            // isVisible is read by MeasureOverride, ArrangeOverride and OnTextBoxLayoutUpdated,
            // and the box is enabled or disabled along with it.
            this.isVisible = isVisibleFlag;
            this.IsEnabled = isVisibleFlag;
            this.editBox.IsEnabled = isVisibleFlag;
            // Invalidating measure starts a new layout pass, so the zero or full size takes
            // effect.
            InvalidateMeasure();
        }
        /// <summary>
        /// Updates the width.
        /// </summary>
        /// <param name="width">The width.</param>
        public void UpdateWidth(double width)
        {
            this.Width = width;
            // The box width is set as well because ArrangeOverride centres the box using
            // editBox.Width.
            editBox.Width = width;
        }

        /// <summary>
        /// Resets the binding.
        /// </summary>
        public void ResetBinding()
        {
            if (editBox != null)
            {
                DependencyProperty prop = TextBox.TextProperty;
                if (BindingOperations.IsDataBound(editBox, prop))
                {
                    BindingOperations.ClearBinding(editBox, prop);
                }
            }

            // This replaces the two-way binding from CreateEditBox with a one-way one. The box
            // still shows the TextBlock's text, but edits no longer flow back to it.
            var bindingExpression = new Binding("Text");
            bindingExpression.Mode = BindingMode.OneWay;
            bindingExpression.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            bindingExpression.Source = this.AdornedElement;
            this.editBox.SetBinding(TextBox.TextProperty, bindingExpression);
        }

        /// <summary>
        /// Gets the number of visual child elements within this element.
        /// </summary>
        protected override int VisualChildrenCount
        {
            get
            {
                return _VisualChildren.Count;
            }
        }

        /// <summary>
        /// When overridden in a derived class, returns <see cref="T:System.Windows.Media.Visual"/> child at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the requested child in the collection.</param>
        /// <returns>The requested child.</returns>
        protected override Visual GetVisualChild(int index)
        {
            // The collection holds at most the edit box, so the only valid index is 0, and only
            // when the box exists.
            return _VisualChildren[index];
        }

        /// <summary>
        /// Measure Content of Adorned element
        /// </summary>
        /// <param name="constraint"></param>
        /// <returns></returns>
        protected override Size MeasureOverride(Size constraint)
        {
            if (isVisible)
            {
                AdornedElement.Measure(constraint);
                editBox.Measure(constraint);

                Size EditBoxDesiredSize = editBox.DesiredSize;
                // The width comes from the box and the height from the TextBlock. For example, a
                // box wanting 120 wide over a TextBlock 20 high gives 120 × 20.
                return new Size(EditBoxDesiredSize.Width, this.AdornedElement.DesiredSize.Height);
            }
            else
            {
                // While hidden, the adorner asks for no space.
                return new Size(0, 0);
            }
        }

        /// <summary>
        /// Arrange the Content of Adorned Element
        /// </summary>
        /// <param name="finalSize"></param>
        /// <returns></returns>
        protected override Size ArrangeOverride(Size finalSize)
        {
            if (isVisible)
            {
                Size ParentDesiredSize = new Size(parent.DesiredSize.Width, parent.DesiredSize.Height);
                Size EditBoxDesiredSize = new Size(editBox.Width, editBox.Height);
                // This centres the box horizontally. For example, a parent 200 wide and a box 120
                // wide give (200 − 120) / 2 = 40. The box is then arranged at x = 40 with the full
                // final size.
                double HorizontalPos = (ParentDesiredSize.Width - EditBoxDesiredSize.Width);
                HorizontalPos = HorizontalPos / 2;
                Rect EditBoxRect = new Rect(HorizontalPos, 0, finalSize.Width, finalSize.Height);
                editBox.Arrange(EditBoxRect);
            }
            else
            {
                if (editBox != null)
                {
                    // A zero rectangle collapses the box while it is hidden, so it takes up no
                    // space.
                    editBox.Arrange(new Rect(0, 0, 0, 0));
                }
            }
            return finalSize;
        }


        #region Private Methods

        private void CreateEditBox()
        {
            // Adding the box to the collection makes it this adorner's visual child, so
            // VisualChildrenCount and GetVisualChild expose it for rendering.
            _VisualChildren.Add(editBox);

            var bindBinding = new Binding("Text");
            bindBinding.Mode = BindingMode.TwoWay;
            // With LostFocus, the TextBlock's text is updated when the box loses focus, not on
            // every keystroke.
            bindBinding.UpdateSourceTrigger = UpdateSourceTrigger.LostFocus;
            bindBinding.Source = this.AdornedElement;
            editBox.SetBinding(TextBox.TextProperty, bindBinding);
            editBox.LayoutUpdated += OnTextBoxLayoutUpdated;
            editBox.ContextMenuOpening += OnTextBoxContextMenuOpening;
            editBox.ContextMenu = null;
        }
        private void OnTextBoxContextMenuOpening(Object sender, ContextMenuEventArgs e)
        {
            try
            {

                if (this.editBox.IsEnabled)
                {
                    // Marking the event handled stops a context menu from opening, but only while
                    // the box is enabled.
                    e.Handled = true;
                }
            
            }
            catch (Exception)
            {

                throw;
            }
        }
        private void OnTextBoxLayoutUpdated(object sender, EventArgs e)
        {
            try
            {
                if (isVisible == false) { return; }
                // On each layout pass while visible, the adorner's height follows the box's actual
                // height and keyboard focus is put back on the box.
                Height = editBox.ActualHeight;
                editBox.Focus();
            }
            catch (VAException) { throw; }
            catch (OutOfMemoryException memory) { throw new VAOutOfMemoryException(memory.Message, memory); }
            catch (Exception ex) { throw new VAUnknownException(ex.Message, ex); }
        }


        #endregion Private Methods
    }
}
