using System;
using System.ComponentModel;
using System.Windows;
using naplodotnet.ProgressDialog;

namespace naplodotnet
{
    /// <summary>
    /// Runs a long job in the background behind the progress window, with a cancel button.
    /// </summary>
    public static class BackgroundHelper
    {
        public static ProgressDialogResult RunInBackgroundWithCancel(string szoveg, Action<BackgroundWorker, DoWorkEventArgs> munka)
        {
            return ProgressDialog.ProgressDialog.Execute(Application.Current.MainWindow, szoveg, munka, new ProgressDialogSettings(true, true, true));
        }
    }
}
