/*
 * Wraps a combo box that shows a read-only text copy when locked and, for devizatip items, enables
 * two linked input boxes only when the chosen name is not HUF. Callers assign devertek and arfoly
 * after construction; the selection handler reads them on each change, so either may stay null.
 */
using System.Windows;
using System.Windows.Controls;

namespace naplodotnet.usercontrols
{
    /// <summary>
    /// Interaction logic for MComboBox.xaml
    /// </summary>
    public partial class MComboBox : UserControl
    {
        public TextBox.NumericTextBox devertek;
        public TextBox.ArfolyamTextBox arfoly;

        public MComboBox()
        {
            isReadOnly = false;
            InitializeComponent();
            combo.SelectionChanged += new SelectionChangedEventHandler(combo_SelectionChanged);
        }

        /// <summary>
        /// Clears the text first so a selection of any other type leaves it empty; a devizatip
        /// whose devrovnev is EUR enables both linked boxes, while HUF disables them.
        /// </summary>
        private void combo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if ((sender as ComboBox).SelectedItem != null)
            {
                combo_txt.Text = string.Empty;
                // Exact type match, so instances of a derived type are not treated as devizatip.
                if ((sender as ComboBox).SelectedItem.GetType() == typeof(devizatip))
                {
                    combo_txt.Text = ((sender as ComboBox).SelectedItem as devizatip).devrovnev;
                    if (devertek != null) devertek.IsEnabled = (combo_txt.Text != "HUF");
                    if (arfoly != null) arfoly.IsEnabled = (combo_txt.Text != "HUF");
                }
            }
            else
            {
                combo_txt.Text = string.Empty;
            }
            combo_txt.UpdateLayout();
        }

        public bool IsReadOnly
        {
            get
            {
                return isReadOnly;
            }
            // Copies the combo's current text before hiding it; ReadOnlyProperty has no change
            // callback, so setting it directly leaves these visuals unchanged.
            set
            { 
                isReadOnly = value;
                combo_txt.Text = combo.Text;
                combo.IsEnabled = !value;
                combo.Visibility = prgvar.BooleanToVisibility(!value);
                combo_txt.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
                SetValue(ReadOnlyProperty, value);

            }
        }

        public static readonly DependencyProperty ReadOnlyProperty =
                DependencyProperty.Register("IsReadOnly",
                typeof(bool),
                typeof(MComboBox),
                new PropertyMetadata(false)
           );
        private bool isReadOnly;

    }
}
