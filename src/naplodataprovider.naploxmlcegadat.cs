/*
 * Imports company data from XML into the stored company parameters. It loads the current
 * parameters, overwrites each company field from the cegadat element, then looks among the Dolgozo
 * elements for the head and copies that person's details. Finally it writes the updated parameters
 * back, all within the given data context.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using Ionic.Zip;
using System.Data;
using System.Xml.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Media.Animation;
using System.Linq;

namespace naplodotnet
{
public partial class naplodataprovider
{
    /// <summary>
    /// Stops the JIT from inlining this method, so it keeps its own stack frame.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]

    public void NaploXmlImport_cegadat(kontirdataEntities _wkdc, XElement cegadat, XElement dolgozok)
    {
        // Loads the stored parameters; the calls below update them through ref, and SaveCegParam
        // writes them back at the end.
        var cegparam = GetCegadatok(_wkdc);

        // A null from GetXElementStringValue becomes an empty string, so SetStringParam never
        // receives null for any field in this method.
        strproc.SetStringParam(ref cegparam, "CegNev", strproc.GetXElementStringValue(cegadat, "Nev") ?? string.Empty);
        strproc.SetStringParam(ref cegparam, "Cim", strproc.GetXElementStringValue(cegadat, "Cim") ?? string.Empty);
        strproc.SetStringParam(ref cegparam, "Fax", strproc.GetXElementStringValue(cegadat, "Fax") ?? string.Empty);
        strproc.SetStringParam(ref cegparam, "Telefon", strproc.GetXElementStringValue(cegadat, "Telefon") ?? string.Empty);
        strproc.SetStringParam(ref cegparam, "GiroSzamlaszam", strproc.GetXElementStringValue(cegadat, "GiroSzamlaszam") ?? string.Empty);
        strproc.SetStringParam(ref cegparam, "Adoszam", strproc.GetXElementStringValue(cegadat, "Adoszam") ?? string.Empty);
        strproc.SetStringParam(ref cegparam, "Csoport1", strproc.GetXElementStringValue(cegadat, "Csoport1") ?? string.Empty);
        // Holds two calls, for Csoport2 and then Csoport3.
        strproc.SetStringParam(ref cegparam, "Csoport2", strproc.GetXElementStringValue(cegadat, "Csoport2") ?? string.Empty); strproc.SetStringParam(ref cegparam, "Csoport3", strproc.GetXElementStringValue(cegadat, "Csoport3") ?? string.Empty);
         strproc.SetStringParam(ref cegparam, "Csoport4", strproc.GetXElementStringValue(cegadat, "Csoport4") ?? string.Empty);
         strproc.SetStringParam(ref cegparam, "KozepsuliSzaknev", strproc.GetXElementStringValue(cegadat, "KozepsuliSzaknev") ?? string.Empty);
         strproc.SetStringParam(ref cegparam, "FeladatLeiras", strproc.GetXElementStringValue(cegadat, "FeladatLeiras") ?? string.Empty);
         strproc.SetStringParam(ref cegparam, "KepesitoTeruletKod", strproc.GetXElementStringValue(cegadat, "KepesitoTeruletKod") ?? string.Empty);
         strproc.SetStringParam(ref cegparam, "Jogosultsag", strproc.GetXElementStringValue(cegadat, "Jogosultsag") ?? string.Empty);

        // Where keeps only the matching records, so FirstOrDefault returns the first Dolgozo that
        // is the head, wherever it stands, and null if there is none. A
        // missing TitKozmVisel or Beosztasnev yields null through the ?. chain and does not match.
        XElement igazgato = dolgozok.Elements("Dolgozo").Where(xe => xe.Element("TitKozmVisel")?.Element("Beosztasnev")?.Value?.ToUpper() == "IGAZGATÓ")
            .FirstOrDefault();
        // When no Dolgozo matches, the three head fields are not set here, so cegparam keeps
        // whatever GetCegadatok returned for them.
        if (igazgato != null)
        {
            // These three values are read from the matched Dolgozo element's own children, not
            // from its TitKozmVisel child used in the match.
            strproc.SetStringParam(ref cegparam, "IgazgatoNev", strproc.GetXElementStringValue(igazgato, "Nev") ?? string.Empty);
            strproc.SetStringParam(ref cegparam, "Beosztasnev", strproc.GetXElementStringValue(igazgato, "Beosztasnev") ?? string.Empty);
            strproc.SetStringParam(ref cegparam, "OMKod", strproc.GetXElementStringValue(igazgato, "OMKod") ?? string.Empty);
        }
        // Persists every change made above in one call.
        SaveCegParam(_wkdc, cegparam);
    }
}
}
