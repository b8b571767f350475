/*
 * Extends TextBox with an optional digits-only filter on typed text and an F2 key that restores
 * the text held when keyboard focus was last lost. The IsDigitOnly dependency property and its
 * backing field are kept equal by both the setter and the change callback.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace naplodotnet.usercontrols
{
    /// <summary>
    /// MyTextBox
    /// </summary>
    public class MyTextBox : System.Windows.Controls.TextBox
    {
        static MyTextBox()
        {
            IsDigitOnlyProperty = DependencyProperty.Register("IsDigitOnly", typeof(bool), typeof(MyTextBox), new PropertyMetadata(false, IsDigitOnlyValueChanged));
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MyTextBox), new FrameworkPropertyMetadata(typeof(MyTextBox)));
        }

        private bool _isdigitonly;
        public static readonly DependencyProperty IsDigitOnlyProperty;

        public bool IsDigitOnly
        {
            get
            {
                return _isdigitonly;
            }
            set
            {
                _isdigitonly = value;
                SetValue(IsDigitOnlyProperty, value);
            }
        }

        private static void IsDigitOnlyValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            (sender as MyTextBox)._isdigitonly = (bool)e.NewValue;
        }

        string elozoadat;

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            // Storing on focus loss means F2 returns the text as it stood when the user last left
            // the box, starting empty.
            elozoadat = Text;
            base.OnLostKeyboardFocus(e);
        }


        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.F2) Text = elozoadat;
            base.OnPreviewKeyDown(e);
        }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            // Input is rejected if any character fails char.IsNumber, which also accepts non-ASCII
            // numeric characters; empty input passes.
            if (_isdigitonly) e.Handled = !e.Text.All(char.IsNumber);
            else e.Handled = false;

            base.OnPreviewTextInput(e);
        }

        public MyTextBox()
            : base()
        {
            _isdigitonly = false;
            elozoadat = string.Empty;
     
        }
    }
}
