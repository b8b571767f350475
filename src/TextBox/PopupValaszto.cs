using System;
using System.Collections;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace TextBox
{
    /// <summary>
    /// A választó mezők (ÁFA, gyűjtőkód, alapadat, hivatkozás, munkaszám, eszköz) közös listakezelése:
    /// a mező (_textbox) alatti popup1 lista (cdatagrid) nyitása, zárása, billentyűs léptetése,
    /// a választás és a fókusz visszaadása a mezőnek.
    /// </summary>
    internal class PopupValaszto
    {
        private readonly UserControl mezo;
        private readonly System.Windows.Controls.TextBox textbox;
        private readonly Popup popup;
        private readonly Selector grid;
        private readonly TextChangedEventHandler textchanged;

        /// <summary>
        /// A mező keresése (textchanged) és billentyűkezelése (keydown) a mezőre kötve.
        /// </summary>
        public PopupValaszto(UserControl mezo, System.Windows.Controls.TextBox textbox, Popup popup, Selector grid, TextChangedEventHandler textchanged, KeyEventHandler keydown)
        {
            this.mezo = mezo;
            this.textbox = textbox;
            this.popup = popup;
            this.grid = grid;
            this.textchanged = textchanged;
            textbox.TextChanged += textchanged;
            textbox.PreviewKeyDown += keydown;
        }

        /// <summary>igaz, amíg a fókusz választás után a mezőbe tér vissza</summary>
        public bool visszafokusz { get; private set; }

        /// <summary>
        /// Belépéskor nyílik a lista, ha van és a mező írható (a visszatérő fókusz nem nyitja újra).
        /// </summary>
        public void Nyit(IList tukor)
        {
            if (!visszafokusz && !textbox.IsReadOnly && tukor != null) popup.IsOpen = true;
        }

        /// <summary>
        /// Kilépéskor záródik a lista, ha a fókusz a vezérlőn kívülre került.
        /// </summary>
        public void Bezar()
        {
            if (!mezo.IsKeyboardFocusWithin) popup.IsOpen = false;
        }

        /// <summary>
        /// A szöveget a keresés (TextChanged) kiváltása nélkül írja a mezőbe.
        /// </summary>
        public void Szovegir(string s)
        {
            textbox.TextChanged -= textchanged;
            textbox.Text = s ?? string.Empty;
            textbox.TextChanged += textchanged;
        }

        /// <summary>
        /// A talált sort jelöli ki és görgeti elő (null: nincs kijelölés).
        /// </summary>
        public void Mutat(object a)
        {
            grid.SelectedItem = a;
            if (a != null) Gorget(a);
        }

        private void Gorget(object a)
        {
            DataGrid d = grid as DataGrid;
            if (d != null) d.ScrollIntoView(a); else ((ListBox)grid).ScrollIntoView(a);
        }

        /// <summary>
        /// Le/Fel (lapoz esetén PageDown/PageUp ötösével): zárt listát nyit, nyitottban a kijelölést lépteti;
        /// Enter: az enter hívása.
        /// </summary>
        public void Billentyu(KeyEventArgs e, IList tukor, Action enter, bool lapoz = false)
        {
            if (tukor == null || textbox.IsReadOnly) return;
            bool lap = e.Key == Key.PageDown || e.Key == Key.PageUp;
            if (e.Key == Key.Enter) { enter(); return; }
            if (e.Key != Key.Down && e.Key != Key.Up && !(lapoz && lap)) return;
            if (!popup.IsOpen) { popup.IsOpen = true; return; }
            int lepes = lap ? 5 : 1;
            int idx = (e.Key == Key.Down || e.Key == Key.PageDown) ? Math.Min(grid.SelectedIndex + lepes, tukor.Count - 1) : Math.Max(grid.SelectedIndex - lepes, 0);
            if (idx >= 0 && idx < tukor.Count) { grid.SelectedIndex = idx; Gorget(grid.SelectedItem); }
            e.Handled = true;
        }

        /// <summary>
        /// Választás (dupla kattintás): elfogadás, majd a fókusz vissza a mezőbe.
        /// </summary>
        public void Valaszt(Action elfogad)
        {
            elfogad();
            Visszafokusz();
        }

        /// <summary>
        /// A lista gombjai: az ok gomb elfogad (fokuszvissza esetén a fókusz a mezőbe tér vissza),
        /// a másik zárja a listát és a fókuszt a mezőbe adja.
        /// </summary>
        public void Gomb(object sender, Button ok, Action elfogad, bool fokuszvissza = true)
        {
            if (sender != ok) { popup.IsOpen = false; Visszafokusz(); }
            else if (fokuszvissza) Valaszt(elfogad);
            else elfogad();
        }

        /// <summary>
        /// Választás után a fókusz a mezőbe tér vissza, a lista újranyitása nélkül.
        /// </summary>
        public void Visszafokusz()
        {
            visszafokusz = true;
            textbox.Focus();
            visszafokusz = false;
        }
    }
}
