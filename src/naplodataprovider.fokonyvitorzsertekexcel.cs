/*
 * Returns balance rows for an export, either by handing the plain case to
 * GettAllFokonyvitorzsertekHavibontasban or by running one hand-built SQL query through Entity
 * Framework. The query starts with a common table expression of opening sums from KONTIRROW. Three
 * SELECTs follow, joined by UNION ALL: opening rows for items before the start date, detail rows
 * for dated items whose header has both a koltsegviselohely and a koltseghely, and detail rows for
 * headers missing either one. Optional filter lines are appended according to flags in
 * Listaparams, while all parameters are bound on every call. The result is mapped by column name
 * onto fokonyvitorzsertek and sorted by account and date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Data.SqlClient;
using System.Windows.Controls;
using System.Data.Entity;
using System.ServiceModel.Description;
using System.Data.Entity.Core.Objects;
using System.CodeDom.Compiler;
using System.ServiceModel;
using System.Runtime.CompilerServices;
using System.Linq.Expressions;

namespace naplodotnet
{
	#region naplodataprovider





	public partial class naplodataprovider
	{



		#region fokonyvitorzsertek		

		/// <summary>
		/// Takes from par the date window datumtol..datumig, the period idoszak_azonosito and the
		/// list code listakod. It also takes three optional dimension filters, each switched on by
		/// mkell, khkell or kvkell, with a type selector of 1 or 2 and a from/to range. The
		/// nemaktiv flags add validity checks on the joined munkatipus and kapcsolat rows. par is
		/// dereferenced without a null check, so a null par throws before any query runs.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]//hogy az excelbe exportnal legyen valika stack, amit lekerdezzunk
		public List<fokonyvitorzsertek> GettAllFokonyvitorzsertekHavibontasbanExcelhez(kontirdataEntities wkdcx, Listaparams par)
		{
			// A null wkdcx falls back to the instance field wkdc, so both the delegated call and
			// the raw query run on the same context. Callers that pass their own context get
			// results from that context instead.
			kontirdataEntities wkdcloc = (wkdcx == null) ? wkdc : wkdcx;

			// The SQL text is built by appending lines that each end in Environment.NewLine. The
			// terminator matters: lines starting with -- are SQL line comments, and without the
			// newline the next appended condition would become part of that comment and drop out
			// of the filter.
			string sqlstr = String.Empty;
			// With none of the three dimension flags set, the work goes to
			// GettAllFokonyvitorzsertekHavibontasban, which receives only the period and the two
			// dates. listakod, the ranges and the nemaktiv flags are not passed on in that path.
			if (!par.mkell && !par.khkell && !par.kvkell)
			{
				return GettAllFokonyvitorzsertekHavibontasban(wkdcloc, par.idoszak_azonosito, par.datumtol, par.datumig);
			}
			else
			{
				// D2 is a common table expression and must stay at the very start of the
				// statement, because all three SELECTs below left-join it by account number. For
				// each GLACCOUNTNO it sums debits minus credits of the KONTIRROW rows flagged 'K'.
				// Example: two such rows with debits 500 and 0 and credits 200 and 100 give 500 -
				// 300 = 200.
				sqlstr += @"with D2 AS (SELECT KR.GLACCOUNTNO, sum(KR.GLDBAMT) - sum(KR.GLCREDAMT) AS SUMMAOSSZEG FROM KONTIRROW KR" + Environment.NewLine;
				sqlstr += @"	inner join" + Environment.NewLine;
				sqlstr += @"(" + Environment.NewLine;
				// The inner join to the distinct fk_azonosito list keeps only account numbers that
				// exist in fokonyv. The month test compares GLCREDMONTH with MONTH(@p_datumtol)
				// alone, with no year part: a start date in month 3 takes rows with GLCREDMONTH 1,
				// 2 and 3.
				sqlstr += @"	SELECT DISTINCT F.fk_azonosito FROM fokonyv F) FA ON KR.GLACCOUNTNO = FA.fk_azonosito WHERE KR.GLFLAG='K' AND KR.GLCREDMONTH <= MONTH(@p_datumtol) GROUP BY KR.GLACCOUNTNO) SELECT" + Environment.NewLine;
				// fkg_id is a correlated subquery giving the smallest fkg_id among tetelek of the
				// same card (KO_ID). Those items must have a fokonyvfelepites level equal to the
				// account's szint, with all their other dimension columns zero or empty. It yields
				// NULL when no such item exists, so the target property must accept null. The same
				// expression opens the other two SELECTs.
				sqlstr += @"	(SELECT MIN(T.fkg_id) FROM tetelek T INNER JOIN fokonyvfelepites FF ON T.fkg_id = FF.fkg_id WHERE FF.szint = FK.szint AND T.fk_ko = K.KO_ID AND T.fk_tl = 0 AND T.fk_vezekod = '' AND T.fk_koltsegkozpont_id = 0 AND T.fk_feladat_id = 0 AND T.fk_ev = 0 AND T.fk_koltsegviselo_id = 0) AS fkg_id," + Environment.NewLine;
				// The opening rows fill per-document columns with constants (zero codes, a fixed
				// year and date, 'TG', empty strings), so their column list lines up with the
				// detail blocks. Only this block carries the D2 sum in startingbalance, and ISNULL
				// turns a missing D2 match into 0.
				sqlstr += @"	'0' as munkaid, null as munkatipus, MUNKATIPUS.MU_FAID as mu_faid, '0' as kapcsolatkod, null as kptipus, KAPCSOLAT.KP_FAID as kp_faid, FK.fl_id as fl_id, 1997 AS ev, 0 AS honap, 0 as nap, 0 as assort, 0 as spec_assort, ARFOLYAMERTEK.ar_id, 'TG' as fejkonyvtetelszam, 0 as fejkonyvtetelsorszam, convert(datetime, '1997-01-01', 20) as datum, convert(datetime, '1997-01-01', 20) as teljesitesdatum, convert(datetime, '1997-01-01', 20) as eszdatum, '' as koltsegviselohely, '' as koltseghely, 0 as ft_azonosito, '' as vonalkod, DEVIZANEM.DN_FAID as dn_faid, 'HU' as MO_kod, isnull(SUM(tetelek.dbeszumma) - SUM(tetelek.kreszumma),0) as egyenleg, isnull(SUM(tetelek.dbeszumma),0) as deviza_dbeszumma, isnull(SUM(tetelek.kreszumma),0) as deviza_kreszumma, CONVERT(NUMERIC(18,2), round((SUM(tetelek.dbszumma) - SUM(tetelek.krszumma)),2)) as forint_egyenleg, isnull(SUM(tetelek.dbszumma),0) as forint_dbszumma, ISNULL(SUM(tetelek.krszumma),0) as forint_krszumma, '' AS rendezesijelleg, FK.fk_logo, FK.fk_azonosito, 0 as titkosnaploFlag, '' as FORRASBIZONYLATAZONOSITO, ' ' as KONYVELESITETEL, isnull(D2.SUMMAOSSZEG,0) as startingbalance" + Environment.NewLine;
				sqlstr += @"FROM  fokonyv FK  " + Environment.NewLine;
				// Items dated before @p_datumtol feed the opening rows. The detail blocks use >=
				// on the same column, so no item is counted on both sides of the split.
				sqlstr += @"inner JOIN  tetelek AS tetelek ON FK.fk_id = tetelek.fk_fokonyvkod AND tetelek.tetel_datum < @p_datumtol  " + Environment.NewLine;
				// foko ties the account to a period, which the WHERE clause checks against
				// @p_idoszakid. TETELFEJ is the item's header and supplies the exchange-rate id
				// joined below.
				sqlstr += @"INNER JOIN foko FO on FK.fk_fokod=FO.fk_kod INNER JOIN TETELFEJ fej ON tetelek.FK_FEJ_ID = fej.FEJ_ID  " + Environment.NewLine;
				// DEVIZANEM supplies dn_faid; an item whose currency code has no penznem row drops
				// out because this is an inner join.
				sqlstr += @"INNER JOIN penznem AS DEVIZANEM ON tetelek.fk_dnkod = DEVIZANEM.pknem" + Environment.NewLine;
				sqlstr += @"INNER JOIN ARFOLYAMERTEK ON fej.fej_ar_id = ARFOLYAMERTEK.AR_ID" + Environment.NewLine;
				sqlstr += @"	inner join" + Environment.NewLine;
				sqlstr += @"(" + Environment.NewLine;
				// The derived table K pairs each keszletkartonkapcsolat kk_id with its
				// KESZLETKARTON row. It exposes the card columns that the optional filters test
				// (AN_ID1..AN_ID3, MU_ID, KP_ID, KP_ID2). Items whose kk_id has no card are
				// dropped by the inner join.
				sqlstr += @"	SELECT kk.kk_id, K.KO_ID, K.KO_SORSZAM, K.AN_ID1, K.AN_ID2, K.AN_ID3, K.KS_ID, K.FL_ID, K.FEL_ID, K.KVH_ID, K.MU_ID, K.KP_ID, K.KP_ID2" + Environment.NewLine;
				sqlstr += @"	FROM keszletkartonkapcsolat kk" + Environment.NewLine;
				sqlstr += @"	INNER JOIN KESZLETKARTON K ON K.KO_ID = kk.KO_ID" + Environment.NewLine;
				sqlstr += @") K ON tetelek.kk_id = K.kk_id" + Environment.NewLine;
				// analitika, kapcsolat and fej_kp are outer joins, so cards without those links
				// stay in the result unless a dimension filter below requires them. fej_kp is the
				// kapcsolat row reached through KP_ID2.
				sqlstr += @"LEFT OUTER JOIN analitika ON K.AN_ID1 = analitika.AN_ID LEFT OUTER JOIN kapcsolat ON K.KP_ID = kapcsolat.KP_ID LEFT OUTER JOIN kapcsolat fej_kp ON K.KP_ID2 = fej_kp.KP_ID" + Environment.NewLine;
				sqlstr += @"	inner join" + Environment.NewLine;
				sqlstr += @"(" + Environment.NewLine;
				// KONTIRROW is wrapped to attach the period of its year through fanev. The WHERE
				// clause later requires that period to equal @p_idoszakid, so an item whose card
				// has no KONTIRROW row in the period is excluded.
				sqlstr += @"	SELECT KONTIRROW.*, fanev.idoszak_id AS fa_idoszak_id" + Environment.NewLine;
				sqlstr += @"	FROM KONTIRROW INNER JOIN fanev ON KONTIRROW.ev = fanev.fa_ev" + Environment.NewLine;
				sqlstr += @") KONTIRROW ON K.kk_id = KONTIRROW.KK_ID" + Environment.NewLine;
				// After WHERE, every appended condition starts with "and", so the optional
				// conditions can be added or left out in any combination without breaking the
				// syntax. tt.BA_ACC links the account to fokonyvtukridat rows, which are narrowed
				// to @p_listakod further down.
				sqlstr += @"LEFT OUTER JOIN munkatipus ON KONTIRROW.MU_ID = munkatipus.MU_ID LEFT OUTER JOIN kapcsolat kp ON KONTIRROW.KP_ID = kp.KP_ID INNER JOIN fokonyvtukridat tt ON FK.fk_azonosito = tt.BA_ACC LEFT OUTER JOIN D2 ON FK.fk_azonosito = D2.GLACCOUNTNO WHERE FO.Idoszak_ID = @p_idoszakid" + Environment.NewLine;
				// Dimension one (mkell): type 1 demands an AN_ID1 on the card and, further down,
				// that its analitika AN_AZONOSITO lies between @p_muntol and @p_munig. Type 2 does
				// the same for MU_ID, with the range applied to munkatipus.mu_azonosito. Any other
				// mtipus value adds no condition for this dimension.
				if (par.mkell && par.mtipus == 1) sqlstr += @"	and K.AN_ID1 is not null" + Environment.NewLine;
				sqlstr += @"--and K.KO_SORSZAM BETWEEN @p_muntol AND @p_munig" + Environment.NewLine;
				if (par.mkell && par.mtipus == 2) sqlstr += @"	and K.MU_ID is not null" + Environment.NewLine;
				sqlstr += @"--and K.KS_ID BETWEEN @p_kstol AND @p_ksig" + Environment.NewLine;
				// Dimension two (khkell) follows the same pattern: type 1 uses AN_ID2 with the
				// koltseghely range on analitika, and type 2 uses KP_ID with the range on
				// kapcsolat.KP_AZONOSITO.
				if (par.khkell && par.khtipus == 1) sqlstr += @"	and K.AN_ID2 is not null" + Environment.NewLine;
				sqlstr += @"--and K.FL_ID BETWEEN @p_flktol AND @p_flkig" + Environment.NewLine;
				if (par.khkell && par.khtipus == 2) sqlstr += @"	and K.KP_ID is not null" + Environment.NewLine;
				sqlstr += @"--and K.FEL_ID BETWEEN @p_feltol AND @p_felig" + Environment.NewLine;
				// Dimension three (kvkell): type 1 uses AN_ID3 with the koltsegviselo range on
				// analitika, and type 2 uses KP_ID2 with the range on fej_kp.KP_AZONOSITO.
				if (par.kvkell && par.kvtipus == 1) sqlstr += @"	and K.AN_ID3 is not null" + Environment.NewLine;
				sqlstr += @"--and ft.ft_azonosito BETWEEN @p_fttol AND @p_ftig" + Environment.NewLine;
				if (par.kvkell && par.kvtipus == 2) sqlstr += @"	and K.KP_ID2 is not null" + Environment.NewLine;
				sqlstr += @"--and K.KVH_ID BETWEEN @p_kvhtol and @p_kvhig" + Environment.NewLine;
				sqlstr += @"--and KONTIRROW.ev BETWEEN @p_evtol AND @p_evig" + Environment.NewLine;
				// BETWEEN includes both ends, so equal from and to codes select exactly that one
				// code.
				if (par.mkell && par.mtipus == 1) sqlstr += @"	and K.AN_ID1 IN (SELECT AN_ID FROM analitika WHERE AN_AZONOSITO BETWEEN @p_muntol AND @p_munig)" + Environment.NewLine;
				// nemaktivmkell keeps a row when its munkatipus has no invalidfrom, or when both
				// invalidfrom and invalidto lie after @p_datumtol. Because munkatipus is
				// outer-joined, a row with no munkatipus at all has a NULL invalidfrom and passes.
				// The flag works independently of mkell and mtipus.
				if (par.nemaktivmkell) sqlstr += @"	and (munkatipus.mu_invalidfrom is null or (munkatipus.mu_invalidfrom>@p_datumtol and munkatipus.mu_invalidto>@p_datumtol))" + Environment.NewLine;
				sqlstr += @"--and KONTIRROW.HONAP BETWEEN @p_honaptol AND @p_honapig" + Environment.NewLine;
				if (par.mkell && par.mtipus == 2) sqlstr += @"	and munkatipus.mu_azonosito BETWEEN @p_muntol AND @p_munig" + Environment.NewLine;
				// Only accounts mapped in fokonyvtukridat to the list code @p_listakod take part.
				sqlstr += @"	and tt.listakod = @p_listakod" + Environment.NewLine;
				// analitika is joined on AN_ID1 only, so AN_ID2 and AN_ID3 are range-checked
				// through IN subqueries on analitika instead of the joined row.
				if (par.khkell && par.khtipus == 1) sqlstr += @"	and K.AN_ID2 IN (SELECT AN_ID FROM analitika WHERE AN_AZONOSITO BETWEEN @p_koltseghelytol AND @p_koltseghelyig)" + Environment.NewLine;
				// The same validity test applies to the kapcsolat row reached through K.KP_ID,
				// switched by nemaktivkhkell.
				if (par.nemaktivkhkell) sqlstr += @"	and (kapcsolat.kp_invalidfrom is null or (kapcsolat.kp_invalidfrom>@p_datumtol and kapcsolat.kp_invalidto>@p_datumtol))" + Environment.NewLine;
				sqlstr += @"--and KONTIRROW.NAP BETWEEN @p_naptol AND @p_napig" + Environment.NewLine;
				if (par.khkell && par.khtipus == 2) sqlstr += @"	and kapcsolat.KP_AZONOSITO BETWEEN @p_koltseghelytol AND @p_koltseghelyig" + Environment.NewLine;
				sqlstr += @"--and KONTIRROW.ASSZORT BETWEEN @p_asszorttol AND @p_asszortig" + Environment.NewLine;
				if (par.kvkell && par.kvtipus == 1) sqlstr += @"	and K.AN_ID3 IN (SELECT AN_ID FROM analitika WHERE AN_AZONOSITO BETWEEN @p_koltsegviselotol AND @p_koltsegviseloig)" + Environment.NewLine;
				// The same validity test applies to the kp row reached through KONTIRROW.KP_ID,
				// switched by nemaktivkvkell.
				if (par.nemaktivkvkell) sqlstr += @"	and (kp.kp_invalidfrom is null or (kp.kp_invalidfrom>@p_datumtol and kp.kp_invalidto>@p_datumtol))" + Environment.NewLine;
				sqlstr += @"--and KONTIRROW.SPEC_ASSZORT BETWEEN @p_specasszorttol AND @p_specasszortig" + Environment.NewLine;
				if (par.kvkell && par.kvtipus == 2) sqlstr += @"	and fej_kp.KP_AZONOSITO BETWEEN @p_koltsegviselotol AND @p_koltsegviseloig" + Environment.NewLine;
				sqlstr += @" and FO.Idoszak_ID =@p_idoszakid" + Environment.NewLine;
				// fa_idoszak_id comes from the fanev join above, so only KONTIRROW rows whose year
				// belongs to the requested period count.
				sqlstr += @"	and KONTIRROW.fa_idoszak_id = @p_idoszakid" + Environment.NewLine;
				sqlstr += @"--and euitem.Is_latszik=1" + Environment.NewLine;
				// The upper bound appears in every block. In the opening block it adds nothing
				// beyond the < @p_datumtol join condition whenever datumig is not earlier than
				// datumtol.
				sqlstr += @"	and tetelek.tetel_datum <= @p_datumig" + Environment.NewLine;
				// Every non-aggregated column in the select list must appear here, which is why
				// D2.SUMMAOSSZEG is grouped on. Each opening row is one combination of card,
				// account level, munkatipus and kapcsolat FAID, fl_id, exchange rate, currency and
				// account.
				sqlstr += @"GROUP BY K.KO_ID, FK.szint, MUNKATIPUS.MU_FAID, KAPCSOLAT.KP_FAID, FK.fl_id, ARFOLYAMERTEK.ar_id, DEVIZANEM.DN_FAID, FK.fk_logo, FK.fk_azonosito, D2.SUMMAOSSZEG" + Environment.NewLine;
				sqlstr += Environment.NewLine;
				// UNION ALL matches columns by position, so every block must list the same columns
				// in the same order with compatible types. The result columns take the first
				// block's aliases, and Database.SqlQuery maps them by name onto fokonyvitorzsertek
				// properties. UNION ALL also keeps duplicate rows.
				sqlstr += @"UNION ALL" + Environment.NewLine;
				sqlstr += Environment.NewLine;

				// The second block yields detail rows for items from @p_datumtol to @p_datumig,
				// grouped per header and card. startingbalance is fixed at 0 here, so only opening
				// rows carry the D2 sum.
				sqlstr += @"SELECT" + Environment.NewLine;
				sqlstr += @"	(SELECT MIN(T.fkg_id) FROM tetelek T INNER JOIN fokonyvfelepites FF ON T.fkg_id = FF.fkg_id WHERE FF.szint = FK.szint AND T.fk_ko = K.KO_ID AND T.fk_tl = 0 AND T.fk_vezekod = '' AND T.fk_koltsegkozpont_id = 0 AND T.fk_feladat_id = 0 AND T.fk_ev = 0 AND T.fk_koltsegviselo_id = 0) AS fkg_id," + Environment.NewLine;
				// Here egyenleg is rounded to two decimals without ISNULL, while the debit and
				// credit sums keep ISNULL so they read 0 rather than NULL.
				sqlstr += @"	KONTIRROW.MU_ID as munkaid, munkatipus.mu_azonosito as munkatipus, MUNKATIPUS.MU_FAID as mu_faid, analitika.AN_AZONOSITO as kapcsolatkod, analitika.AN_MEGNEVEZES as kptipus, KAPCSOLAT.KP_FAID as kp_faid, FK.fl_id as fl_id, KONTIRROW.ev AS ev, KONTIRROW.honap AS honap, KONTIRROW.nap as nap, KONTIRROW.assZORT as assort, KONTIRROW.spec_assZORT as spec_assort, ARFOLYAMERTEK.ar_id, fej_euksz.euk_szla AS fejkonyvtetelszam, fej.fej_id as fejkonyvtetelsorszam, fej.fej_datum as datum, fej.fej_eszamp_teljdat as teljesitesdatum, fej.fej_konyv as eszdatum, fej_kvh.kvh_kod as koltsegviselohely, fej_kh.kh_kod as koltseghely, tetelek.fk_ft_id as ft_azonosito, fej.fej_konyveles_vonalkod as vonalkod, DEVIZANEM.DN_FAID as dn_faid, fej_mo.mo_kod as MO_kod, round((SUM(tetelek.dbeszumma) - SUM(tetelek.kreszumma)),2) as egyenleg, isnull(SUM(tetelek.dbeszumma),0) as deviza_dbeszumma, isnull(SUM(tetelek.kreszumma),0) as deviza_kreszumma, CONVERT(NUMERIC(18,2), round((SUM(tetelek.dbszumma) - SUM(tetelek.krszumma)),2)) as forint_egyenleg, isnull(SUM(tetelek.dbszumma),0) as forint_dbszumma, ISNULL(SUM(tetelek.krszumma),0) as forint_krszumma, NULL AS rendezesijelleg, FK.fk_logo, FK.fk_azonosito, 0 as titkosnaploFlag, fej.FEJ_FORRASBIZ_AZONOSITO as FORRASBIZONYLATAZONOSITO, ' ' as KONYVELESITETEL, 0 as startingbalance" + Environment.NewLine;
				sqlstr += @"FROM  fokonyv FK  " + Environment.NewLine;
				// The >= @p_datumtol here is the complement of the opening block's < test.
				sqlstr += @"INNER JOIN tetelek ON FK.fk_id = tetelek.fk_fokonyvkod AND tetelek.tetel_datum >= @p_datumtol INNER JOIN foko FO ON FK.fk_fokod = FO.fk_kod INNER JOIN TETELFEJ fej ON tetelek.FK_FEJ_ID = fej.FEJ_ID" + Environment.NewLine;
				// These four inner joins require the header to match a koltsegviselohely,
				// koltseghely, euksz and mozgasnem row. Headers lacking a kvh or kh match are
				// picked up by the third block instead.
				sqlstr += @"INNER JOIN koltsegviselohely fej_kvh ON fej.fej_kvh_id = fej_kvh.kvh_id INNER JOIN koltseghely fej_kh ON fej.fej_kh_id = fej_kh.kh_id INNER JOIN euksz fej_euksz ON fej.fej_euksz_id = fej_euksz.euk_id INNER JOIN mozgasnem fej_mo ON fej.fej_mo_id = fej_mo.mo_id" + Environment.NewLine;
				sqlstr += @"INNER JOIN penznem AS DEVIZANEM ON tetelek.fk_dnkod = DEVIZANEM.pknem" + Environment.NewLine;
				sqlstr += @"INNER JOIN ARFOLYAMERTEK ON fej.fej_ar_id = ARFOLYAMERTEK.AR_ID" + Environment.NewLine;
				sqlstr += @"	inner join" + Environment.NewLine;
				sqlstr += @"(" + Environment.NewLine;
				sqlstr += @"	SELECT kk.kk_id, K.KO_ID, K.KO_SORSZAM, K.AN_ID1, K.AN_ID2, K.AN_ID3, K.KS_ID, K.FL_ID, K.FEL_ID, K.KVH_ID, K.MU_ID, K.KP_ID, K.KP_ID2" + Environment.NewLine;
				sqlstr += @"	FROM keszletkartonkapcsolat kk" + Environment.NewLine;
				sqlstr += @"	INNER JOIN KESZLETKARTON K ON K.KO_ID = kk.KO_ID" + Environment.NewLine;
				sqlstr += @") K ON tetelek.kk_id = K.kk_id" + Environment.NewLine;
				sqlstr += @"LEFT OUTER JOIN analitika ON K.AN_ID1 = analitika.AN_ID LEFT OUTER JOIN kapcsolat ON K.KP_ID = kapcsolat.KP_ID LEFT OUTER JOIN kapcsolat fej_kp ON K.KP_ID2 = fej_kp.KP_ID" + Environment.NewLine;
				sqlstr += @"	inner join" + Environment.NewLine;
				sqlstr += @"(" + Environment.NewLine;
				sqlstr += @"	SELECT KONTIRROW.*, fanev.idoszak_id AS fa_idoszak_id" + Environment.NewLine;
				sqlstr += @"	FROM KONTIRROW INNER JOIN fanev ON KONTIRROW.ev = fanev.fa_ev" + Environment.NewLine;
				sqlstr += @") KONTIRROW ON K.kk_id = KONTIRROW.KK_ID" + Environment.NewLine;
				// The WHERE clause below repeats the first block's optional filters line for line,
				// so a change to a filter has to be made in all three blocks.
				sqlstr += @"LEFT OUTER JOIN munkatipus ON KONTIRROW.MU_ID = munkatipus.MU_ID LEFT OUTER JOIN kapcsolat kp ON KONTIRROW.KP_ID = kp.KP_ID INNER JOIN fokonyvtukridat tt ON FK.fk_azonosito = tt.BA_ACC LEFT OUTER JOIN D2 ON FK.fk_azonosito = D2.GLACCOUNTNO WHERE FO.Idoszak_ID = @p_idoszakid" + Environment.NewLine;
				if (par.mkell && par.mtipus == 1) sqlstr += @"	and K.AN_ID1 is not null" + Environment.NewLine;
				sqlstr += @"--and K.KO_SORSZAM BETWEEN @p_muntol AND @p_munig" + Environment.NewLine;
				if (par.mkell && par.mtipus == 2) sqlstr += @"	and K.MU_ID is not null" + Environment.NewLine;
				sqlstr += @"--and K.KS_ID BETWEEN @p_kstol AND @p_ksig" + Environment.NewLine;
				if (par.khkell && par.khtipus == 1) sqlstr += @"	and K.AN_ID2 is not null" + Environment.NewLine;
				sqlstr += @"--and K.FL_ID BETWEEN @p_flktol AND @p_flkig" + Environment.NewLine;
				if (par.khkell && par.khtipus == 2) sqlstr += @"	and K.KP_ID is not null" + Environment.NewLine;
				sqlstr += @"--and K.FEL_ID BETWEEN @p_feltol AND @p_felig" + Environment.NewLine;
				if (par.kvkell && par.kvtipus == 1) sqlstr += @"	and K.AN_ID3 is not null" + Environment.NewLine;
				sqlstr += @"--and ft.ft_azonosito BETWEEN @p_fttol AND @p_ftig" + Environment.NewLine;
				if (par.kvkell && par.kvtipus == 2) sqlstr += @"	and K.KP_ID2 is not null" + Environment.NewLine;
				sqlstr += @"--and K.KVH_ID BETWEEN @p_kvhtol and @p_kvhig" + Environment.NewLine;
				sqlstr += @"--and KONTIRROW.ev BETWEEN @p_evtol AND @p_evig" + Environment.NewLine;
				if (par.mkell && par.mtipus == 1) sqlstr += @"	and K.AN_ID1 IN (SELECT AN_ID FROM analitika WHERE AN_AZONOSITO BETWEEN @p_muntol AND @p_munig)" + Environment.NewLine;
				if (par.nemaktivmkell) sqlstr += @"	and (munkatipus.mu_invalidfrom is null or (munkatipus.mu_invalidfrom>@p_datumtol and munkatipus.mu_invalidto>@p_datumtol))" + Environment.NewLine;
				sqlstr += @"--and KONTIRROW.HONAP BETWEEN @p_honaptol AND @p_honapig" + Environment.NewLine;
				if (par.mkell && par.mtipus == 2) sqlstr += @"	and munkatipus.mu_azonosito BETWEEN @p_muntol AND @p_munig" + Environment.NewLine;
				sqlstr += @"	and tt.listakod = @p_listakod" + Environment.NewLine;
				if (par.khkell && par.khtipus == 1) sqlstr += @"	and K.AN_ID2 IN (SELECT AN_ID FROM analitika WHERE AN_AZONOSITO BETWEEN @p_koltseghelytol AND @p_koltseghelyig)" + Environment.NewLine;
				if (par.nemaktivkhkell) sqlstr += @"	and (kapcsolat.kp_invalidfrom is null or (kapcsolat.kp_invalidfrom>@p_datumtol and kapcsolat.kp_invalidto>@p_datumtol))" + Environment.NewLine;
				sqlstr += @"--and KONTIRROW.NAP BETWEEN @p_naptol AND @p_napig" + Environment.NewLine;
				if (par.khkell && par.khtipus == 2) sqlstr += @"	and kapcsolat.KP_AZONOSITO BETWEEN @p_koltseghelytol AND @p_koltseghelyig" + Environment.NewLine;
				sqlstr += @"--and KONTIRROW.ASSZORT BETWEEN @p_asszorttol AND @p_asszortig" + Environment.NewLine;
				if (par.kvkell && par.kvtipus == 1) sqlstr += @"	and K.AN_ID3 IN (SELECT AN_ID FROM analitika WHERE AN_AZONOSITO BETWEEN @p_koltsegviselotol AND @p_koltsegviseloig)" + Environment.NewLine;
				if (par.nemaktivkvkell) sqlstr += @"	and (kp.kp_invalidfrom is null or (kp.kp_invalidfrom>@p_datumtol and kp.kp_invalidto>@p_datumtol))" + Environment.NewLine;
				sqlstr += @"--and KONTIRROW.SPEC_ASSZORT BETWEEN @p_specasszorttol AND @p_specasszortig" + Environment.NewLine;
				if (par.kvkell && par.kvtipus == 2) sqlstr += @"	and fej_kp.KP_AZONOSITO BETWEEN @p_koltsegviselotol AND @p_koltsegviseloig" + Environment.NewLine;
				sqlstr += @" and FO.Idoszak_ID =@p_idoszakid" + Environment.NewLine;
				sqlstr += @"	and KONTIRROW.fa_idoszak_id = @p_idoszakid" + Environment.NewLine;
				// Unlike the opening block, the detail blocks also restrict the header's euksz and
				// mozgasnem rows to @p_idoszakid.
				sqlstr += @"and fej_euksz.idoszak_id=@p_idoszakid and fej_mo.idoszak_id=@p_idoszakid" + Environment.NewLine;
				sqlstr += @"	and tetelek.tetel_datum <= @p_datumig" + Environment.NewLine;
				// Grouping by the header fields, fej.fej_id among them, keeps one row per header
				// rather than merging documents. kvh_kod and kh_kod come from rows that the inner
				// joins guarantee exist.
				sqlstr += @"GROUP BY K.KO_ID, FK.szint, KONTIRROW.MU_ID, munkatipus.mu_azonosito, MUNKATIPUS.MU_FAID, analitika.AN_AZONOSITO, analitika.AN_MEGNEVEZES, KAPCSOLAT.KP_FAID, FK.fl_id, KONTIRROW.ev, KONTIRROW.honap, KONTIRROW.nap, KONTIRROW.assZORT, KONTIRROW.spec_assZORT, ARFOLYAMERTEK.ar_id, fej_euksz.euk_szla, fej.fej_id, fej.fej_datum, fej.fej_eszamp_teljdat, fej.fej_konyv, fej_kvh.kvh_kod, fej_kh.kh_kod, tetelek.fk_ft_id, fej.fej_konyveles_vonalkod, DEVIZANEM.DN_FAID, fej_mo.mo_kod, FK.fk_logo, FK.fk_azonosito, fej.FEJ_FORRASBIZ_AZONOSITO" + Environment.NewLine;
				sqlstr += Environment.NewLine;
				sqlstr += @"UNION ALL" + Environment.NewLine;
				sqlstr += Environment.NewLine;

				// SELECT ALL behaves exactly like SELECT. The third block has the same columns as
				// the second and catches headers that lack a koltsegviselohely or koltseghely
				// match.
				sqlstr += @"SELECT ALL" + Environment.NewLine;
				sqlstr += @"	(SELECT MIN(T.fkg_id) FROM tetelek T INNER JOIN fokonyvfelepites FF ON T.fkg_id = FF.fkg_id WHERE FF.szint = FK.szint AND T.fk_ko = K.KO_ID AND T.fk_tl = 0 AND T.fk_vezekod = '' AND T.fk_koltsegkozpont_id = 0 AND T.fk_feladat_id = 0 AND T.fk_ev = 0 AND T.fk_koltsegviselo_id = 0) AS fkg_id," + Environment.NewLine;
				sqlstr += @"	KONTIRROW.MU_ID as munkaid, munkatipus.mu_azonosito as munkatipus, MUNKATIPUS.MU_FAID as mu_faid, analitika.AN_AZONOSITO as kapcsolatkod, analitika.AN_MEGNEVEZES as kptipus, KAPCSOLAT.KP_FAID as kp_faid, FK.fl_id as fl_id, KONTIRROW.ev AS ev, KONTIRROW.honap AS honap, KONTIRROW.nap as nap, KONTIRROW.assZORT as assort, KONTIRROW.spec_assZORT as spec_assort, ARFOLYAMERTEK.ar_id, fej_euksz.euk_szla AS fejkonyvtetelszam, fej.fej_id as fejkonyvtetelsorszam, fej.fej_datum as datum, fej.fej_eszamp_teljdat as teljesitesdatum, fej.fej_konyv as eszdatum, fej_kvh.kvh_kod as koltsegviselohely, fej_kh.kh_kod as koltseghely, tetelek.fk_ft_id as ft_azonosito, fej.fej_konyveles_vonalkod as vonalkod, DEVIZANEM.DN_FAID as dn_faid, fej_mo.mo_kod as MO_kod, round((SUM(tetelek.dbeszumma) - SUM(tetelek.kreszumma)),2) as egyenleg, isnull(SUM(tetelek.dbeszumma),0) as deviza_dbeszumma, isnull(SUM(tetelek.kreszumma),0) as deviza_kreszumma, CONVERT(NUMERIC(18,2), round((SUM(tetelek.dbszumma) - SUM(tetelek.krszumma)),2)) as forint_egyenleg, isnull(SUM(tetelek.dbszumma),0) as forint_dbszumma, ISNULL(SUM(tetelek.krszumma),0) as forint_krszumma, NULL AS rendezesijelleg, FK.fk_logo, FK.fk_azonosito, 0 as titkosnaploFlag, fej.FEJ_FORRASBIZ_AZONOSITO as FORRASBIZONYLATAZONOSITO, ' ' as KONYVELESITETEL, 0 as startingbalance" + Environment.NewLine;
				// koltsegviselohely and koltseghely are outer joins here, so their codes come
				// through as NULL when the header's id has no match.
				sqlstr += @"FROM fokonyv FK INNER JOIN tetelek ON FK.fk_id = tetelek.fk_fokonyvkod AND tetelek.tetel_datum >= @p_datumtol INNER JOIN foko FO ON FK.fk_fokod = FO.fk_kod INNER JOIN TETELFEJ fej ON tetelek.FK_FEJ_ID = fej.FEJ_ID LEFT OUTER JOIN koltsegviselohely fej_kvh ON fej.fej_kvh_id = fej_kvh.kvh_id LEFT OUTER JOIN koltseghely fej_kh ON fej.fej_kh_id = fej_kh.kh_id INNER JOIN euksz fej_euksz ON fej.fej_euksz_id = fej_euksz.euk_id INNER JOIN mozgasnem fej_mo ON fej.fej_mo_id = fej_mo.mo_id" + Environment.NewLine;
				sqlstr += @"INNER JOIN penznem AS DEVIZANEM ON tetelek.fk_dnkod = DEVIZANEM.pknem" + Environment.NewLine;
				sqlstr += @"INNER JOIN ARFOLYAMERTEK ON fej.fej_ar_id = ARFOLYAMERTEK.AR_ID" + Environment.NewLine;
				sqlstr += @"	inner join" + Environment.NewLine;
				sqlstr += @"(" + Environment.NewLine;
				sqlstr += @"	SELECT kk.kk_id, K.KO_ID, K.KO_SORSZAM, K.AN_ID1, K.AN_ID2, K.AN_ID3, K.KS_ID, K.FL_ID, K.FEL_ID, K.KVH_ID, K.MU_ID, K.KP_ID, K.KP_ID2" + Environment.NewLine;
				sqlstr += @"	FROM keszletkartonkapcsolat kk" + Environment.NewLine;
				sqlstr += @"	INNER JOIN KESZLETKARTON K ON K.KO_ID = kk.KO_ID" + Environment.NewLine;
				sqlstr += @") K ON tetelek.kk_id = K.kk_id" + Environment.NewLine;
				sqlstr += @"LEFT OUTER JOIN analitika ON K.AN_ID1 = analitika.AN_ID LEFT OUTER JOIN kapcsolat ON K.KP_ID = kapcsolat.KP_ID LEFT OUTER JOIN kapcsolat fej_kp ON K.KP_ID2 = fej_kp.KP_ID" + Environment.NewLine;
				sqlstr += @"	inner join" + Environment.NewLine;
				sqlstr += @"(" + Environment.NewLine;
				sqlstr += @"	SELECT KONTIRROW.*, fanev.idoszak_id AS fa_idoszak_id" + Environment.NewLine;
				sqlstr += @"	FROM KONTIRROW INNER JOIN fanev ON KONTIRROW.ev = fanev.fa_ev" + Environment.NewLine;
				sqlstr += @") KONTIRROW ON K.kk_id = KONTIRROW.KK_ID" + Environment.NewLine;
				sqlstr += @"LEFT OUTER JOIN munkatipus ON KONTIRROW.MU_ID = munkatipus.MU_ID LEFT OUTER JOIN kapcsolat kp ON KONTIRROW.KP_ID = kp.KP_ID INNER JOIN fokonyvtukridat tt ON FK.fk_azonosito = tt.BA_ACC LEFT OUTER JOIN D2 ON FK.fk_azonosito = D2.GLACCOUNTNO WHERE FO.Idoszak_ID = @p_idoszakid" + Environment.NewLine;
				if (par.mkell && par.mtipus == 1) sqlstr += @"	and K.AN_ID1 is not null" + Environment.NewLine;
				sqlstr += @"--and K.KO_SORSZAM BETWEEN @p_muntol AND @p_munig" + Environment.NewLine;
				if (par.mkell && par.mtipus == 2) sqlstr += @"	and K.MU_ID is not null" + Environment.NewLine;
				sqlstr += @"--and K.KS_ID BETWEEN @p_kstol AND @p_ksig" + Environment.NewLine;
				if (par.khkell && par.khtipus == 1) sqlstr += @"	and K.AN_ID2 is not null" + Environment.NewLine;
				sqlstr += @"--and K.FL_ID BETWEEN @p_flktol AND @p_flkig" + Environment.NewLine;
				if (par.khkell && par.khtipus == 2) sqlstr += @"	and K.KP_ID is not null" + Environment.NewLine;
				sqlstr += @"--and K.FEL_ID BETWEEN @p_feltol AND @p_felig" + Environment.NewLine;
				if (par.kvkell && par.kvtipus == 1) sqlstr += @"	and K.AN_ID3 is not null" + Environment.NewLine;
				sqlstr += @"--and ft.ft_azonosito BETWEEN @p_fttol AND @p_ftig" + Environment.NewLine;
				if (par.kvkell && par.kvtipus == 2) sqlstr += @"	and K.KP_ID2 is not null" + Environment.NewLine;
				sqlstr += @"--and K.KVH_ID BETWEEN @p_kvhtol and @p_kvhig" + Environment.NewLine;
				sqlstr += @"--and KONTIRROW.ev BETWEEN @p_evtol AND @p_evig" + Environment.NewLine;
				if (par.mkell && par.mtipus == 1) sqlstr += @"	and K.AN_ID1 IN (SELECT AN_ID FROM analitika WHERE AN_AZONOSITO BETWEEN @p_muntol AND @p_munig)" + Environment.NewLine;
				if (par.nemaktivmkell) sqlstr += @"	and (munkatipus.mu_invalidfrom is null or (munkatipus.mu_invalidfrom>@p_datumtol and munkatipus.mu_invalidto>@p_datumtol))" + Environment.NewLine;
				sqlstr += @"--and KONTIRROW.HONAP BETWEEN @p_honaptol AND @p_honapig" + Environment.NewLine;
				if (par.mkell && par.mtipus == 2) sqlstr += @"	and munkatipus.mu_azonosito BETWEEN @p_muntol AND @p_munig" + Environment.NewLine;
				sqlstr += @"	and tt.listakod = @p_listakod" + Environment.NewLine;
				if (par.khkell && par.khtipus == 1) sqlstr += @"	and K.AN_ID2 IN (SELECT AN_ID FROM analitika WHERE AN_AZONOSITO BETWEEN @p_koltseghelytol AND @p_koltseghelyig)" + Environment.NewLine;
				if (par.nemaktivkhkell) sqlstr += @"	and (kapcsolat.kp_invalidfrom is null or (kapcsolat.kp_invalidfrom>@p_datumtol and kapcsolat.kp_invalidto>@p_datumtol))" + Environment.NewLine;
				sqlstr += @"--and KONTIRROW.NAP BETWEEN @p_naptol AND @p_napig" + Environment.NewLine;
				if (par.khkell && par.khtipus == 2) sqlstr += @"	and kapcsolat.KP_AZONOSITO BETWEEN @p_koltseghelytol AND @p_koltseghelyig" + Environment.NewLine;
				sqlstr += @"--and KONTIRROW.ASSZORT BETWEEN @p_asszorttol AND @p_asszortig" + Environment.NewLine;
				if (par.kvkell && par.kvtipus == 1) sqlstr += @"	and K.AN_ID3 IN (SELECT AN_ID FROM analitika WHERE AN_AZONOSITO BETWEEN @p_koltsegviselotol AND @p_koltsegviseloig)" + Environment.NewLine;
				if (par.nemaktivkvkell) sqlstr += @"	and (kp.kp_invalidfrom is null or (kp.kp_invalidfrom>@p_datumtol and kp.kp_invalidto>@p_datumtol))" + Environment.NewLine;
				sqlstr += @"--and KONTIRROW.SPEC_ASSZORT BETWEEN @p_specasszorttol AND @p_specasszortig" + Environment.NewLine;
				if (par.kvkell && par.kvtipus == 2) sqlstr += @"	and fej_kp.KP_AZONOSITO BETWEEN @p_koltsegviselotol AND @p_koltsegviseloig" + Environment.NewLine;
				sqlstr += @" and FO.Idoszak_ID =@p_idoszakid" + Environment.NewLine;
				sqlstr += @"	and KONTIRROW.fa_idoszak_id = @p_idoszakid" + Environment.NewLine;
				sqlstr += @"and fej_euksz.idoszak_id=@p_idoszakid and fej_mo.idoszak_id=@p_idoszakid" + Environment.NewLine;
				sqlstr += @"	and tetelek.tetel_datum <= @p_datumig" + Environment.NewLine;
				// This condition makes the third block disjoint from the second, which needs both
				// kvh and kh rows through its inner joins. Example: a header with a kvh match but
				// no kh match fails the second block and passes here, with koltseghely NULL.
				sqlstr += @"	and (fej_kvh.kvh_id is null or fej_kh.kh_id is null)" + Environment.NewLine;
				sqlstr += @"--and euitem.Is_latszik=1" + Environment.NewLine;
				sqlstr += @"GROUP BY" + Environment.NewLine;
				// NULL kvh_kod or kh_kod values fall into one group, since GROUP BY treats NULLs
				// as equal.
				sqlstr += @"	K.KO_ID, FK.szint, KONTIRROW.MU_ID, munkatipus.mu_azonosito, MUNKATIPUS.MU_FAID, analitika.AN_AZONOSITO, analitika.AN_MEGNEVEZES, KAPCSOLAT.KP_FAID, FK.fl_id, KONTIRROW.ev, KONTIRROW.honap, KONTIRROW.nap, KONTIRROW.assZORT, KONTIRROW.spec_assZORT, ARFOLYAMERTEK.ar_id, fej_euksz.euk_szla, fej.fej_id, fej.fej_datum, fej.fej_eszamp_teljdat, fej.fej_konyv, fej_kvh.kvh_kod, fej_kh.kh_kod, tetelek.fk_ft_id, fej.fej_konyveles_vonalkod, DEVIZANEM.DN_FAID, fej_mo.mo_kod, FK.fk_logo, FK.fk_azonosito, fej.FEJ_FORRASBIZ_AZONOSITO" + Environment.NewLine;
				// ORDER BY sorts the whole union and uses output aliases, because the blocks alias
				// different source columns to the same names. Within one account the opening rows
				// carry the constant early datum, so they come before detail rows dated later.
				sqlstr += @"ORDER BY fk_azonosito, datum" + Environment.NewLine;
				// The parameter names have no @ prefix; SqlClient matches them to the @-names in
				// the text. Every parameter is passed even when its filter line was not added, and
				// unused ones are ignored by SQL Server. The SqlParameter objects are created new
				// on every call because one instance cannot be attached to two commands.
				// @p_idoszakid is taken from par.idoszak_azonosito.
				System.Data.Entity.Infrastructure.DbRawSqlQuery<fokonyvitorzsertek> list = wkdcloc.Database.SqlQuery<fokonyvitorzsertek>(sqlstr
				   , new System.Data.SqlClient.SqlParameter("p_datumtol", par.datumtol)
				   , new System.Data.SqlClient.SqlParameter("p_datumig", par.datumig)
				  , new System.Data.SqlClient.SqlParameter("p_muntol", par.munkszamtol)
					, new System.Data.SqlClient.SqlParameter("p_munig", par.munkszamig)
					, new System.Data.SqlClient.SqlParameter("p_koltseghelytol", par.koltseghelytol)
					, new System.Data.SqlClient.SqlParameter("p_koltseghelyig", par.koltseghelyig)
					, new System.Data.SqlClient.SqlParameter("p_koltsegviselotol", par.koltsegviselotol)
					, new System.Data.SqlClient.SqlParameter("p_koltsegviseloig", par.koltsegviseloig)
					, new System.Data.SqlClient.SqlParameter("p_listakod", par.listakod)
					, new System.Data.SqlClient.SqlParameter("p_idoszakid", par.idoszak_azonosito)
					);
				// DbRawSqlQuery is deferred, so the SQL runs here against wkdcloc and database
				// errors surface from this call. ToList materializes all rows into a new list on
				// each call.
				return list.ToList();
			}
		}

		#endregion fokonyvitorzsertek


	}





	#endregion naplodataprovider




}
