/*
 * TextBox that selects its whole text when it gains focus and ties key presses to its Text
 * binding: Enter pushes the text to the source, and Escape reloads it from the source.
 * IsTextChanged turns true on each edit and false on losing focus, while IsActivated follows focus
 * and selects all text when it becomes true.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MibeRio.Revit.Plugin.UI.Controls
{
    public class LDBIMTextBox : TextBox
    {
        public static DependencyProperty IsTextChangedProperty =
               DependencyProperty.RegisterAttached(
                   "IsTextChanged",
                   typeof(bool),
                   typeof(LDBIMTextBox),
                   new FrameworkPropertyMetadata(
                       new PropertyChangedCallback(IsTextChangedChanged)));

        /// <summary>
        /// Registered under the name IsActivated; its callback selects all text when the value
        /// turns true on an LDBIMTextBox.
        /// </summary>
        public static DependencyProperty IsActiveProperty =
             DependencyProperty.RegisterAttached(
                 "IsActivated",
                 typeof(bool),
                 typeof(LDBIMTextBox),
                 new FrameworkPropertyMetadata(
                     new PropertyChangedCallback(IsActivatedChanged)));

        /// <summary>
        /// Set by whichever focus event comes first, so that later keyboard focus or mouse capture
        /// events do not select all again; cleared on LostFocus.
        /// </summary>
        private bool m_HasFocus;

        public LDBIMTextBox()
        {
            IsActivated = false;
            m_HasFocus = false;
        }

        #region IsTextChnaged

        public bool IsTextChanged
        {
            get => (bool)GetValue(IsTextChangedProperty);
            set => SetValue(IsTextChangedProperty, value);
        }

        public static void IsTextChangedChanged(
            DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var feSender = (FrameworkElement)sender;

            if (feSender == null) return;
        }

        #endregion IsTextChnaged

        #region IsActivated

        public bool IsActivated
        {
            get => (bool)GetValue(IsActiveProperty);
            set => SetValue(IsActiveProperty, value);
        }

        public static void IsActivatedChanged(
            DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var feSender = (FrameworkElement)sender;

            if (feSender == null) return;

            LDBIMTextBox? ldbimTextBox = feSender as LDBIMTextBox;

            if ((bool)e.NewValue)
            {
                ldbimTextBox?.SelectAll();
            }
        }

        #endregion IsActivated

        #region Overrides

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            IsTextChanged = true;
        }

        /// <summary>
        /// Setting IsActivated also selects all through its callback; the SelectAll here covers the
        /// case where IsActivated was already true and the setter is skipped.
        /// </summary>
        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);
            if (IsActivated != true)
                IsActivated = true;

            m_HasFocus = true;
            SelectAll();
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);
            if (IsActivated == true)
                IsActivated = false;
            IsTextChanged = false;
            m_HasFocus = false;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // Enter writes the current Text to the bound source at once, without waiting for the
            // binding's own update trigger.
            if (e.IsDown && e.Key == Key.Enter)
            {
                var expression = GetBindingExpression(TextProperty);
                if (expression is not null)
                    expression.UpdateSource();
            }
            // Runs after the base handler and collapses any selection to an empty one at the start
            // of the text.
            if (e.IsDown && (e.Key == Key.Left || e.Key == Key.Right))
            {
                Select(0, 0);
            }

            // Escape overwrites Text with the source value, dropping unsaved edits.
            if (e.IsDown && e.Key == Key.Escape)
            {
                var expression = GetBindingExpression(TextProperty);
                if (expression is not null)
                    expression.UpdateTarget();
            }
        }

        /// <summary>
        /// Selects all only if OnGotFocus has not already done so for this focus.
        /// </summary>
        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            if (m_HasFocus == false)
            {
                m_HasFocus = true;
                SelectAll();
            }
        }

        protected override void OnGotMouseCapture(MouseEventArgs e)
        {
            base.OnGotMouseCapture(e);
            if (m_HasFocus == false)
            {
                m_HasFocus = true;
                SelectAll();
            }
        }

        #endregion Overrides
    }
}
