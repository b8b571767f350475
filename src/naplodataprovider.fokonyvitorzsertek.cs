/*
 * Builds and runs a raw SQL query that returns one fokonyvitorzsertek row per account code, with
 * negated f17 and f18 figures as tart and kov, and looks up a single row by code in the resulting
 * list. The query text is assembled in pieces whose choice depends on par.teteltipus, and the same
 * value also picks the column copied into elektortom. GettAllFokonyvitorzsertek produces the list,
 * and GetEgyFokonyvitorzsertek is meant to be called on that list afterwards. The lookup falls
 * back to an all-zero row when a code is absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity.Infrastructure;
using System.Data.SqlClient;
using System.Runtime.CompilerServices;

namespace naplodotnet
{
    public partial class naplodataprovider
    {

        /// <summary>
        /// Returns one row per query result, with the SQL text chosen by par.teteltipus and the
        /// period and date range bound as parameters.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<fokonyvitorzsertek> GettAllFokonyvitorzsertek(kontirdataEntities wkdcx, Listaparams par)
        {
            // A passed-in context takes precedence, and only a null argument falls back to the
            // class-level wkdc context.
            kontirdataEntities wdcl = wkdcx;
            if (wdcl == null) wdcl = wkdc;
            string s = String.Empty;

                // Holds the column expression for the alias fk that the cases 1, 2 and 3 blocks
                // splice into the SQL as f17 or f18.
                string elektortom = String.Empty;

                // Cases 0 and 2 both pick fk.f17, case 1 picks fk.f18 and case 3 picks fk.f19; any
                // other value matches no case and leaves elektortom empty.
                switch (par.teteltipus)
                {
                    case 0:
                        elektortom = "fk.f17";
                        break;
                    case 1:
                        elektortom = "fk.f18";
                        break;
                    case 2:
                        elektortom = "fk.f17";
                        break;
                    case 3:
                        elektortom = "fk.f19";
                        break;
                }


                s = s + "select  " + System.Environment.NewLine + System.Environment.NewLine;
                // The sign is flipped here, so a stored f17 of 250 comes back as tart = -250, and
                // f18 likewise becomes kov.
                s = s + "fk.f13 fid,fk.f01 fksz, fk.f02 sznev, -fk.f17 tart, -fk.f18 kov  from " + System.Environment.NewLine;
                s = s + "( " + System.Environment.NewLine;
                // Teteltipus 1 passes both this {0,1} guard and the {1,2,3} guard below, so it
                // gets both sub-selects joined by the union added there.
                if (strproc.Eleme_e(par.teteltipus, new int[] { 0, 1 }))
                {
                    s = s + "select f01,f02,f17,f18,f13 from  " + System.Environment.NewLine;
                    s = s + "( " + System.Environment.NewLine;
                    // In the {0,1} variant f17 is computed as f17+f06k+f07k, and rows whose f19 is
                    // 'F' are excluded.
                    s = s + "(select f01,f02,f17+f06k+f07k f17,f09,f12,f13,f19 from p_fokonyv  where f19!='F' ) as q1 " + System.Environment.NewLine;
                    s = s + "  " + System.Environment.NewLine;
                    s = s + "cross apply (select f16+f20 f18 from fszf(q1.f19,  @idoszak_azonosito,  @datumtol,@datumig) where f06=q1.f09 and q1.f12=f20  ) cs1 " + System.Environment.NewLine;
                    s = s + "  " + System.Environment.NewLine;
                    s = s + ") as q2 " + System.Environment.NewLine;
                }
                // For types 2 and 3 only this block runs, so the inner select starts directly with
                // it and needs no leading union.
                if (strproc.Eleme_e(par.teteltipus, new int[] { 1, 2, 3 }))
                {
                    // Only type 1 reaches here after the {0,1} block, so only type 1 needs a union
                    // between the two sub-selects.
                    if (par.teteltipus == 1) s = s + "union " + System.Environment.NewLine;
                    s = s + "select f01,f02,f17,f18,f13 from  " + System.Environment.NewLine;
                    s = s + "( " + System.Environment.NewLine;
                    s = s + "(select "+elektortom+" f17,fk.f01,fk.f02,fk.f09,fk.f12,fk.f13,fk.f19 from p_fokonyv fk " + System.Environment.NewLine;
                    s = s + ") as q1 " + System.Environment.NewLine;
                    s = s + "  " + System.Environment.NewLine;
                    s = s + "cross apply (select f16+f20 f18 from fszf(q1.f19,  @idoszak_azonosito,  @datumtol,@datumig) where f06=q1.f09 and q1.f12=f20  ) cs1 " + System.Environment.NewLine;
                    s = s + "  " + System.Environment.NewLine;
                    s = s + ") as q2 " + System.Environment.NewLine;
                }
                // This union is always emitted and attaches the second group of rows, which reads
                // f18 from the cs1 apply.
                s = s + "union " + System.Environment.NewLine;
                s = s + "select f01,f02,f17,cs1.f18,f13 from  " + System.Environment.NewLine;
                s = s + "( " + System.Environment.NewLine;
                // The same {0,1} and {1,2,3} split is repeated for the second group of rows, with
                // the rows restricted to f13 greater than 0.
                if (strproc.Eleme_e(par.teteltipus, new int[] { 0, 1}))
                {
                    s = s + "(select f06,f07,f08,f09,f10,f11,f12,f14,f15,f16,f17+f06k+f07k f17,f13,f19 from p_fokonyv p left join p_teteltervsor t on p.f12=t.f05  where f19!='F' and p.f13>0 ) as q1 " + System.Environment.NewLine;
                    s = s + "  " + System.Environment.NewLine;
                    s = s + "cross apply (select f16+f20 f18 from fszf(q1.f19,  @idoszak_azonosito,  @datumtol,@datumig) where f06=q1.f09 and q1.f12=f20  ) cs1 " + System.Environment.NewLine;
                    s = s + "  cross apply (select f02 from p_fokonyv where f13=0 and f01=c01 ) cs2  " + System.Environment.NewLine;
                    // Keeps only rows whose f01 has no p_fokonyv row with f13 = 0.
                    s = s + " where not  exists (select * from p_fokonyv where f13=0 and f01=q1.f01 ) " + System.Environment.NewLine;
                    s = s + "  " + System.Environment.NewLine;
                }
                if (strproc.Eleme_e(par.teteltipus, new int[] { 1, 2, 3 }))
                {
                    s = s + "(select "+elektortom+" f17,fk.f01,fk.f02,fk.f09,fk.f12,fk.f13,fk.f19 from p_fokonyv fk left join p_teteltervsor t on fk.f12=t.f05 where fk.f13>0 ) as q1 " + System.Environment.NewLine;
                    s = s + "  " + System.Environment.NewLine;
                    s = s + " cross apply (select f16+f20 f18 from fszf(q1.f19,  @idoszak_azonosito,  @datumtol,@datumig) where f06=q1.f09 and q1.f12=f20  ) cs1 " + System.Environment.NewLine;
                    s = s + "  cross apply (select f02 from p_fokonyv where f13=0 and f01=c01 ) cs2  " + System.Environment.NewLine;
                    s = s + " where not  exists (select * from p_fokonyv where f13=0 and f01=q1.f01 ) " + System.Environment.NewLine;
                    s = s + "  " + System.Environment.NewLine;
                }
                s = s + ") as q2 " + System.Environment.NewLine;
                // The left join keeps every q2 row even when no aggregate in do0 matches.
                s = s + " left join ( " + System.Environment.NewLine;
                if (strproc.Eleme_e(par.teteltipus, new int[] { 0, 1 }))
                {
                    s = s + "( " + System.Environment.NewLine;
                    // Sums are negated inside the aggregate, and only fszf('8', ...) rows with a
                    // non-empty f07+f08 are grouped by f06, f07 and f08.
                    s = s + " select f06,f07,f08,SUM(-F16) f16,SUM(-f18) f18,SUM(-f19) f19 from  " + System.Environment.NewLine;
                    s = s + " (select f06,f07,f08,f09,f12,f16,f20 f18 from fszf('8',  @idoszak_azonosito,  @datumtol,@datumig) where f07+f08!='' ) as q3 cross apply (select f17+f06k+f07k f18,f12 from p_fokonyv where f19!='F' and f09=f06 and f12=f20 ) as cs3 " + System.Environment.NewLine;
                    s = s + " group by f06,f07,f08 " + System.Environment.NewLine;
                    s = s + ") as q4 " + System.Environment.NewLine;
                    s = s + ") " + System.Environment.NewLine;
                }
                if (strproc.Eleme_e(par.teteltipus, new int[] { 1, 2, 3 }))
                {
                    s = s + "( " + System.Environment.NewLine;
                    s = s + " select f06,f07,f08,SUM(-F16) f16,SUM(-f18) f18,SUM(-f19) f19 from  " + System.Environment.NewLine;
                    s = s + " (select f06,f07,f08,f09,f12,f16,f20 f18 from fszf('8',  @idoszak_azonosito,  @datumtol,@datumig) where f07+f08!='' ) as q3 cross apply (select "+elektortom+" f18,f12 from p_fokonyv fk where fk.f09=f06 and fk.f12=f20 ) as cs3 " + System.Environment.NewLine;
                    s = s + " group by f06,f07,f08 " + System.Environment.NewLine;
                    s = s + ") as q4 " + System.Environment.NewLine;
                    s = s + ") " + System.Environment.NewLine;
                }
                // Matches q2 to the do0 aggregate on the account and on the three grouping
                // columns.
                s = s + "  do0 on q2.f01= do0.f06 and q2.f06 = do0.f06 and q2.f10 = do0.f07 and q2.f11 = do0.f08  " + System.Environment.NewLine;
                s = s + " group by fk.f01,fk.f02,do0.f17,do0.f18,fk.f13 " + System.Environment.NewLine;
                s = s + ") as fk " + System.Environment.NewLine;

 
            // The three values are sent as SQL parameters rather than spliced into the text, and
            // result columns are mapped to fokonyvitorzsertek by the aliases fid, fksz, sznev,
            // tart and kov.
            DbRawSqlQuery<fokonyvitorzsertek> q = wdcl.Database.SqlQuery<fokonyvitorzsertek>(s,
                 new SqlParameter("idoszak_azonosito", par.idoszak_azonosito),
                 new SqlParameter("datumtol", par.datumtol),
                 new SqlParameter("datumig", par.datumig)
                 );


            // Running the query happens here, when ToList enumerates the raw query.
            return q.ToList();
        }

        /// <summary>
        /// Returns the list entry whose fksz equals f01, or a new zeroed entry when there is none.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public fokonyvitorzsertek GetEgyFokonyvitorzsertek(List<fokonyvitorzsertek> fertekek, string f01)
        {

            // Find returns the first match in list order, so with duplicate fksz values only the
            // earliest is returned.
            var qq = fertekek.Find(x => x.fksz == f01);

            if (qq != null) return qq;
            // The fallback object is not added to fertekek, so a second call with the same code
            // builds another new object.
            fokonyvitorzsertek uj = new fokonyvitorzsertek();
            uj.fksz = f01;
            uj.kov = 0;
            uj.tart = 0;
            return uj;
        }
    }
}
