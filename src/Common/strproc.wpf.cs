using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace naplodotnet
{
    /// <summary>
    /// The control helpers of strproc: kept apart because they name WPF types.
    /// </summary>
    public static partial class strproc
    {
        /// <summary>
        /// Makes the input fields under szulo read-only (or writable again). Text boxes and the
        /// program's own input controls get IsReadOnly; buttons, lists, grids, check boxes and
        /// date pickers, which have no working read-only state, are disabled instead.
        /// </summary>
        public static void ControlsReadOnly(bool csakolvas, DependencyObject szulo)
        {
            foreach (object o in LogicalTreeHelper.GetChildren(szulo))
            {
                if (o is TextBoxBase) { ((TextBoxBase)o).IsReadOnly = csakolvas; continue; }
                if (o is UserControl)
                {
                    PropertyInfo p = o.GetType().GetProperty("IsReadOnly", typeof(bool));
                    if (p != null && p.CanWrite) { p.SetValue(o, csakolvas); continue; }
                }
                if (o is ButtonBase || o is Selector || o is DatePicker) { ((Control)o).IsEnabled = !csakolvas; continue; }
                if (o is DependencyObject) ControlsReadOnly(csakolvas, (DependencyObject)o);
            }
        }

        /// <summary>
        /// Enables or disables every element directly under szulo.
        /// </summary>
        public static void Controlsenable(bool enged, DependencyObject szulo)
        {
            foreach (object o in LogicalTreeHelper.GetChildren(szulo))
                if (o is UIElement) ((UIElement)o).IsEnabled = enged;
        }

        /// <summary>
        /// Puts the focus on the first visible, enabled, writable input field under szulo (not a
        /// label or button); false when there is none.
        /// </summary>
        public static bool FocusKeres(DependencyObject szulo)
        {
            foreach (object o in LogicalTreeHelper.GetChildren(szulo))
            {
                UIElement u = o as UIElement;
                if (u == null || !u.IsEnabled || u.Visibility != Visibility.Visible) continue;
                if (u is Control && u.Focusable && !(u is Label) && !(u is ButtonBase) && !(u is TextBoxBase && ((TextBoxBase)u).IsReadOnly))
                    return u.Focus();
                if (FocusKeres(u)) return true;
            }
            return false;
        }
    }
}
