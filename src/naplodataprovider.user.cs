/*
 * Manages user accounts, user rights, per-user and per-period profile settings, security codes and
 * one XML data import against the kontirdataEntities database. Some methods open their own context
 * from ConnString and wrap the work in an explicit transaction; the others use the shared wkdc
 * context and save straight away. UserJogokKiolvas builds the rights list that JogokWrite later
 * stores, with the flag van marking each granted right. Profile reads fall back to a fixed JSON
 * default whenever nothing usable is stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;
using System.Text.RegularExpressions;

namespace naplodotnet
{
	public partial class naplodataprovider
	{

		/// <summary>
		/// newormodi picks the action: 0 adds the user, 1 copies the editable fields onto the
		/// stored row, and 2 deletes the user only when no other table references them. Any other
		/// value changes nothing. For 2 the result is 1 if the user was deleted and 0 if kept.
		/// Otherwise it returns adat.kruserid, and it returns -1 on any exception.
		/// </summary>
		public int UserMuv(kruser adat, Int16 newormodi )
		{
			try
			{
				Nullable<Int16> npel = 0;
				kontirdataEntities wkdc = new kontirdataEntities( this.ConnString);
				if (newormodi == 0)
				{
					adat.jelszo = IsNull ( adat.jelszo ); 
					wkdc.kruser.Add(adat);
				}
				if (newormodi == 1)
				{
					var query1 = wkdc.kruser.Where( a => a.kruserid == adat.kruserid);
					foreach (var item in query1)
					{
						item.accnev = adat.accnev;
						item.biztszint = adat.biztszint;
						item.email = adat.email;
						item.jelszo = IsNull(adat.jelszo);
						item.krusergroupid = adat.krusergroupid;
						item.krusernev = adat.krusernev;
						item.mobilszam = adat.mobilszam;
						item.userprofile = adat.userprofile;
						item.ervveg = adat.ervveg;
					}
				}

				if (newormodi == 2)
				{
					npel = 0;
					// A user still named in a table with a kruserid column (kruser itself aside) is kept.
					string SqlQ = "select TABLE_NAME from INFORMATION_SCHEMA.COLUMNS where COLUMN_NAME = 'kruserid'";
					IEnumerable<string> query2 =  wkdc.Database.SqlQuery<string>( SqlQ );
					int szamlalo = 0;
					// References are summed over every table that has a kruserid column. For
					// example, counts of 0 and 3 give szamlalo 3, so the user is kept.
					foreach (var tablanev in query2.Where(t => t != "kruser"))
					{
						string SqlQx = "select count(*) as num from " + tablanev + " where kruserid = " + adat.kruserid.ToString();
						IEnumerable<int> query3 = wkdc.Database.SqlQuery<int>( SqlQx);
						foreach (var item in query3)
						{
							szamlalo += item;
						}
					}
					if (szamlalo == 0)
					{
						var query4 = wkdc.kruser.Where( a => a.kruserid== adat.kruserid);
						foreach (var item in query4)
						{
							wkdc.kruser.Remove(item);
						}
						npel = 1;
					}
				}

				wkdc.SaveChanges();

				if (newormodi == 2 ) return Convert.ToInt32(npel);
				return adat.kruserid;

			}


			catch 
			{
				return -1;
			}
		}

		/// <summary>
		/// The candidate list holds every row of ujogok.Jogok whose fourth column contains 'e', 'a'
		/// or 'd'. Columns 0, 1 and 2 give the name, the code and the pager value. User 1 is
		/// granted every right. Other users are marked from their kruserjog rows by matching jogkod
		/// to jog. The result is sorted by name.
		/// </summary>
		public List<UserJog> UserJogokKiolvas(  int uid )
		{
			List < UserJog > lista1 = new List<UserJog> ();
			string testvalue = string.Empty;
			for (int i = 0; i < ujogok.Jogok.GetLength(0); i++)
			{
				testvalue = ujogok.Jogok[i, 3].Trim();
				if (testvalue.IndexOf('e') >= 0 || testvalue.IndexOf('a') >= 0 || testvalue.IndexOf('d') >= 0)
				{
					UserJog newrow1 = new UserJog();
					newrow1.jognev = ujogok.Jogok[i, 0].Trim();
					newrow1.jogkod = Convert.ToInt16(ujogok.Jogok[i, 1].Trim());
					newrow1.pager = Convert.ToInt16(ujogok.Jogok[i, 2].Trim());
					lista1.Add(newrow1);
				}
			}

			if (  uid != 1)
			{
				List<kruserjog> lista2 = new List<kruserjog>();
				lista2 = wkdc.kruserjog.Where(a => a.kruserid == uid).ToList();
				foreach (var item2 in lista2)
				{
					foreach (var item3 in lista1)
					{
						// If several kruserjog rows share a code, the dates of the last one win.
						if (item3.jogkod == item2.jog)
						{
							item3.van = true;
							item3.ervkezd = (DateTime)item2.ervkezd;
							item3.ervveg = Convert.ToDateTime(item2.ervveg);

						}
					}
				}
				foreach (var item4 in lista1)
				{
					// Rights with no stored start date get today's date at midnight. The string
					// round trip drops the time of day.
					if (item4.ervkezd == DateTime.MinValue)
					{
						item4.ervkezd = Convert.ToDateTime(DateTime.Now.ToString("yyyy.MM.dd"));
					}
				}
			}
			else
			{
				foreach (var item4 in lista1)
				{
					item4.van = true;
				}

			}

			lista1 = lista1.OrderBy(a => a.jognev).ToList();
			return lista1;
		}


		/// <summary>
		/// Replaces the user's whole rights set. All existing kruserjog rows are removed, then one
		/// row is added for each entry with van set. Both steps share one transaction, so after a
		/// failure the old rows are rolled back and the method returns false.
		/// </summary>
		public bool JogokWrite( List<UserJog> jogok, int uid )
		{
			kontirdataEntities wkdc = new kontirdataEntities(ConnString);
			System.Data.Entity.DbContextTransaction transaction = null;
			try
			{
				wkdc.Database.Connection.Open();
				transaction = wkdc.Database.BeginTransaction();
				var query = wkdc.kruserjog.Where(a => a.kruserid == uid );
				foreach (var item in query)
				{
					wkdc.kruserjog.Remove(item);
				}
				foreach (var item2 in jogok)
				{
					if (item2.van == true)
					{
						kruserjog ujjog = new kruserjog();
						ujjog.kruserid = uid;
						ujjog.jog = item2.jogkod;
						// DateTime.MinValue means no date was set, so the column keeps its
						// default.
						if (item2.ervkezd != DateTime.MinValue)  ujjog.ervkezd = item2.ervkezd;
						if (item2.ervveg != DateTime.MinValue) ujjog.ervveg = item2.ervveg;

						wkdc.kruserjog.Add(ujjog);
					}
				}
				wkdc.SaveChanges();
				transaction.Commit();
				return true;
			}

			catch 
			{
				if (transaction != null) transaction.Rollback();
				return false;
			}

			finally
			{
				if (wkdc.Database.Connection.State == System.Data.ConnectionState.Open) wkdc.Database.Connection.Close();
			}
		}


		/// <summary>
		/// The stored procedure reports its outcome through the output parameter retval. The change
		/// counts as successful only when that value is 1.
		/// </summary>
		public bool PasswordModi( int uid, string passwold, string passwnew  )
		{
			Int16 retVal = 0 ;
			var val = new System.Data.Entity.Core.Objects.ObjectParameter("retval", typeof(Int16));
			wkdc.passwordmodi(uid, passwold, IsNull(passwnew), val );
			retVal = Convert.ToInt16 (val.Value);
			return (retVal == 1 );
		}


		//user profil lekerese
		public string UserParamKiolvas (kontirdataEntities _wkdc,  int uid )
		{
			try
			{
				// A caller can pass its own context. Passing null uses the shared one.
				kontirdataEntities  wkdc = _wkdc ?? this.wkdc;
				var retVal = @"{""befalkepernyoid"": 0,""penzugyikepernyoid"": 0}";
				List<kruser > lista1 = new List<kruser>();
				lista1 = wkdc.kruser.Where(a => a.kruserid == uid).ToList();
				// With no matching row, an empty profile or an exception, the caller gets the
				// default JSON with both screen ids set to 0.
				if (lista1.Count() > 0) retVal = lista1[0].userprofile;
				if (string.IsNullOrEmpty(retVal)) retVal = @"{""befalkepernyoid"": 0,""penzugyikepernyoid"": 0}";
				return retVal;
			}
			catch 
			{
				return @"{""befalkepernyoid"": 0,""penzugyikepernyoid"": 0}";
			}
		}

		/// <summary>
		/// Saves the profile on the shared context and then reads it back through that same
		/// context. The caller therefore gets the stored value, or the default JSON if the stored
		/// one is empty.
		/// </summary>
		public string UserParamModi(int uid, string param )
		{
			var query = wkdc.kruser.Where(a => a.kruserid == uid );
			foreach (var item in query)
			{
				item.userprofile = param;
			}
			wkdc.SaveChanges();
			return UserParamKiolvas( wkdc, uid );
		}


		public bool UserbiztkodModi(int uid )
		{
			try
			{
				var query = wkdc.kruser.Where(a => a.kruserid == uid);
				foreach (var item in query)
				{
					// The "N" format gives 32 hex digits with no hyphens. generalva records when
					// the code was created.
					item.biztkod = Guid.NewGuid().ToString("N");
					item.generalva = DateTime.Now;
				}
				wkdc.SaveChanges();
				return true;
			}
			catch 
			{
				return false;
			}
		}



		/// <summary>
		/// Clears both the code and its timestamp. Returns false if saving throws.
		/// </summary>
		public bool UserbiztkodDel(int uid)
		{
			try
			{
				var query = wkdc.kruser.Where(a => a.kruserid == uid);
				foreach (var item in query)
				{
					item.biztkod = null;
					item.generalva = null;
				}
				wkdc.SaveChanges();
				return true;
			}
			catch 
			{
				return false;
			}
		}

		public List<apeh_agy> GetAllAfagyujto()
		{
			return wkdc.apeh_agy.OrderBy(a => a.gyujto_kod).ToList();
		}


		bool EgyAfagyujtoadatkiolvas( kontirdataEntities  _wkdcx, string agy, ref apeh_agy adat)
		{
			kontirdataEntities wkdcx = _wkdcx ?? wkdc;
			try
			{
				// gyujto_kod is reset first, so an empty code after the call means nothing matched
				// or agy was empty. If several rows match, the last one is kept.
				adat.gyujto_kod = "";
				if (! string.IsNullOrEmpty(agy))
				{
					var query = wkdcx.apeh_agy.Where(a => a.gyujto_kod == agy);
					foreach (var item in query)
					{
						adat.gyujto_kod = item.gyujto_kod;
						adat.megnevezes = item.megnevezes;
					}
				}
				return true;

			}
			catch 
			{
				return false;
			}
		}

		public bool AixConvertAndImport(string filename, ref string err)
		{
			System.Xml.XmlDocument document = new System.Xml.XmlDocument();
			// With no resolver, the load does not fetch external resources.
			document.XmlResolver = null;
			document.Load(filename);
			string sxml = document.InnerXml;
			// Tags are lowercased and the declaration, default namespace and the listed attribute
			// texts are stripped. After that, Elements("reporttable") and the other lookups match
			// on plain lowercase names.
			sxml = strproc.LowerCaseTags(sxml);
			sxml = Regex.Replace(sxml, @"^\s*<\?xml[^>]*\?>", ""); // XmlReader class is sensitive to this field in any xml tag
			sxml = Regex.Replace(sxml, @"\s+xmlns\s*=\s*(""[^""]*""|'[^']*')", ""); // XmlReader class is sensitive to this field in any xml tag
			sxml = sxml.Replace(" AixExchange", ""); // XmlReader class is sensitive to this field in any xml tag
			sxml = sxml.Replace(" version=", ""); // XmlReader class is sensitive to this field in any xml tag
			sxml = sxml.Replace(" encoding=", ""); // XmlReader class is sensitive to this field in any xml tag

			var xmlfile = System.Xml.Linq.XElement.Parse(sxml);

			if (xmlfile != null)
			{
				kontirdataEntities wkdc = new kontirdataEntities(ConnString);
				System.Data.Entity.DbContextTransaction transaction = null;
				try
				{

					wkdc.Database.Connection.Open();
					transaction = wkdc.Database.BeginTransaction();

					var categories1 = from c in xmlfile.Elements("reporttable") select c;
					string regicso = string.Empty;
					string SqlP = string.Empty;
					foreach (var item1 in categories1)
					{
						regicso = item1.Attribute("name").Value.ToLower();
						// Only report tables named t07 are imported. Their target table is emptied
						// before the new rows are inserted.
						if (regicso == "t07")
						{

							wkdc.Database.ExecuteSqlCommand("delete from sp_t07adatok", new object[] { });
							SqlP = "insert into sp_" + regicso + " (" ;
							var cat2 = from c in item1.Elements("reporttablecolumn") select c;
							// Each reporttablecolumn becomes one inserted row, built from its
							// t07szaksz and t07fogalk cells. An empty cell is written as 0.
							foreach (var item2 in cat2)
							{
								string oszl = string.Empty;
								string SqlE = string.Empty;
								string SqlX = string.Empty;
								var cat3 = from c in item2.Elements("reporttablecellvalue") select c;
								foreach (var item3 in cat3)
								{
									string celltipus = item3.Attribute("columnfield").Value;
									string tartalom = item3.Value;
									// An apostrophe is first turned into "*", and every "*" then
									// becomes the second replacement character. As a result, no
									// apostrophe reaches the quoted SQL literal.
									tartalom = StringExtensions.MindStringCsere(tartalom, "'", "*");
									tartalom = StringExtensions.MindStringCsere(tartalom, "*", "ő");

									if (celltipus == "t07szaksz" || celltipus == "t07fogalk")
									{
										oszl = oszl + celltipus + ",";
										SqlX += ((! string.IsNullOrEmpty(tartalom)) ? "'" + tartalom + "'," : "0,");
									}
								}
								// The trailing comma is cut off here. If a column has neither
								// field, the string is empty and Substring throws, so the catch
								// rolls the whole import back and reports the error in err.
								oszl = oszl.Substring(0, oszl.Length - 1);
								SqlE = SqlP + oszl + ") values (";
								SqlX = SqlX.Substring(0, SqlX.Length - 1);
								SqlX = SqlE + SqlX + ")";
								wkdc.Database.ExecuteSqlCommand(SqlX, new object[] { });
							}
						}
					}
					wkdc.SaveChanges();
					transaction.Commit();
					return true;
				}
				catch (Exception e)
				{
					//Rollback transaction if exception occurs
					if (transaction != null) transaction.Rollback();
					err = "Hiba a feltöltés során : " + e.Message + ((e.InnerException != null) ? Environment.NewLine + e.InnerException.Message : string.Empty);
					return false;
				}

				finally
				{
					if (wkdc.Database.Connection.State == System.Data.ConnectionState.Open)	wkdc.Database.Connection.Close();
				}
			}
			// This is also returned when the parsed document is null, in which case nothing is
			// imported.
			return true;
		}

		public string GetIdoszakParam( int idoszak_id)
		{
			string retVal = @"{""befalkepernyoid"": 0,""penzugyikepernyoid"": 0}";
			
			// If several periods share the id, the last hpparam is returned. With no match, the
			// default JSON is returned.
			var query2 = from i in wkdc.idoszak where ((int)i.idoszak_azonosito == idoszak_id) select i.hpparam;
			foreach (var item in query2)
			{
				retVal = item;
			}
			return retVal;
		}

	}
}
