using System.Windows;

namespace naplodotnet
{
    /// <summary>
    /// The start: reads the settings into prgvar, then the login window and, on success, the main window.
    /// </summary>
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // The import files in code page 1250 (NavcsvBetolt, AnyFileConvert) need the code-page encodings.
            System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
            prgvar.Beallitasokbetoltese();
            loginwindow login = new loginwindow();
            if (login.ShowDialog() != true)
            {
                Shutdown();
                return;
            }
            MainWindow main = new MainWindow();
            prgao.mainW = main;
            Application.Current.MainWindow = main;
            ShutdownMode = ShutdownMode.OnMainWindowClose;
            main.Show();
        }
    }

    /// <summary>
    /// The program's open windows that the data layer hands to its dialogs as owner.
    /// </summary>
    public static class prgao
    {
        public static Window mainW;
    }
}
