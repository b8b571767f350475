/*
 * Asks the user to confirm a finalisation against the expected amount in o, which the caller sets
 * before the dialog loads. On load it reads the user's parameter string and sets the two
 * checkboxes from it. If the comparison option is on, focus goes to the brutto input. On OK it
 * saves both checkbox states and accepts only if the comparison passes.
 */
using System.Windows;
using TextBox;

namespace naplodotnet.konyveles
{
    public partial class veglegesitdialog
    {
        /// <summary>
        /// Expected amount, formatted into oText on load and compared with brutto on OK.
        /// </summary>
        public double o;
        private string uparams;
        private bool kt_ellenorzoosszegbeker;
        private naplodataprovider dbclient;

        public veglegesitdialog()
        {
            o = 0.0;
            uparams = string.Empty;
            kt_ellenorzoosszegbeker = false;
            dbclient = new naplodataprovider();
            InitializeComponent();
            Loaded += new RoutedEventHandler(this.veglegesitdialog_Loaded);
        }

        private void veglegesitdialog_Loaded(object sender, RoutedEventArgs e)
        {
            oText.Text = string.Format("Az Önkormányzat előírta: {0:n0} Ft-ot.", o);
            uparams = dbclient.UserParamKiolvas(null, prgvar.Aktuseradat.kruserid);
            // Defaults to false when the parameter is missing, and it also decides which control
            // gets focus.
            kt_ellenorzoosszegbeker = strproc.FindBooleanParam(uparams, "KTellenorzoosszegbeker", false);
            hasonlit.IsChecked = new bool?(kt_ellenorzoosszegbeker);
            listakell.IsChecked = new bool?(strproc.FindBooleanParam(uparams, "KTlistakell", false));
            if (kt_ellenorzoosszegbeker)
                brutto._textbox.Focus();
            else
                btOk.Focus();
        }

        private void btOk_Click(object sender, RoutedEventArgs e)
        {
            // Both checkbox states are stored before the sender is examined, so they persist
            // whichever button raised this handler.
            strproc.SetBooleanParam(ref uparams, "KTellenorzoosszegbeker", hasonlit.IsChecked ?? false);
            strproc.SetBooleanParam(ref uparams, "KTlistakell", listakell.IsChecked?? false);
            this.kt_ellenorzoosszegbeker = hasonlit.IsChecked ?? false;
            dbclient.UserParamModi(prgvar.Aktuseradat.kruserid, uparams);
            if (sender == btOk)
            {
                if (kt_ellenorzoosszegbeker)
                {
                    // Exact double equality is used here: with o at 12500, only a brutto of
                    // exactly 12500 closes the dialog. Any other value keeps the dialog open and
                    // shows a message.
                    if (brutto.Value == o)
                        DialogResult = new bool?(true);
                    else
                        MessageBox.Show("Nem stimmel a bruttó összeg!");
                }
                else
                    DialogResult = new bool?(true);
            }
            else
                DialogResult = new bool?(false);
        }
    }
}
