using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace naplodotnet
{
    /// <summary>
    /// Egérkurzor felülírása egy using blokk idejére. Az egymásba ágyazott felülírások veremként
    /// állnak vissza: a blokk végén az előtte érvényes kurzor jön vissza.
    /// </summary>
    public sealed class StackedCursorOverride : IDisposable
    {
        private static readonly Stack<Cursor> elozok = new Stack<Cursor>();
        private bool lezarva = false;

        public StackedCursorOverride(Cursor cursor)
        {
            elozok.Push(Mouse.OverrideCursor);
            Mouse.OverrideCursor = cursor;
        }

        public void Dispose()
        {
            if (lezarva) return;
            lezarva = true;
            Mouse.OverrideCursor = elozok.Count > 0 ? elozok.Pop() : null;
        }
    }
}
