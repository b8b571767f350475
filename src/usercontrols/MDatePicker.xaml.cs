/*
 * Wraps a DatePicker with keyboard shortcuts and a read-only text view of the chosen date. Key
 * handlers edit the template's PART_TextBox directly: typing 0 or 1 into a full entry rewrites it
 * from the sixth character, Up and Down step the leading four-digit number, and separators are
 * appended after four and seven characters. Leaving the field stores the parsed date in elozodat,
 * which F2 restores, falling back to today when none was stored. The IsReadOnly setter and its
 * dependency property callback keep the backing field, enabled state and text view together.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace naplodotnet.usercontrols
{
    /// <summary>
    /// MyDatePicker
    /// </summary>
    public partial class MDatePicker : UserControl
    {
        private DateTime d0;

        public DateTime? SelectedDate
        {
            get { return datum.SelectedDate; }
            set { datum.SelectedDate = value; }
        }

        /// <summary>
        /// Dátum megjelenítéshez
        /// </summary>
        public string DisplayDate
        {
            get { return (string)GetValue(DisplayDateProperty); }
            set { SetValue(DisplayDateProperty, value); }
        }

        public static readonly DependencyProperty DisplayDateProperty =
                DependencyProperty.Register("DisplayDate",
                typeof(string),
                typeof(MDatePicker),
                new PropertyMetadata(string.Empty, DisplayDateChanged));

        private static void DisplayDateChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
        }

        private void datum_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.D0:
                case Key.D1:
                case Key.NumPad0:
                case Key.NumPad1:
                    // With at least 11 characters only the first five are kept and the pressed
                    // digit appended, caret after it, so the rest of the entry is retyped; the key
                    // is marked handled so the digit is not inserted twice. Shorter text lets the
                    // key through unchanged.
                    string mtext = (sender as DatePicker).Text;
                    if (mtext.Length >= 11)
                    {
                        string mt = mtext.Substring(0, 5) + ((e.Key == Key.NumPad0 || e.Key == Key.D0) ? "0" : "1");
                        // PART_TextBox is the DatePicker template's text part; if the template
                        // lacks it nothing is changed.
                        DatePickerTextBox txt = datum.Template.FindName("PART_TextBox", datum) as DatePickerTextBox;
                        if (txt == null) return;
                        txt.Text = mt;
                        txt.CaretIndex = 6;
                        e.Handled = true;
                    }
                    return;
                case Key.F2:
                    // F2 leaves Handled false, so the key still reaches the picker after the date
                    // is set.
                    if (elozodat != DateTime.MinValue)
                        datum.SelectedDate = elozodat;
                    else datum.SelectedDate = DateTime.Today;
                    datum.Focus();
                    e.Handled = false;
                    return;
                default:
                    break;
            }
            e.Handled = false;
        }

        private void datum_KeyUp(object sender, KeyEventArgs e)
        {
            DatePickerTextBox txt = datum.Template.FindName("PART_TextBox", datum) as DatePickerTextBox;
            if (txt == null) return;
            // s is read once, so the separator checks below test the length from before any Up or
            // Down rewrite.
            string s = txt.Text;
            if (s.Length>= 11)
            {
                int i;
                // Leading digits 1234 become 1235 while the rest of the text is kept; int.ToString
                // drops leading zeros, so 0099 becomes 100 and shortens the entry.
                if (e.Key == Key.Up && int.TryParse(s.Substring(0, 4), out i))
                {
                    i = i + 1;
                    txt.Text = i.ToString() + s.Substring(4);
                    txt.Focus();
                }
                if (e.Key == Key.Down && int.TryParse(s.Substring(0, 4), out i))
                {
                    i = i - 1;
                    txt.Text = i.ToString() + s.Substring(4);
                    txt.Focus();
                }
            }

            // After four typed characters a separator is appended and after seven another, so
            // digits can be typed without dots.
            if (txt.CaretIndex == 4 && s.Length == 4)
            {
                txt.Text = txt.Text + ".";
                txt.CaretIndex = 6;
            }

            if (txt.CaretIndex == 7 && s.Length == 7)
            {
                txt.Text = txt.Text + ".";
                txt.CaretIndex = 9;
            }
        }

        private void datum_GotFocus(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// DateTime.MinValue means no date has been remembered yet; F2 then uses today.
        /// </summary>
        public DateTime elozodat;

        public bool Warning
        {
            set { f02.Visibility = prgvar.BooleanToVisibility(value); }
        }

        public MDatePicker()
        {
            elozodat = DateTime.MinValue;
            isReadOnly = false;
            InitializeComponent();
            // Set after InitializeComponent because it touches the f02 element; the handlers below
            // are likewise wired once datum exists.
            Warning = false;

            datum.SelectedDateChanged += new EventHandler<SelectionChangedEventArgs>(datum_SelectedDateChanged);
            datum.KeyDown += new KeyEventHandler(datum_KeyDown);
            datum.LostFocus += new RoutedEventHandler(datum_LostFocus);
            datum.KeyUp += new KeyEventHandler(datum_KeyUp);
        }

        private void datum_LostFocus(object sender, RoutedEventArgs e)
        {
            DateTime dt;
            // Only text that parses as a date replaces the remembered value, so invalid or empty
            // text keeps the earlier one.
            if (!string.IsNullOrEmpty(datum.Text))
            {
                if (DateTime.TryParse(datum.Text, out dt))
                {
                    elozodat = dt;
                }
            }
        }

        private void datum_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            // The text view shows the date as yyyy. MM. dd, or nothing when the selection is
            // cleared.
            datum_txt.Text = !datum.SelectedDate.HasValue ? "" : Convert.ToDateTime(datum.SelectedDate).ToString("yyyy. MM. dd");
            d0 = !datum.SelectedDate.HasValue ? DateTime.Today : Convert.ToDateTime(datum.SelectedDate);
        }

        public bool IsReadOnly
        {
            get
            {
                return isReadOnly;
            }
            set
            {
                isReadOnly = value;
                datum.IsEnabled = !value;
                datum_txt.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
                // The getter returns the backing field; the change callback keeps it in step
                // when the dependency property is set directly.
                SetValue(ReadOnlyProperty, value);
            }
        }

        public static readonly DependencyProperty ReadOnlyProperty =
                DependencyProperty.Register("IsReadOnly",
                typeof(bool),
                typeof(MDatePicker),
                new PropertyMetadata(false, ReadOnlyChanged)
            );
        private bool isReadOnly;

        // Runs the setter, whose SetValue with the same value changes nothing further.
        private static void ReadOnlyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ((MDatePicker)sender).IsReadOnly = (bool)e.NewValue;
        }

    }
}
