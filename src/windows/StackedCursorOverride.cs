using System;
using System.Windows.Input;

namespace naplodotnet
{
    /// <summary>
    /// Egérkurzor felülírása egy using blokk idejére: a blokk végén az előtte érvényes kurzor jön
    /// vissza, így az egymásba ágyazott felülírások is sorban állnak vissza.
    /// </summary>
    public sealed class StackedCursorOverride : IDisposable
    {
        private readonly Cursor elozo;

        public StackedCursorOverride(Cursor cursor)
        {
            elozo = Mouse.OverrideCursor;
            Mouse.OverrideCursor = cursor;
        }

        public void Dispose()
        {
            Mouse.OverrideCursor = elozo;
        }
    }
}
