/*
 * Builds one multi-line text for a list from numbered fragments fetched through Szovegtar, ending
 * each with Environment.NewLine. It looks up a period parameter string by the period id in
 * Listaparams and reads two pairs of values from it. Each pair is turned into pattern fragments
 * through Fokonyviszamok2like. These fragments are spliced into three blocks of similar shape, and
 * teteltipus and sorrend switch optional lines on or off. An optional single-item filter comes
 * last, before the ordering lines.
 */
#region Using directives

using System.Data.SqlClient;
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;

using System.Xml.Schema;
using System.ServiceModel;


#endregion

namespace naplodotnet
{
    public partial class naplodataprovider
    {
        //----------------LISTÁK SQL----------------------------------
        public string Gazdasagieslistasqlosszeallit(Listaparams par, string csakegy)
        {
            // The ?? fallbacks below pass a null result from GetIdoszakParam to FindStringParam as
            // an empty string.
            string idoszakadatok = GetIdoszakParam((int)par.idoszak_azonosito);
            // tkt1 joins the tolido and torlotido values with one space, so when both come back
            // empty it is just " ". tkt0 does the same with the olido and orlotido keys.
            string tkt1 = strproc.FindStringParam(idoszakadatok ?? string.Empty, "tolido", "") + " " + strproc.FindStringParam(idoszakadatok ?? string.Empty, "torlotido", "");
            string tkt0 = strproc.FindStringParam(idoszakadatok ?? string.Empty, "olido", "") + " " + strproc.FindStringParam(idoszakadatok ?? string.Empty, "orlotido", "");

            // Fokonyviszamok2like is called with the lists 5511+, 5529+ and 56*+ on tkt1 here, and
            // with the same three lists on tkt0 below.
            string eszpzoeirsz = Fokonyviszamok2like(tkt1, "5511+");
            string eszpinterirsz = Fokonyviszamok2like(tkt1, "5529+");
            string eszpmirsz = Fokonyviszamok2like(tkt1, "56*+");

            string eszozoeirsz = Fokonyviszamok2like(tkt0, "5511+");
            string eszinterirsz = Fokonyviszamok2like(tkt0, "5529+");
            string eszmirsz = Fokonyviszamok2like(tkt0, "56*+");

            // Each of the three blocks has fixed fragments, then fragment pairs with a pattern
            // string spliced between them, then lines chosen by teteltipus. The blocks differ in
            // which pattern strings they splice and in a few fixed fragments.
            StringBuilder sb = new StringBuilder();
            sb.Append(Szovegtar.Get(100600) + Environment.NewLine);
            sb.Append(Szovegtar.Get(74634) + Environment.NewLine);
            sb.Append(Szovegtar.Get(64962) + Environment.NewLine);
            sb.Append(Szovegtar.Get(106018) + Environment.NewLine);
            sb.Append(Szovegtar.Get(108566) + Environment.NewLine);
            sb.Append(Szovegtar.Get(106202) + Environment.NewLine);
            sb.Append(Szovegtar.Get(80084) + Environment.NewLine);
            sb.Append(Szovegtar.Get(106364) + Environment.NewLine);
            sb.Append(Szovegtar.Get(106418) + Environment.NewLine);
            sb.Append(Szovegtar.Get(80084) + Environment.NewLine);
            sb.Append(Szovegtar.Get(108692) + Environment.NewLine);
            // The first block splices the tkt1-based 5511+ patterns and the tkt0-based 5529+
            // patterns, each twice, each time before a different closing fragment.
            sb.Append(Szovegtar.Get(108800) + eszpzoeirsz + Szovegtar.Get(108816) + Environment.NewLine);
            sb.Append(Szovegtar.Get(64962) + eszinterirsz + Szovegtar.Get(108830) + Environment.NewLine);
            sb.Append(Szovegtar.Get(108850) + Environment.NewLine);
            sb.Append(Szovegtar.Get(108800) + eszpzoeirsz + Szovegtar.Get(108908) + Environment.NewLine);
            sb.Append(Szovegtar.Get(108928) + Environment.NewLine);
            sb.Append(Szovegtar.Get(108800) + eszinterirsz + Szovegtar.Get(108982) + Environment.NewLine);
            sb.Append(Szovegtar.Get(109002) + Environment.NewLine);
            sb.Append(Szovegtar.Get(109090) + Environment.NewLine);
            sb.Append(Szovegtar.Get(106672) + Environment.NewLine);
            sb.Append(Szovegtar.Get(106822) + Environment.NewLine);
            sb.Append(Szovegtar.Get(109128) + Environment.NewLine);
            sb.Append(Szovegtar.Get(106894) + Environment.NewLine);
            sb.Append(Szovegtar.Get(106930) + Environment.NewLine);
            if (par.teteltipus == 0) sb.Append(Szovegtar.Get(106992) + Environment.NewLine);
            if (par.teteltipus == 1) sb.Append(Szovegtar.Get(109166) + Environment.NewLine);
            sb.Append(Szovegtar.Get(107054) + Environment.NewLine);
            if (par.teteltipus == 2) sb.Append(Szovegtar.Get(107086) + Environment.NewLine);
            sb.Append(Szovegtar.Get(107136) + Environment.NewLine);
            if (par.teteltipus == 3) sb.Append(Szovegtar.Get(107166) + Environment.NewLine);
            // A blank line, fragment 79912 and another blank line separate this block from the
            // next. The second block ends the same way.
            sb.Append(Environment.NewLine);
            sb.Append(Szovegtar.Get(79912) + Environment.NewLine);
            sb.Append(Environment.NewLine);
            // The second block pairs eszpzoeirsz with eszmirsz, the tkt0-based 56*+ patterns. It
            // also adds 107600 and 109366, which the first block lacks.
            sb.Append(Szovegtar.Get(107356) + Environment.NewLine);
            sb.Append(Szovegtar.Get(109240) + Environment.NewLine);
            sb.Append(Szovegtar.Get(106202) + Environment.NewLine);
            sb.Append(Szovegtar.Get(107570) + Environment.NewLine);
            sb.Append(Szovegtar.Get(80084) + Environment.NewLine);
            sb.Append(Szovegtar.Get(108692) + Environment.NewLine);
            sb.Append(Szovegtar.Get(108800) + eszpzoeirsz + Szovegtar.Get(108816) + Environment.NewLine);
            sb.Append(Szovegtar.Get(64962) + eszmirsz + Szovegtar.Get(108830) + Environment.NewLine);
            sb.Append(Szovegtar.Get(108850) + Environment.NewLine);
            sb.Append(Szovegtar.Get(108800) + eszpzoeirsz + Szovegtar.Get(108908) + Environment.NewLine);
            sb.Append(Szovegtar.Get(108928) + Environment.NewLine);
            sb.Append(Szovegtar.Get(108800) + eszmirsz + Szovegtar.Get(108982) + Environment.NewLine);
            sb.Append(Szovegtar.Get(109002) + Environment.NewLine);
            sb.Append(Szovegtar.Get(109090) + Environment.NewLine);
            sb.Append(Szovegtar.Get(106672) + Environment.NewLine);
            sb.Append(Szovegtar.Get(106822) + Environment.NewLine);
            sb.Append(Szovegtar.Get(107600) + Environment.NewLine);
            sb.Append(Szovegtar.Get(109366) + Environment.NewLine);
            sb.Append(Szovegtar.Get(109128) + Environment.NewLine);
            sb.Append(Szovegtar.Get(106894) + Environment.NewLine);
            sb.Append(Szovegtar.Get(106930) + Environment.NewLine);
            if (par.teteltipus == 0) sb.Append(Szovegtar.Get(106992) + Environment.NewLine);
            if (par.teteltipus == 1) sb.Append(Szovegtar.Get(109166) + Environment.NewLine);
            sb.Append(Szovegtar.Get(107054) + Environment.NewLine);
            if (par.teteltipus == 2) sb.Append(Szovegtar.Get(107086) + Environment.NewLine);
            sb.Append(Szovegtar.Get(107136) + Environment.NewLine);
            if (par.teteltipus == 3) sb.Append(Szovegtar.Get(107166) + Environment.NewLine);
            sb.Append(Environment.NewLine);
            sb.Append(Szovegtar.Get(79912) + Environment.NewLine);
            sb.Append(Environment.NewLine);
            // The third block pairs eszpmirsz, the tkt1-based 56*+ patterns, with eszinterirsz,
            // and adds 107600 and 109522.
            sb.Append(Szovegtar.Get(107760) + Environment.NewLine);
            sb.Append(Szovegtar.Get(109396) + Environment.NewLine);
            sb.Append(Szovegtar.Get(106202) + Environment.NewLine);
            sb.Append(Szovegtar.Get(107570) + Environment.NewLine);
            sb.Append(Szovegtar.Get(80084) + Environment.NewLine);
            sb.Append(Szovegtar.Get(108692) + Environment.NewLine);
            sb.Append(Szovegtar.Get(108800) + eszpmirsz + Szovegtar.Get(108816) + Environment.NewLine);
            sb.Append(Szovegtar.Get(64962) + eszinterirsz + Szovegtar.Get(108830) + Environment.NewLine);
            sb.Append(Szovegtar.Get(108850) + Environment.NewLine);
            sb.Append(Szovegtar.Get(108800) + eszpmirsz + Szovegtar.Get(108908) + Environment.NewLine);
            sb.Append(Szovegtar.Get(108928) + Environment.NewLine);
            sb.Append(Szovegtar.Get(108800) + eszinterirsz + Szovegtar.Get(108982) + Environment.NewLine);
            sb.Append(Szovegtar.Get(109002) + Environment.NewLine);
            sb.Append(Szovegtar.Get(109090) + Environment.NewLine);
            sb.Append(Szovegtar.Get(106672) + Environment.NewLine);
            sb.Append(Szovegtar.Get(106822) + Environment.NewLine);
            sb.Append(Szovegtar.Get(107600) + Environment.NewLine);
            sb.Append(Szovegtar.Get(109522) + Environment.NewLine);
            sb.Append(Szovegtar.Get(109128) + Environment.NewLine);
            sb.Append(Szovegtar.Get(106894) + Environment.NewLine);
            sb.Append(Szovegtar.Get(106930) + Environment.NewLine);
            // This block has no line for teteltipus 1. With teteltipus 1 it gets no optional line.
            if (par.teteltipus == 0) sb.Append(Szovegtar.Get(106992) + Environment.NewLine);
            sb.Append(Szovegtar.Get(107054) + Environment.NewLine);
            if (par.teteltipus == 2) sb.Append(Szovegtar.Get(107086) + Environment.NewLine);
            sb.Append(Szovegtar.Get(107136) + Environment.NewLine);
            if (par.teteltipus == 3) sb.Append(Szovegtar.Get(107166) + Environment.NewLine);
            // Instead of the 79912 separator, fragments 79802 and 109552 end this block. The
            // filter and ordering lines follow them.
            sb.Append(Szovegtar.Get(79802) + Environment.NewLine);
            sb.Append(Szovegtar.Get(109552) + Environment.NewLine);
            // A null or empty csakegy adds no filter line.
            if (!string.IsNullOrEmpty(csakegy))
            {
                // Doubling each single quote is the SQL escape for a quote inside a quoted
                // literal, so a'b becomes a''b and the quote cannot end the literal early. The
                // escaped value is inserted twice.
                string csakegyBiztos = csakegy.Replace("'", "''");
                sb.Append(Szovegtar.Get(109698) + csakegyBiztos + Szovegtar.Get(109724) + csakegyBiztos + Szovegtar.Get(55178) + Environment.NewLine);
            }
            sb.Append(Szovegtar.Get(108092) + Environment.NewLine);
            if (par.sorrend == 0) sb.Append(Szovegtar.Get(108192) + Environment.NewLine);
            sb.Append(Szovegtar.Get(108228) + Environment.NewLine);
            if (par.sorrend == 1) sb.Append(Szovegtar.Get(108354) + Environment.NewLine);
            // Every appended line carries Environment.NewLine, the last one too, so the result
            // ends with a line break.
            return sb.ToString();
        }
    }
}
