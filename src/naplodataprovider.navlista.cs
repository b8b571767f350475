using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Infrastructure;
using System.Globalization;
using System.Linq;

namespace naplodotnet
{
    /// <summary>
    /// The fill settings of one row of the NAV tax listing (NAVEllista): comppromt is the row's
    /// parameters (CELAT) in the program's parameter form; nyomtObj the steps that change them.
    /// </summary>
    public class CellKitoltesOs
    {
        public string comppromt = "<params />";
        /// <summary>Set for a row of the central administration cost frame: printed in bold.</summary>
        public bool kozpontiadmin;
        public readonly CellKitoltesLepesek nyomtObj;

        public CellKitoltesOs()
        {
            nyomtObj = new CellKitoltesLepesek(this);
        }
    }

    /// <summary>The steps on a row's fill settings that NAVEllista takes by the row's type.</summary>
    public class CellKitoltesLepesek
    {
        private readonly CellKitoltesOs os;

        public CellKitoltesLepesek(CellKitoltesOs os)
        {
            this.os = os;
        }

        /// <summary>The row (type 300) takes the central administration cost frame.</summary>
        public void kozpontiadminkoltsegkeretketrendel()
        {
            os.kozpontiadmin = true;
        }
    }

    /// <summary>What strproc.CellaKitoltesKeszit makes of a row's CELAT text.</summary>
    public class CellKitoltesObject
    {
        public CellKitoltesOs os = new CellKitoltesOs();
    }

    public static partial class strproc
    {
        /// <summary>
        /// The fill settings from a row's CELAT text: XML parameters as they are, the old
        /// "name=value;..." form turned into them (Kontirfbparam2xmlparam).
        /// </summary>
        public static CellKitoltesObject CellaKitoltesKeszit(string celat)
        {
            CellKitoltesObject cko = new CellKitoltesObject();
            string s = (celat ?? string.Empty).Trim();
            cko.os.comppromt = s.StartsWith("<") ? s : Kontirfbparam2xmlparam(s);
            return cko;
        }
    }

    /// <summary>
    /// Brings the site rows (krtelephely) of a listing up to date before a row is filled from
    /// them: each is read again from the database, with kapcsoltak also the rows it refers to.
    /// </summary>
    public class TelephelyBuilder
    {
        private readonly bool kapcsoltak;

        public TelephelyBuilder(bool kapcsoltak)
        {
            this.kapcsoltak = kapcsoltak;
        }

        public void telephelyobjectsreload<T>(kontirdataEntities wkdc, List<T> telephelyek) where T : class
        {
            ObjectContext oc = ((IObjectContextAdapter)wkdc).ObjectContext;
            foreach (T t in telephelyek.Where(x => x != null))
            {
                wkdc.Entry(t).Reload();
                if (!kapcsoltak) continue;
                foreach (NavigationProperty np in ((EntityType)oc.ObjectStateManager.GetObjectStateEntry(t).EntitySet.ElementType).NavigationProperties)
                    if (np.ToEndMember.RelationshipMultiplicity != RelationshipMultiplicity.Many) wkdc.Entry(t).Reference(np.Name).Load();
            }
        }
    }

    public partial class naplodataprovider
    {
        /// <summary>
        /// With REPRESENTATION.COUNTDEADLINE the row's amounts count only up to its deadline
        /// (REPRESENTATION.DEADLINE, a date): once the database server's date is past it, the
        /// totals the row names (SUM.PASSIVE.DIRECT.ALL, CALC.DIRECT.COST.ALL) are set to 0. A row
        /// without a readable deadline keeps its settings.
        /// </summary>
        public void back_allapotvizsg(kontirdataEntities wkdc, ref CellKitoltesOs os)
        {
            DateTime hatarido;
            if (!DateTime.TryParse(strproc.FindStringParam(os.comppromt, "REPRESENTATION.DEADLINE", string.Empty), CultureInfo.InvariantCulture, DateTimeStyles.None, out hatarido)) return;
            if (wkdc.Database.SqlQuery<DateTime>("SELECT GETDATE()").First().Date <= hatarido.Date) return;
            strproc.SetStringParam(ref os.comppromt, "SUM.PASSIVE.DIRECT.ALL", "0");
            strproc.SetStringParam(ref os.comppromt, "CALC.DIRECT.COST.ALL", "0");
        }

        /// <summary>
        /// Prints one row of the NAV listing (vseged.nyomt_vany_tetel) to the PDF as
        /// SornyomtatasPDF prints its rows (by sorfajta), a central administration row's total in
        /// bold; ujoldal starts a new page first. Only PDF
        /// output prints. Returns false, with the error in par.err, when printing fails, which
        /// stops the listing.
        /// </summary>
        public bool c_nav_lista(ValtozoKiertekelesehezseged vseged, ref Listaparams par, TPDFReport PDFReport, bool ujoldal)
        {
            apeh_ael item = vseged.nyomt_vany_tetel;
            if (par.output != 0 || item == null) return true;
            try
            {
                if (ujoldal) PDFReport.Ujoldal();
                NAVellenorzoListaSeged nav = new NAVellenorzoListaSeged(vseged, par, PDFReport);
                if ((item.sorfajta == 0 || item.sorfajta == 1 || item.sorfajta == 4) && vseged.afagyujtossorok == null)
                    vseged.afagyujtossorok = GetAllAfagyujtossorok(vseged.wkdc, vseged.datumtol, vseged.datumig);
                if ((item.sorfajta == 0 || item.sorfajta == 1 || item.sorfajta == 4) && !string.IsNullOrEmpty(item.gyujtokodok))
                    nav.ReszletesSorPrintPDF(item, item.sorfajta != 1, item.sorfajta == 4 || vseged.os.kozpontiadmin);
                if (item.sorfajta == 2) nav.Szovegsor(item);
                if (item.sorfajta == 3) PDFReport.Soremeles(5);
                if (item.sorfajta == 5) nav.ReszletesSorPrintPDF65M(item);
                return true;
            }
            catch (Exception e)
            {
                par.err = "Hiba: " + e.Message;
                return false;
            }
        }
    }
}
