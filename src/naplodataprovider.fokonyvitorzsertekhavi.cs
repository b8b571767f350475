/*
 * Builds one raw SQL statement that unions many filtered reads of the fokonyvitorzsertek table
 * (some left-joined to kimaradtertek) for a single azonosito and sums two of their columns. The
 * rows used are picked by comparing Kezdodatum, Zarodatum and Zar with the two dates passed in.
 * The statement runs through the Entity Framework context, and the rows come back as
 * fokonyvitorzsertek objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Runtime.CompilerServices;
namespace naplodotnet
{
    public partial class naplodataprovider
    {
        /// <summary>
        /// NoInlining keeps the JIT from inlining this method into its callers. A null wkdcx makes
        /// the method use the provider's own context.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<fokonyvitorzsertek> GettAllFokonyvitorzsertekHavibontasban(kontirdataEntities wkdcx, int iid, DateTime kezdodat, DateTime zarodat)
        {

            kontirdataEntities wkdc = wkdcx != null ? wkdcx : this.wkdc;

            // The statement is built by string concatenation, with Environment.NewLine between
            // fragments. The values are not pasted into the text but passed as the parameters @i,
            // @d1 and @d2.
            string sqstr = string.Empty;
            sqstr = sqstr + @"SELECT azonosito,  nyitotartozik, bekeviszony " + Environment.NewLine;
                        // Per azonosito, the inner query sums the fifth and sixth union columns,
                        // which take the names nyitotarto and bekeviszony from the first branch.
                        // isnull(..., 0) gives 0 where every value in the group is NULL.
                        sqstr = sqstr + @"FROM       (    SELECT azonosito,  0 + isnull(sum(nyitotarto), 0) AS nyitotartozik ,  0 + isnull(sum(bekeviszony), 0) AS bekeviszony FROM " + Environment.NewLine;
            sqstr = sqstr + @"      ( " + Environment.NewLine;

            // UNION pairs columns by position, not by name, so every branch must return the same
            // number of columns in the same order. UNION ALL keeps identical rows, so every
            // row produced by a branch counts in the sums.
            sqstr = sqstr + @"SELECT [Azonosito],0 as pem,0 as ezuj,[AktualisErtek],-[Ertek] as nyitotarto ,0 as bekeviszony, [Kezdodatum]  FROM [kontirdata].[dbo].[fokonyvitorzsertek] " + Environment.NewLine;
                        // Rows with no Kezdodatum or one after @d1 add their full negated Ertek to
                        // nyitotartozik.
                        sqstr = sqstr + @"                    where(azonosito = @i and (kezdodatum is null or Kezdodatum > @d1))                                     union all" + Environment.NewLine;
            // In this branch the CASE expressions pick the value per row. A row whose Zarodatum is
            // after @d1 contributes AktualisErtek, and any other row contributes 0.
            sqstr = sqstr + @"                    SELECT [Azonosito],0 as pem,0 as ezuj, Case When Zarodatum > @d1 Then  [AktualisErtek]                                 Else 0 END ,Case When Kezdodatum > @d1 Then -[Ertek]                                  Else 0 END ,0 as bekeviszony , [Kezdodatum]     FROM[kontirdata].[dbo].[fokonyvitorzsertek]    where(azonosito = @i and Kezdodatum <= @d1)                                                   union all" + Environment.NewLine;
            // This branch takes rows whose Kezdodatum is missing or lies after Zar and no later
            // than @d2, and adds AktualisErtek to nyitotartozik.
            sqstr = sqstr + @"                    SELECT [Azonosito],0 as pem,0 as ezuj,  [AktualisErtek] - [Ertek],[AktualisErtek],0 as bekeviszony, [Kezdodatum]  FROM[kontirdata].[dbo].[fokonyvitorzsertek]    "+
                                                "where(azonosito = @i and(kezdodatum is null or(Kezdodatum >Zar And kezdodatum <= @d2)))                                union all" + Environment.NewLine;
            // Several later branches left join kimaradtertek on HovaID. Where no match exists,
            // ec_1 columns are NULL, so a sum such as -[Ertek] + ec_1.EredetiErtek is NULL and SUM
            // skips that row.
            sqstr = sqstr + @"                    SELECT [Azonosito],0 as pem,0 as ezuj,0,-[Ertek],[AktualisErtek], [Kezdodatum]  FROM [kontirdata].[dbo].[fokonyvitorzsertek]" + Environment.NewLine +
            "where(azonosito = @i and(Kezdodatum > Zar And kezdodatum> @d2))                                                                                             union all" + Environment.NewLine +
            "SELECT [Azonosito],0 as pem,0 as ezuj,-[Ertek] + ec_1.EredetiErtek,0,[Ertek] as bekeviszony, [Kezdodatum]  FROM[kontirdata].[dbo].[fokonyvitorzsertek]       " +
            "left join kimaradtertek as ec_1 on(fokonyvitorzsertek.Azonosito = ec_1.HovaID) where(azonosito = @i And  Kezdodatum <= @d1 And(kezdodatum is null or(Kezdodatum>@d1 And kezdodatum<= @d2)))  union all" + Environment.NewLine +
                        "                         SELECT [Azonosito],0 as pem,0 as ezuj,0,-[Ertek] + ec_1.EredetiErtek,0,[Ertek] as bekeviszony, [Kezdodatum]  FROM[kontirdata].[dbo].[fokonyvitorzsertek]                        left join kimaradtertek as ec_1 on(fokonyvitorzsertek.Azonosito = ec_1.HovaID)  where(azonosito = @i And Kezdodatum <= @d1 And(Kezdodatum>@d2))         union all                         " + Environment.NewLine +
            "SELECT [Azonosito],0 as pem,0 as ezuj,0,-[Ertek] ,-[Ertek] as bekeviszony, [Kezdodatum]  FROM[kontirdata].[dbo].[fokonyvitorzsertek]" +
            "left join kimaradtertek as ec_1 on(fokonyvitorzsertek.Azonosito = ec_1.HovaID) where(azonosito = @i and Kezdodatum<= @d1 and Zar<= @d1) union all" + Environment.NewLine +
            "SELECT [Azonosito],0 as pem,0 as ezuj,0,-[Ertek] +ec_1.Ertek,-[AktualisErtek] ,-[Ertek] +ec_1.Ertek as bekeviszony, [Kezdodatum]  FROM[kontirdata].[dbo].[fokonyvitorzsertek] left join kimaradtertek as ec_1 on (fokonyvitorzsertek.Azonosito = ec_1.HovaID) where(azonosito = @i and Kezdodatum<= @d1" +
            " and Zarodatum> @d1)  union all" + Environment.NewLine +
            "SELECT [Azonosito],0 as pem,0 as ezuj,0,0,-[Ertek]  ,  -[Ertek] as bekeviszony, [Kezdodatum]    FROM[kontirdata].[dbo].[fokonyvitorzsertek] where (azonosito = @i and Kezdodatum<= @d1" +
            " and(kezdodatum is null or(Kezdodatum > @d1 and kezdodatum <= @d2)))    union all" + Environment.NewLine +
            "SELECT[Azonosito], 0 as pem, 0 as ezuj, 0, -[Ertek], -[Ertek],0 bekeviszony, [Kezdodatum]     FROM[kontirdata].[dbo].[fokonyvitorzsertek]         where (azonosito = @i and Kezdodatum<= @d1" +
            " and(Kezdodatum > @d1 and kezdodatum > @d2))    union all" + Environment.NewLine +
            "SELECT[Azonosito], 0 as pem, 0 as ezuj, 0, -[Ertek], -[Ertek],0 bekeviszony, [Kezdodatum]    FROM[kontirdata].[dbo].[fokonyvitorzsertek]     where (azonosito = @i And(kezdodatum is null Or Zarodatum <= @d1))             union all" + Environment.NewLine +
            "SELECT [Azonosito],0 as pem,0 as ezuj,0, [AktualisErtek] -[Ertek],[AktualisErtek], -[Ertek],  [Kezdodatum]  FROM [kontirdata].[dbo].[fokonyvitorzsertek] where(azonosito = @i)" + Environment.NewLine +
            "      ) AS t GROUP BY azonosito ) AS s"
                        ;



            // Database.SqlQuery maps result columns to fokonyvitorzsertek properties by name, and
            // SqlClient binds the parameters to @i, @d1 and @d2. The query is not sent until the
            // result is enumerated.
            var eredmeny5 = wkdc.Database.SqlQuery<fokonyvitorzsertek>(sqstr,
                    new SqlParameter("i", iid),
                    new SqlParameter("d1", kezdodat),
                    new SqlParameter("d2", zarodat));

            // ToList sends the query here. Every branch filters on azonosito = @i and the query
            // groups by azonosito, so the list holds one element, or none when the id has no rows.
            return eredmeny5.ToList();

        }
    }
}
