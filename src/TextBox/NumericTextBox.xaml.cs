/*
 * A number entry box whose shown text is rebuilt from the parsed value. Value parses the text,
 * Formaz writes a value back with group separators, and losing focus runs both, so typed text is
 * normalised on leaving. Typed and pasted input is filtered by IsTextAllowed. Mask "D" allows
 * whole numbers only; otherwise one decimal separator of the current culture is allowed, and "."
 * or "," typed in its place is replaced with it.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TextBox
{
    /// <summary>
    /// Számbeviteli mező. Mask "D": egész szám (tizedes nélkül), egyébként tizedes tört is.
    /// Value a beírt szám; üres vagy nem szám szöveg 0.
    /// </summary>
    public partial class NumericTextBox : UserControl
    {
        public static readonly DependencyProperty MaskProperty = DependencyProperty.Register(nameof(Mask), typeof(string), typeof(NumericTextBox), new PropertyMetadata(""));
        public string Mask
        {
            get { return (string)GetValue(MaskProperty); }
            // Changing the mask reformats the current value, so switching to "D" rounds the shown
            // number.
            set { SetValue(MaskProperty, value ?? ""); Formaz(Value); }
        }

        private bool Egesz { get { return Mask == "D"; } }

        public double Value
        {
            get
            {
                double d;
                // Spaces and non-breaking spaces are stripped first, because some cultures use
                // such spaces as group separators and Formaz writes them back.
                string s = (_textbox.Text ?? "").Replace(" ", "").Replace("\u00A0", "");
                // NumberStyles.Any accepts the culture's group separators, signs and currency
                // symbol. Empty or unparsable text gives 0.
                return double.TryParse(s, NumberStyles.Any, CultureInfo.CurrentCulture, out d) ? d : 0;
            }
            set { Formaz(value); }
        }

        public static readonly DependencyProperty ReadOnlyProperty = DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(NumericTextBox), new PropertyMetadata(false));
        public bool IsReadOnly
        {
            get { return _textbox.IsReadOnly; }
            set { _textbox.IsReadOnly = value; SetValue(ReadOnlyProperty, value); }
        }

        public NumericTextBox()
        {
            InitializeComponent();
            _textbox.PreviewTextInput += _textbox_PreviewTextInput;
            _textbox.LostFocus += (s, e) => Formaz(Value);
            _textbox.GotFocus += (s, e) => _textbox.SelectAll();
            Formaz(0);
        }

        private void Formaz(double v)
        {
            // In whole-number mode the value is rounded half away from zero, so 2.5 shows as 3 and
            // -2.5 as -3. Otherwise up to ten decimals are kept and trailing zeros dropped, so
            // 1234.5 shows as 1,234.5 under an English culture.
            _textbox.Text = Egesz ? Math.Round(v, 0, MidpointRounding.AwayFromZero).ToString("#,##0", CultureInfo.CurrentCulture)
                                  : v.ToString("#,##0.##########", CultureInfo.CurrentCulture);
        }

        private bool IsTextAllowed(string text)
        {
            NumberFormatInfo nf = CultureInfo.CurrentCulture.NumberFormat;
            foreach (char c in text)
            {
                // The minus sign's position is not checked here; text such as "1-2" parses to 0
                // when Value reads it.
                if (char.IsDigit(c) || c == '-' || c == ' ') continue;
                // In decimal mode both "." and "," pass whatever the culture's separator is; typed
                // ones are swapped for it in PreviewTextInput.
                if (!Egesz && (c.ToString() == nf.NumberDecimalSeparator || c == '.' || c == ',')) continue;
                return false;
            }
            return true;
        }

        private void _textbox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            string dec = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            // tizedespont helyett a kultúra tizedesjele kerül be, egyszer
            if (!Egesz && (e.Text == "." || e.Text == ",") && e.Text != dec)
            {
                e.Handled = true;
                // When a separator is already present the key is only swallowed, so the text keeps
                // a single separator.
                if (!_textbox.Text.Contains(dec))
                {
                    int ci = _textbox.CaretIndex;
                    // The selection is replaced by the culture's separator, as typing would
                    // replace it. The caret moves forward by the separator's length and is capped
                    // at the new text length.
                    _textbox.Text = _textbox.Text.Remove(_textbox.SelectionStart, _textbox.SelectionLength).Insert(_textbox.SelectionStart, dec);
                    _textbox.CaretIndex = Math.Min(ci + dec.Length, _textbox.Text.Length);
                }
                return;
            }
            // A typed culture separator is refused when one is already present; all other input
            // goes through IsTextAllowed.
            e.Handled = !IsTextAllowed(e.Text) || (e.Text == dec && _textbox.Text.Contains(dec));
        }

        private void _textbox_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            // Paste data that is not text is refused outright; text is checked with the same
            // character rule used for typing.
            if (e.DataObject.GetDataPresent(typeof(String)))
            {
                if (!IsTextAllowed((String)e.DataObject.GetData(typeof(String)))) e.CancelCommand();
            }
            else e.CancelCommand();
        }
    }
}
