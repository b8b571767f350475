/*
 * Keeps the apeh_ael rows and their sorrend ordering key in the database through Entity Framework,
 * and supplies a fixed list of Fuggvenyek entries. Apeh_ael_ujmodi and Apeh_ael_del open a context
 * with prgvar.EFConnectionString. Apeh_ael_atsorszamoz and BevallasTorol use ConnString and wrap
 * their changes in an explicit transaction. Each database method catches any exception and returns
 * false, so callers learn only success or failure. Renumbering spaces sorrend values 10 apart,
 * which leaves room for the midpoint placement that the insert path uses.
 */
using System;
using System.Data.Entity;
using System.Linq;
using System.Data;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data.Odbc;
using System.Windows.Controls;
using System.Runtime.CompilerServices;

namespace naplodotnet
{
	public partial class naplodataprovider
	{
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Apeh_ael_ujmodi(apeh_ael adat, int inserthezid)
        {
            // Sort key given to a new row when no row to insert after is named.
            int alapertek = 10;
            try
            {
                using (kontirdataEntities dbcont = new kontirdataEntities(prgvar.EFConnectionString))
                {
					decimal hasz1;
                    // An azon of 0 marks a new row to insert; any other value updates the existing
                    // row with that azon.
                    if (adat.azon == 0)
					{
						if (inserthezid != 0)
						{
							// Looks up the sorrend of the row to insert after. If no row has that
							// azon, the null result converts to 0.
							decimal hasz2 = Convert.ToDecimal((from x in dbcont.apeh_ael
															   where x.azon == inserthezid
															   select (decimal?)x.sorrend).FirstOrDefault());

							// Finds the next sorrend above hasz2 within the same nyomtip_azon; 0
							// means no following row was found.
							hasz1 = Convert.ToDecimal((from x in dbcont.apeh_ael
															   where x.sorrend > hasz2 && x.nyomtip_azon == adat.nyomtip_azon
															   orderby x.sorrend
															   select (decimal?)x.sorrend).FirstOrDefault());

							// The new row goes halfway between its neighbours, or 10 past the last
							// row. Example: hasz2 = 20 and next = 30 gives 25; hasz2 = 20 with no
							// next row gives 30.
							adat.sorrend = (hasz1 != 0 ? (hasz2 + hasz1) / 2 : hasz2 + 10);
						}
						else
						{
							adat.sorrend = alapertek;
						}

						dbcont.apeh_ael.Add(adat);
					}
					else
					{
						// Copies only the listed fields onto the stored row, so nyomtip_azon keeps
						// its stored value. If no row matches, nothing changes and the method
						// still returns true.
						foreach (apeh_ael x1 in (from x in dbcont.apeh_ael
                                                    where x.azon == adat.azon
                                                    select x))
                        {
							x1.afakulcsok = adat.afakulcsok;
							x1.ertekesit = adat.ertekesit;
							x1.gyujtokodok = adat.gyujtokodok;
							x1.megnevezes = adat.megnevezes;
							x1.nemkellafa = adat.nemkellafa;
							x1.sorfajta = adat.sorfajta;
							x1.sorrend = adat.sorrend;
                        }
                    }
					// Saves either the added row or the updated fields in one call.
					dbcont.SaveChanges();
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Apeh_ael_atsorszamoz(string nynev)
		{
            decimal alapertek = 10;
            // The context is created outside try, so the finally block can close its connection
            // whatever happens.
            kontirdataEntities dbcont = new kontirdataEntities(ConnString);
            DbContextTransaction tran = null;
            try
			{
                // The connection is opened before the transaction starts, so the transaction and
                // SaveChanges run on the same open connection.
                dbcont.Database.Connection.Open();
                tran = dbcont.Database.BeginTransaction();

                // Walks the rows of one nyomtip_azon in their current order and rewrites sorrend
                // as 10, 20, 30 and so on, keeping the order but restoring even gaps.
                foreach (apeh_ael x in (from x in dbcont.apeh_ael
                                        where x.nyomtip_azon == nynev
                                        orderby x.sorrend
                                        select x))
                {
                    x.sorrend = alapertek;
                    alapertek = alapertek + 10;
                }

                dbcont.SaveChanges();

				tran.Commit();

                return true;
			}
			catch
			{
                // tran is still null if opening the connection or starting the transaction failed,
                // so there is nothing to roll back.
                if (tran != null)
                    tran.Rollback();

                return false;
			}
            finally
			{
                if (dbcont.Database.Connection.State == System.Data.ConnectionState.Open)
                    dbcont.Database.Connection.Close();
			}
		}

        /// <summary>
        /// Removes the row with the given azon. If nothing matches, it saves no changes and returns
        /// true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Apeh_ael_del(int id)
        {
            try
            {
                using (kontirdataEntities dbcont = new kontirdataEntities(prgvar.EFConnectionString))
                {
                    foreach (apeh_ael x in (from x in dbcont.apeh_ael
                                               where x.azon == id
                                               select x))
                    {
                        dbcont.apeh_ael.Remove(x);
                    }
                    dbcont.SaveChanges();
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool BevallasTorol(string nynev)
        {
            kontirdataEntities dbcont = new kontirdataEntities(ConnString);
            DbContextTransaction tran = null;

            try
			{
                dbcont.Database.Connection.Open();
                tran = dbcont.Database.BeginTransaction();

                // Removes the matching rows from apeh_ael, apeh_nyo and apeh_nyt. Because all
                // three go in one SaveChanges inside the transaction, either all of them are
                // deleted or none are.
                foreach (apeh_ael r in (from x in dbcont.apeh_ael
                                           where x.nyomtip_azon == nynev
                                           select x))
                {
                    dbcont.apeh_ael.Remove(r);
                }

                foreach (apeh_nyo r in (from x in dbcont.apeh_nyo
                                           where x.nyomtip_azon == nynev
                                           select x))
                {
                    dbcont.apeh_nyo.Remove(r);
                }

                foreach (apeh_nyt r in (from x in dbcont.apeh_nyt
                                           where x.nyomtip_azon == nynev
                                           select x))
                {
                    dbcont.apeh_nyt.Remove(r);
                }

                dbcont.SaveChanges();
                tran.Commit();

                return true;
			}
            catch
			{
                if (tran != null)
                    tran.Rollback();

                return false;
			}
            finally
			{
                if (dbcont.Database.Connection.State == System.Data.ConnectionState.Open)
                    dbcont.Database.Connection.Close();
			}
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<Fuggvenyek> GetAllFuggvenyek()
        {
            // Builds a new list of ten fixed entries on each call, so callers can change the
            // returned list without affecting later calls.
            List<Fuggvenyek> lista = new List<Fuggvenyek>();
            lista.Add(new Fuggvenyek { valt_nev = "=NAP(EV; HO; ÉV-HÓ)", valt_label = "Azon a napon pozitív ez az adat." });
            lista.Add(new Fuggvenyek { valt_nev = "=NAP(HO; HE; HÓ-HÉ)", valt_label = "Azon a napon pozitív ez az adat." });
            lista.Add(new Fuggvenyek { valt_nev = "=NAP(EV; NE; ÉV-NÉ)", valt_label = "Azon a napon pozitív ez az adat." });
            lista.Add(new Fuggvenyek { valt_nev = "=NAP(EV; ME; ÉV-MÉ)", valt_label = "Azon a napon pozitív ez az adat." });
            lista.Add(new Fuggvenyek { valt_nev = "=NAP(EV; ME; UTOLSÓ)", valt_label = "Azon a napon pozitív ez az adat." });
            lista.Add(new Fuggvenyek { valt_nev = "=NAP(EV; HO)", valt_label = "Azon a napon pozitív ez az adat." });
            lista.Add(new Fuggvenyek { valt_nev = "=ÉVE;HÓNAP;max(INT(Hóov/kettő);egy)", valt_label = "Átlagos istmeretterjesztő adók" });
            lista.Add(new Fuggvenyek { valt_nev = "=ÉVE;HÓNAP;INT((HÓ&*&HÓ&+&egy)/kettő)", valt_label = "Havi önkénteses pénztár" });
            lista.Add(new Fuggvenyek { valt_nev = "=ÉVE;HÓNAP;HÓ-tenodik", valt_label = "Számított érték" });
            lista.Add(new Fuggvenyek { valt_nev = "=ÉVE;HÓNAP;ÉV-HÓ", valt_label = "Számított érték" });

            return lista;
        }
    }
}
