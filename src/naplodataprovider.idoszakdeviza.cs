/*
 * Part of the data provider class: it exports the rows of named tables that belong to one period
 * into an XML file, binds the period list to a combo box and picks the current period, looks up
 * periods by date, by ID or as the predecessor of another, and lists, edits and looks up currency
 * types and banks. IdoszakParam2Xml and Vanelozoidoszak open and dispose their own entity context.
 * The currency and bank methods share the class's long-lived wkdc context, so DevizatipMuv saves
 * through the same context that the lists are read from. The combo-box and date lookups work on
 * prgvar.idoszakok in memory and read and write prgvar.Aktidoszak_id.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq.Expressions;
using System.Xml;
using System.Data.SqlClient;
using System.Data.Entity.Core.Objects;
using System.Data.Common;
using System.Linq;

namespace naplodotnet
{
    public partial class naplodataprovider
    {
        //XML, DB táblákból
        public bool IdoszakParam2Xml(String[] tablak, String filenev, string Display, short id )
        {
            // Any exception here, from the database, from bad markup or from saving the file, is
            // swallowed and reported only as a false return.
            try
            {
                XmlDocument xmlDoc;
                XmlNode rootNode;
                XmlNode tableNode;
                XmlNode recordNode;
                XmlAttribute attribute;

                xmlDoc = new XmlDocument();

                var xmldecl = xmlDoc.CreateXmlDeclaration("1.0", "UTF-8", null);
                xmlDoc.AppendChild(xmldecl);

                // The root element carries the Display argument, and its id attribute is always
                // written as "0", not as the id parameter.
                rootNode = xmlDoc.CreateElement("idoszakparam");
                attribute = xmlDoc.CreateAttribute("Display");
                attribute.Value = Display;
                rootNode.Attributes.Append(attribute);
                attribute = xmlDoc.CreateAttribute("id");
                rootNode.Attributes.Append(attribute);
                attribute.Value = "0";
                xmlDoc.AppendChild(rootNode);

                using (kontirdataEntities ent = new kontirdataEntities(prgvar.EFConnectionString))
                {
                    var octx = ((IObjectContextAdapter)ent).ObjectContext;
                    foreach (String t in tablak)
                    {
                        tableNode = xmlDoc.CreateElement("Table");
                        attribute = xmlDoc.CreateAttribute("name");
                        attribute.Value = t;
                        tableNode.Attributes.Append(attribute);
                        rootNode.AppendChild(tableNode);

                        // For each table the column names are read from sys.columns, so the export
                        // follows the table's current schema rather than the entity model.
                        var query = ent.Database.SqlQuery<String>("select Name from sys.columns where object_id = object_id({0})", t);
                        String strMigyunkEz = String.Empty;
                        foreach (String col in query)
                        {
                            // Each name is bracketed, so the list for columns a and b becomes
                            // "[a],[b]," before the trailing comma is cut.
                            strMigyunkEz += "[" + col + "],";
                        }
                        // If the table name resolves to no columns the string is empty, Substring
                        // throws, and the method returns false without saving a file.
                        strMigyunkEz = strMigyunkEz.Substring(0, strMigyunkEz.Length - 1);

                        // The column list and table name are joined into the query text, and only
                        // the period ID goes in as a parameter, so each table in tablak must have
                        // an idoszak_azonosito column.
                        var entitySetQuery = new ObjectQuery<DbDataRecord>("SELECT " + strMigyunkEz + " FROM " + t + " WHERE idoszak_azonosito = @id", octx);
                        entitySetQuery.Parameters.Add(new ObjectParameter("id", id));

                        foreach (DbDataRecord record in entitySetQuery)
                        {
                            recordNode = xmlDoc.CreateElement("record");
                            tableNode.AppendChild(recordNode);

                            // For zar_alap only the kodle column is written; every other table
                            // gets all of its columns.
                            if (t != "zar_alap")
                            {
                                for (int i = 0; i < record.FieldCount; i++)
                                {
                                    String fieldName = record.GetName(i);
                                    // Convert.ToString turns a DBNull into an empty string, so
                                    // NULL columns appear as empty field elements.
                                    String fieldValue = Convert.ToString(record.GetValue(i));

                                    // The xoldal column of ertspl is exported with a fixed value
                                    // whatever the database holds.
                                    if (t == "ertspl" && fieldName == "xoldal")
                                        fieldValue = "1,6";

                                    XmlNode dataNode = xmlDoc.CreateElement("field");

                                    XmlAttribute dataAttribute = xmlDoc.CreateAttribute("name");
                                    dataAttribute.Value = fieldName;
                                    dataNode.Attributes.Append(dataAttribute);

                                    // The fejlec column is inserted as markup, not as escaped
                                    // text, so its stored value must be a well-formed XML fragment
                                    // or the whole export fails.
                                    if (fieldName == "fejlec")
                                    {
                                        dataNode.InnerXml = fieldValue;
                                    }
                                    else
                                    {
                                        dataNode.InnerText = fieldValue;
                                    }
                                    recordNode.AppendChild(dataNode);
                                }
                            }
                            else
                            {
                                for (int i = 0; i < record.FieldCount; i++)
                                {
                                    String fieldName = record.GetName(i);

                                    if (fieldName == "kodle")
                                    {
                                        String fieldValue = Convert.ToString(record.GetValue(i));

                                        XmlNode dataNode = xmlDoc.CreateElement("field");

                                        XmlAttribute dataAttribute = xmlDoc.CreateAttribute("name");
                                        dataAttribute.Value = fieldName;
                                        dataNode.Attributes.Append(dataAttribute);

                                        // kodle is also inserted as raw markup, so it likewise has
                                        // to parse as XML.
                                        dataNode.InnerXml = fieldValue;
                                        recordNode.AppendChild(dataNode);
                                    }
                                }
                            }
                        }
                    }

                }
                // The file is written only after every table has been read, so a failure part way
                // through leaves no partial file from this call.
                xmlDoc.Save(filenev);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public void IdoszakToDrpdown(ref ComboBox comboBoxidoszak)
        {
            // The source is cleared before the refreshed list is assigned, and the list shown
            // afterwards is prgvar.idoszakok.
            comboBoxidoszak.ItemsSource = null;
            GetAllIdoszakWidthParams();
            comboBoxidoszak.ItemsSource = prgvar.idoszakok;
            comboBoxidoszak.DisplayMemberPath = "idoszak_nev";
            if ((comboBoxidoszak.ItemsSource as List<idoszakwidthparams>).Count > 0)
            {
                // An Aktidoszak_id of 0 means no period has been chosen yet, so the first entry is
                // selected.
                if (prgvar.Aktidoszak_id == 0)//nem volt korabban megnyitva?
                { comboBoxidoszak.SelectedIndex = 0; }
                else
                {
                    // If the remembered period is no longer in the list, the selection falls back
                    // to the first entry.
                    idoszakwidthparams _akt = prgvar.idoszakok.Find(x => x.idoszak_azonosito == prgvar.Aktidoszak_id);
                    if (_akt != null)
                    {
                        comboBoxidoszak.SelectedItem = _akt;
                    }
                    else
                    {
                        comboBoxidoszak.SelectedIndex = 0;
                    }
                }
                // Whatever got selected is written back, so after this call Aktidoszak_id always
                // names an entry that is in the list, or is 0 when the list is empty.
                prgvar.Aktidoszak_id = (comboBoxidoszak.SelectedItem as idoszakwidthparams).idoszak_azonosito;
            }
            else
            {
                prgvar.Aktidoszak_id = 0;
            }
        }

        // ********************* IDOSZAK **************************** 
        public idoszakwidthparams Vanelozoidoszak(idoszakwidthparams akt)
        {
            // A new default object is returned when no previous period exists, so callers must
            // check its fields rather than test for null.
            idoszakwidthparams _vissza = new idoszakwidthparams();
            using (kontirdataEntities _wkdc = new kontirdataEntities(ConnString))
            {
                // The previous period is the one that ends on the day before akt starts, so a
                // period starting on the first of a month matches one ending on the last day of
                // the month before.
                var dds =
                    from c in _wkdc.idoszak
                    where c.idoszak_vege == akt.idoszak_kezdete.AddDays(-1)
                    select c;
                // If several rows match, the last one read overwrites the earlier ones.
                foreach (idoszak cmod in dds)
                {
                    _vissza.hasznalt = cmod.hasznalt ?? 0;
                    _vissza.hpparam = cmod.hpparam;
                    _vissza.idoszak_azonosito = cmod.idoszak_azonosito;
                    // A missing start date becomes today here, while GetIdoszak by ID turns it
                    // into DateTime.MinValue.
                    _vissza.idoszak_kezdete = cmod.idoszak_kezdete ?? DateTime.Today;
                    _vissza.idoszak_nev = cmod.idoszak_nev;
                    _vissza.idoszak_vege = cmod.idoszak_vege;
                }
            }
            return _vissza;
        }
        public idoszakwidthparams GetIdoszak(DateTime d0)
        {
            // Both bounds are inclusive, so a date equal to a period's first or last day belongs
            // to that period, and the first matching entry in the list wins.
            idoszakwidthparams _vissza = prgvar.idoszakok.Find(delegate(idoszakwidthparams x)
                {
                    return x.idoszak_kezdete <= d0 && x.idoszak_vege >= d0;
                }
             );
            // When no period contains the date, an empty instance is returned instead of null.
            if (_vissza == null)
                _vissza = new idoszakwidthparams();
            return _vissza;
        }

        /// <summary>
        /// The caller supplies the context and keeps ownership of it, so this overload does not
        /// dispose it. An unknown ID yields a default object, and a null start date becomes
        /// DateTime.MinValue.
        /// </summary>
        public idoszakwidthparams GetIdoszak(kontirdataEntities _wkdc, Int32 idoszak_id)
        {
            idoszakwidthparams _vissza = new idoszakwidthparams();
            var dds =
                from c in _wkdc.idoszak
                where c.idoszak_azonosito == idoszak_id
                select c;
            foreach (idoszak cmod in dds)
            {
                _vissza.hasznalt = cmod.hasznalt ?? 0;
                _vissza.hpparam = cmod.hpparam;
                _vissza.idoszak_azonosito = cmod.idoszak_azonosito;
                _vissza.idoszak_kezdete = cmod.idoszak_kezdete ?? DateTime.MinValue;
                _vissza.idoszak_nev = cmod.idoszak_nev;
                _vissza.idoszak_vege = cmod.idoszak_vege;
            }
            return _vissza;
        }

        // ********************* devizatip **************************** 
        /// <summary>
        /// kivalaszaja a devizatipusokat
        /// </summary>
        public List<devizatip> GetAllDevizatip()
        {
            List<devizatip> _devizatipok = new List<devizatip>();

            // Rows without a code are left out, and the rest are ordered by code.
            var _datatip =
                from c in wkdc.devizatip
                where c.devrovnev != null
                orderby c.devrovnev
                select c;
            _devizatipok = _datatip.ToList<devizatip>();

            return _devizatipok;
        }


        public List<devizatipdispl> GetAllDevizatipII()
        {
            List<devizatipdispl> _devizatipok = new List<devizatipdispl>();

            var _datatip =
                from c in wkdc.devizatip
                where c.devrovnev != null
                orderby c.devrovnev
                select c;
            foreach (devizatip _devt in _datatip)
            {
                devizatipdispl _dev= new devizatipdispl();
                // The display text is the name, a space, the code and a closing parenthesis.
                _dev.displ = _devt.devnev + " " + _devt.devrovnev + ")";
                _dev.devrovnev = _devt.devrovnev;
                _dev.dt.devnev = _devt.devnev;
                _dev.dt.devrovnev = _devt.devrovnev;
                _dev.dt.hasznalt=_devt.hasznalt;
                _devizatipok.Add(_dev);
            }


            return _devizatipok;
        }
        /// <summary>
        /// új/módosít/töröl 
        /// </summary>
        public bool DevizatipMuv(devizatip adat, short newormodi)
        {
            try
            {
                if (newormodi == 0)
                {
                    this.wkdc.devizatip.Add(adat);
                }
                if (newormodi == 1)
                {
                    var q = from c in this.wkdc.devizatip
                            where c.devrovnev == adat.devrovnev
                            select c;
                    foreach (var _u in q)
                    {
                        _u.devnev = adat.devnev;
                        _u.hasznalt = adat.hasznalt;
                    }
                }
                if (newormodi == 2)
                {
                    var q =
                        from c in this.wkdc.arfolyam
                        where c.devrovnev == adat.devrovnev
                        select c;

                    // The rate rows are removed in the same save as the currency type, so no
                    // arfolyam row for a deleted code is left behind.
                    foreach (arfolyam _afy in q)
                    {
                        this.wkdc.arfolyam.Remove(_afy);
                    }
                    var q2 =
                        from c in this.wkdc.devizatip
                        where c.devrovnev == adat.devrovnev
                        select c;
                    foreach (var _u in q2)
                    {
                        this.wkdc.devizatip.Remove(_u);
                    }


                }
                // Nothing is written until this single SaveChanges call, so a failure rolls back
                // the whole operation and returns false. The removed or added entities still stay
                // tracked in the shared context.
                this.wkdc.SaveChanges();
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// kikersesi műveletek
        /// </summary>
        private bool EgyDevizaadatkiolvas(kontirdataEntities _wkdcx, String devrovnev, ref devizatip adat)
        {
            kontirdataEntities _localwkdc = _wkdcx ?? wkdc;
            try
            {
                // The code is cleared first so the caller can tell a miss: if the code is still
                // empty after the call, no row matched. devnev and hasznalt are then left as they
                // were. The method returns true even on a miss and false only when an exception
                // occurs.
                adat.devrovnev = "";
                if (!string.IsNullOrEmpty(devrovnev))
                {
                    var q =
                        from c in _localwkdc.devizatip
                        where c.devrovnev == devrovnev
                        select c;
                    foreach (devizatip _valaszt in q)
                    {
                        adat.devnev = _valaszt.devnev;
                        adat.devrovnev = _valaszt.devrovnev;
                        adat.hasznalt = _valaszt.hasznalt;
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
        private bool EgyDevizaadatkeres(kontirdataEntities _wkdcx, String devrovnev)
        {
            kontirdataEntities _localwkdc = _wkdcx ?? wkdc;
            try
            {
                // HUF is always reported as present without touching the database. Any other code
                // exists only if a devizatip row carries it, and an exception counts as not found.
                return (devrovnev == "HUF") ? (true) : (_localwkdc.devizatip.Where(x => x.devrovnev == devrovnev).Count() > 0);
            }
            catch
            {
                return false;
            }
        }

        // ********************* banktip **************************** 
        public List<banktipdispl> GetAllBanktip()
        {
            List<banktipdispl> _banktipok = new List<banktipdispl>();

            // Banks without a name are skipped, and the rest are ordered by rnev.
            var _datatip =
                from c in wkdc.bank
                where c.banknev != null
                orderby c.rnev
                select c;
            foreach (bank _banki in _datatip)
            {
                banktipdispl _ban = new banktipdispl();
                // The display text is the bank name, a space, rnev and the bank ID in parentheses,
                // so ID 12 ends the text with "(12)".
                _ban.displ = _banki.banknev + " " + _banki.rnev + "(" + _banki.bankid.ToString() + ")";
                _ban.dt.bankid = _banki.bankid;
                _ban.dt.rnev = _banki.rnev;
                _ban.dt.banknev = _banki.banknev;
                _ban.dt.hasznalt = _banki.hasznalt;
                _banktipok.Add(_ban);
            }


            return _banktipok;
        }
    }
}
