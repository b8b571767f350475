/*
 * Stores, changes and deletes document records and their category links through Entity Framework,
 * and finds and shows the file kept on disk for each document. DokumentumNewOrModi opens its own
 * context and transaction and copies the display object into an entity. For inserts it calls
 * DokumentumMuv and then DokKatMuv on that same context, so the document row and its category link
 * are committed or rolled back together. The newormodi code picks the action: 0 inserts, 1
 * modifies, 2 deletes. DokView and the tree loader find a document's file by using its guid as the
 * file name, with any extension, in prgvar.DokDirCeg; the tree loader passes that extension to
 * GetMainIcon.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.IO;
using System.Windows.Media.Imaging;



namespace naplodotnet
{
    public partial class naplodataprovider
    {
        /// <summary>
        /// Runs the action chosen by newormodi on the given context, then calls SaveChanges. A
        /// delete returns 0. Any other code returns adat.dokid as it stands after the save. Any
        /// exception returns -1, so callers treat only positive values as a document id.
        /// </summary>
        public int DokumentumMuv(kontirdataEntities _wkdc,dokumentumok adat, Int16 newormodi)
        {
            try
            {
                Int16 ret = 0;
                if(newormodi == 0)
                {
                   // An empty note is stored as null rather than as an empty string; the modify
                   // branch follows the same rule.
                   if(String.IsNullOrEmpty(adat.dokmegjegyzes)) adat.dokmegjegyzes = null;
                   _wkdc.dokumentumok.Add(adat);
                }

                if (newormodi == 1)
                {
                    // Only entities the context loads with a matching dokid are updated. If none
                    // match, nothing changes, but adat.dokid is still returned.
                    var qry = from src in _wkdc.dokumentumok where src.dokid == adat.dokid select src;
                    foreach (dokumentumok a in qry)
                    {
                        a.biztipid = adat.biztipid;
                        a.bszam = adat.bszam;
                        a.ev = adat.ev;
                        a.dokguid = adat.dokguid;
                        a.dokmegjegyzes = String.IsNullOrEmpty(adat.dokmegjegyzes) ? null : adat.dokmegjegyzes;
                        a.doknev = adat.doknev;
                        a.partnerid = adat.partnerid;
                    }
                }
               
                if (newormodi == 2)
                {
                    var qry = from src in _wkdc.dokumentumok where src.dokid == adat.dokid select src;
                    foreach (var detail in qry)
                    {
                        // The dockat links of the document are removed before the document itself,
                        // and both removals are written by the single SaveChanges below.
                        var det = from src in _wkdc.dockat where src.dokid == detail.dokid select src;
                        foreach (var detdel in det)
                        {
                            _wkdc.dockat.Remove(detdel);
                        }
                        _wkdc.dokumentumok.Remove(detail);
                    }                    
                }
                _wkdc.SaveChanges();                
                // A delete returns 0 so that it cannot be confused with a dokid or with the -1
                // error value.
                if (newormodi == 2) return ret;

              return  adat.dokid;

           }
           catch
           {
                return -1;
           }
        }

        /// <summary>
        /// Returns the DokKatMuv result, or 0 when no category row is written, as on a modify
        /// without a category change or on a delete. Any exception rolls back and returns -1. dadat
        /// is passed by ref so that an insert can write the new dokid back to the caller.
        /// </summary>
        public int DokumentumNewOrModi(ref dokdisplayseged dadat, Int16 newormodi)
        {
            kontirdataEntities localdc = new kontirdataEntities(prgvar.EFConnectionString);           
            System.Data.Entity.DbContextTransaction ctran = null;
            int dokid = 0; int ret = 0;
            try
            {
                // The connection is opened before the transaction starts so that the SaveChanges
                // call inside DokumentumMuv runs within this transaction.
                localdc.Database.Connection.Open();
                ctran = localdc.Database.BeginTransaction();                
                dokumentumok dokmain = new dokumentumok();
                dockat dokdetail = new dockat();
                
                dokmain.biztipid = dadat.biztipid;
                dokmain.bszam = dadat.bszam;
                dokmain.dokguid = dadat.dokguid;
                dokmain.dokid = dadat.dokid;
                dokmain.dokmegjegyzes = dadat.dokmegjegyzes;
                dokmain.doknev = dadat.doknev;
                dokmain.ev = dadat.ev;
                dokmain.partnerid = dadat.partnerid;
               
                if(newormodi == 0)
                {
                  // If DokumentumMuv returns 0 or -1, the category step is skipped and ret stays
                  // 0, but the final SaveChanges and Commit still run.
                  dokid = DokumentumMuv(localdc,dokmain, newormodi);

                  if(dokid > 0)
                  {                      
                      dadat.dokid = dokid;
                      dokdetail.dokid = dokid;
                      dokdetail.kategoriaid = dadat.kategoriaid;
                      ret = DokKatMuv(localdc, dokdetail, newormodi);
                  }                      
                }
               
                if(newormodi == 1)
                {
                    // A modify here changes only the note and the name of the document; the other
                    // fields copied into dokmain are not used on this path.
                    dokid = dadat.dokid;
                    var qry = from src in localdc.dokumentumok where src.dokid == dokid select src;
                    foreach(var ao in qry)
                    {
                        ao.dokmegjegyzes = dadat.dokmegjegyzes;
                        ao.doknev = dadat.doknev;
                    }
                    // A category change replaces the link: the link to the old category is
                    // removed, and a new link is added by calling DokKatMuv with the insert code
                    // 0.
                    if(dadat.kategoriaid_old != dadat.kategoriaid)
                    {                         
                         var kategoriaidold = dadat.kategoriaid_old;
                         var dq = from src in localdc.dockat where src.dokid == dokid && src.kategoriaid == kategoriaidold select src;
                         foreach(var ccp in dq)
                         {
                            localdc.dockat.Remove(ccp);
                         }                        
                        dadat.dokid = dokid;
                      dokdetail.dokid = dokid;
                      dokdetail.kategoriaid = dadat.kategoriaid;
                      ret = DokKatMuv(localdc, dokdetail, 0);
                    }                   
                }

                 if(newormodi == 2)
                 {
                    // A delete removes the document and all of its category links directly,
                    // without calling DokumentumMuv.
                    dokid = dadat.dokid;                     
                    var qry = from src in localdc.dokumentumok where src.dokid == dokid select src;
                    foreach(var ao in qry)
                    {
                        localdc.dokumentumok.Remove(ao);
                    }
                    
                    var dq = from src in localdc.dockat where src.dokid == dokid select src;
                    foreach (var ccp in dq)
                    {
                        localdc.dockat.Remove(ccp);
                    }   
                 }
                
                // This save writes the changes made in the modify and delete branches. Commit then
                // makes them permanent, together with anything DokumentumMuv already saved inside
                // the transaction.
                localdc.SaveChanges();
                ctran.Commit();
                return ret;
            }
            catch
            {
                // ctran is still null when opening the connection or starting the transaction
                // failed, so there is nothing to roll back.
                if(ctran != null) ctran.Rollback();
                return -1;
            }
            finally
            {
                if (localdc.Database.Connection.State == ConnectionState.Open)
                    localdc.Database.Connection.Close();                
            }
        }

        /// <summary>
        /// Shows the file whose name is the guid. When several files match, the last one returned
        /// wins. Without a grid, the file opens in an external viewer; with a grid, the grid is
        /// cleared and the viewer is embedded in it.
        /// </summary>
        public void DokView(Guid guid,Grid own = null)
        {
            string[] separateFiles = Directory.GetFiles(prgvar.DokDirCeg, guid.ToString() + ".*");
            string filenev = string.Empty;
            string ext = string.Empty;
            foreach (string filename in separateFiles)
            {
                ext = Path.GetExtension(filename).ToLower();
                filenev = filename;
            }

            // The grid is cleared even when no file is found, so the previous view never stays on
            // screen.
            if(own != null) own.Children.Clear();

            if (!string.IsNullOrEmpty(filenev))
            {
                switch (ext)
                {
                    case ".pdf":
                        {
                            if (own == null) prgvar.PdfView(filenev, false);
                            else
                            {
                                // PdfUserControl is a Windows Forms control, so it is placed
                                // inside a WindowsFormsHost before it goes into the WPF grid.
                                System.Windows.Forms.Integration.WindowsFormsHost host = new System.Windows.Forms.Integration.WindowsFormsHost();
                                tools.PdfUserControl childFormControl = new tools.PdfUserControl();
                                own.Children.Add(host);
                                host.Child = childFormControl;
                                childFormControl.LoadPdf(filenev);
                            }
                        }
                        break;
                    case ".jpg":
                    case ".png":
                    case ".jpeg":
                    case ".tif":
                    case ".gif":
                    case ".bmp":
                        {
                            if (own == null) prgvar.ImageView(filenev);
                            else
                            {
                                tools.imageviewusercontrol imageView = new tools.imageviewusercontrol();
                                own.Children.Add(imageView);
                                imageView.ImageLoad(filenev);
                            }
                        }break;
                   // Any other extension opens in CsvView only when no grid is given; with a grid,
                   // the grid simply stays empty.
                   default: { if(own == null) prgvar.CsvView(filenev); } break;
                }
            }
        }

        /// <summary>
        /// szint 100 asks for the shell's small icon for ext, and a blank ext or a missing icon
        /// gives null. Every other value loads an embedded image, and unknown values fall back to
        /// client.png.
        /// </summary>
        public BitmapSource GetMainIcon(Int16 szint, string ext = "")
        {
            BitmapSource icon = null;
            if (szint == 100)
            {
                if (!string.IsNullOrWhiteSpace(ext))
                {
                    System.Drawing.Icon ic = naplodotnet.tools.Icons.IconFromExtensionShell(ext, naplodotnet.tools.Icons.SystemIconSize.Small);
                    if (ic != null)
                    {
                        // The System.Drawing icon is saved to a stream, rewound and decoded by
                        // WPF, and the first frame becomes the returned image.
                        MemoryStream ms = new MemoryStream();
                        ic.Save(ms);
                        ms.Position = 0;
                        var decoder = new IconBitmapDecoder(ms, BitmapCreateOptions.None, BitmapCacheOption.Default);
                        icon = decoder.Frames[0];
                    }
                }
            }
            else
            {
                Uri src = null;
                switch (szint)
                {
                    case 0: src = new Uri("/naplodotnet;component/Images/client.png", UriKind.Relative); break;
                    case 1: src = new Uri("/naplodotnet;component/Images/sheet.png", UriKind.Relative); break;
                    case 2: src = new Uri("/naplodotnet;component/Images/clientpartner.png", UriKind.Relative); break;
                    case 3: src = new Uri("/naplodotnet;component/Images/tabla.png", UriKind.Relative); break;
                    case 4: src = new Uri("/naplodotnet;component/Images/admin_user.png", UriKind.Relative); break;
                    case 5: src = new Uri("/naplodotnet;component/Images/user_suit.png", UriKind.Relative); break;
                    default: src = new Uri("/naplodotnet;component/Images/client.png", UriKind.Relative); break;
                }
                icon = new System.Windows.Media.Imaging.BitmapImage(src);
            }
            return icon;
        }


        /// <summary>
        /// Rebuilds the children of a tree node from the documents with the same ev, biztipid and
        /// bszam, sorted by name. It queries the shared wkdc context and replaces any existing
        /// children.
        /// </summary>
        public void GetTreeAdatDokumentumokEvBiztipidBszam(dokTreeAdat adat)
        { 
            var qry = from src in wkdc.dokumentumok where (src.ev == adat.ev) && (src.biztipid == adat.biztipid) &&  (src.bszam == adat.bszam) orderby src.doknev select new {src.ev,src.biztipid,src.bszam,src.dokid, src.dokguid, src.doknev};
            if (adat.Children == null) adat.Children = new List<dokTreeAdat>();
            else adat.Children.Clear();

            foreach(var vg in qry)
            {
                // bszam is taken from the parent node, which equals the row value because of the
                // query filter. A null guid becomes Guid.Empty.
                dokTreeAdat vp = new dokTreeAdat() { foid = adat.foid, id = adat.id,ev = adat.ev, biztipid = Convert.ToInt32(vg.biztipid), bszam = Convert.ToInt32(adat.bszam), partnerid = 0, dokguid = vg.dokguid ?? Guid.Empty, dokid = Convert.ToInt32(vg.dokid), Name = vg.doknev };
                string[] separateFiles = Directory.GetFiles(prgvar.DokDirCeg, vp.dokguid.ToString() + ".*");
                string ext = string.Empty;
                foreach (string filename in separateFiles)
                {
                    ext = Path.GetExtension(filename).ToLower();
                }
                // The icon comes from the extension of the last matching file. With no matching
                // file, ext stays empty and the icon is null.
                vp.imgsource = GetMainIcon(100, ext);
                vp.tipus = 5;
            adat.Children.Add(vp);
            }
        }    
    }
}
