using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace naplodotnet
{
    /// <summary>What a progress run ended with.</summary>
    public class ProgressDialogResult
    {
        public bool Cancelled { get; private set; }
        public Exception Error { get; private set; }

        public ProgressDialogResult(bool cancelled, Exception error)
        {
            Cancelled = cancelled;
            Error = error;
        }
    }

    /// <summary>Progress window options: an OK button that closes the window once the run is done,
    /// a Cancel button, whether the work can be stopped (also by closing the window), and whether the
    /// window blocks its owner (Execute waits either way).</summary>
    public class ProgressDialogSettings
    {
        public bool ShowOkButton { get; private set; }
        public bool ShowCancelButton { get; private set; }
        public bool IsCancelAble { get; private set; }
        public bool IsModal { get; private set; }

        public ProgressDialogSettings(bool showCancelButton, bool isCancelAble, bool isModal)
        {
            ShowCancelButton = showCancelButton;
            IsCancelAble = isCancelAble;
            IsModal = isModal;
        }

        public ProgressDialogSettings(bool okButton, bool cancelButton, bool canCancel, bool isModal = true)
            : this(cancelButton, canCancel, isModal)
        {
            ShowOkButton = okButton;
        }
    }
}

namespace naplodotnet.ProgressDialog
{
    /// <summary>Cancellation flag of the worker a progress run hands to its work.</summary>
    public interface IProgressReporter
    {
        bool CancellationPending { get; }
    }

    internal class ProgressWorker : BackgroundWorker, IProgressReporter
    {
    }

    /// <summary>
    /// Runs a piece of work on a BackgroundWorker under a small window with a text, a progress bar
    /// and a Cancel button, and returns when the work has ended; a failure is shown in the window.
    /// The work reports through ReportProgress (a string or string[] state becomes the text) and
    /// stops when CancellationPending is set.
    /// </summary>
    public static class ProgressDialog
    {
        public static ProgressDialogResult Execute(Window owner, string label, Action<BackgroundWorker, DoWorkEventArgs> work, ProgressDialogSettings settings = null)
        {
            ProgressDialogWindow w = new ProgressDialogWindow(label, work, settings ?? new ProgressDialogSettings(true, true, true));
            if (owner != null && owner.IsVisible) w.Owner = owner;
            else w.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            if (w.beallitas.IsModal) w.ShowDialog();
            else
            {
                DispatcherFrame frame = new DispatcherFrame();
                w.Closed += (s, e) => frame.Continue = false;
                w.Show();
                Dispatcher.PushFrame(frame);
            }
            return w.Eredmeny;
        }

        /// <summary>
        /// Reports percent and the formatted text unless the work was asked to stop; then it marks
        /// the run cancelled and returns true. A worker that is not running (WorkerReportsProgress
        /// without a dialog) takes the report without effect.
        /// </summary>
        public static bool ReportWithCancellationCheck(object sender, DoWorkEventArgs e, int percent, string format, params object[] args)
        {
            BackgroundWorker worker = (BackgroundWorker)sender;
            if (worker.CancellationPending)
            {
                e.Cancel = true;
                return true;
            }
            if (worker.WorkerReportsProgress) worker.ReportProgress(Math.Max(0, Math.Min(100, percent)), string.Format(format, args));
            return false;
        }
    }

    internal class ProgressDialogWindow : Window
    {
        readonly ProgressWorker worker = new ProgressWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
        internal readonly ProgressDialogSettings beallitas;
        readonly TextBlock szoveg = new TextBlock { Margin = new Thickness(0, 6, 0, 6), TextWrapping = TextWrapping.Wrap };
        readonly ProgressBar sav = new ProgressBar { Height = 18, Minimum = 0, Maximum = 100 };
        readonly Button ok = new Button { Content = "OK", Width = 80, Margin = new Thickness(4), IsEnabled = false };
        readonly Button megse = new Button { Content = "Mégse", Width = 80, Margin = new Thickness(4) };
        bool fut = true;

        internal ProgressDialogResult Eredmeny = new ProgressDialogResult(true, null);

        internal ProgressDialogWindow(string label, Action<BackgroundWorker, DoWorkEventArgs> work, ProgressDialogSettings beallitas)
        {
            this.beallitas = beallitas;
            Title = label;
            Width = 420;
            SizeToContent = SizeToContent.Height;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            StackPanel gombok = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            ok.Visibility = beallitas.ShowOkButton ? Visibility.Visible : Visibility.Collapsed;
            megse.IsEnabled = beallitas.IsCancelAble;
            gombok.Children.Add(ok);
            if (beallitas.ShowCancelButton) gombok.Children.Add(megse);
            StackPanel p = new StackPanel { Margin = new Thickness(12) };
            p.Children.Add(new TextBlock { Text = label, FontWeight = FontWeights.Bold, TextWrapping = TextWrapping.Wrap });
            p.Children.Add(szoveg);
            p.Children.Add(sav);
            p.Children.Add(gombok);
            Content = p;

            ok.Click += (s, e) => Close();
            megse.Click += (s, e) => { megse.IsEnabled = false; worker.CancelAsync(); };
            worker.DoWork += (s, e) => work(worker, e);
            worker.ProgressChanged += (s, e) =>
            {
                sav.Value = Math.Max(0, Math.Min(100, e.ProgressPercentage));
                string[] tobb = e.UserState as string[];
                if (tobb != null) szoveg.Text = string.Join(Environment.NewLine, tobb);
                else if (e.UserState != null) szoveg.Text = e.UserState.ToString();
            };
            worker.RunWorkerCompleted += (s, e) =>
            {
                fut = false;
                Eredmeny = new ProgressDialogResult(e.Cancelled, e.Error);
                if (e.Error != null || beallitas.ShowOkButton)
                {
                    if (e.Error != null) szoveg.Text = e.Error.Message;
                    ok.Visibility = Visibility.Visible;
                    ok.IsEnabled = true;
                    megse.IsEnabled = false;
                }
                else Close();
            };
            Loaded += (s, e) => worker.RunWorkerAsync();
            Closing += (s, e) =>
            {
                if (!fut) return;
                if (beallitas.IsCancelAble) worker.CancelAsync();
                e.Cancel = true;
            };
        }
    }
}
