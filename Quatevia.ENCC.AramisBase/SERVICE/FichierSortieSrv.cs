/*
 * Builds the error synthesis report. For each file recorded as imported with an id above 0, it
 * reads per-error-code counts from ErreurSrv and turns them into a table with a rate over the
 * file's line count. That table is added as a report to a dsControle through ControlerSrv. The
 * dataset is then written to the given XML path and transformed to HTML with
 * IHM\SyntheseErreur.xslt under the application's startup folder, and the intermediate XML is
 * deleted.
 */
using System;
using System.Collections.Generic;
using Quatevia.ENCC.AramisBase.ISERVICE;
using Quatevia.ENCC.AramisBase.Common;
using Quatevia.ENCC.AramisBase.DOMAINE;

namespace Quatevia.ENCC.AramisBase.SERVICE
{
    /// <summary>
    /// class service pour les fichier de sortie
    /// </summary>
    public class FichierSortieSrv : IFichierSortieSrv
    {
        /// <summary>
        /// Générer le fichier xml de synthese d'erreur puis transformer le xml en html par un xslt
        /// </summary>
        public void GenererFichierSynthese(string nomfichierxml, string nomfichierhtml)
        {
            try
            {
                FichierImportSrv srv = new FichierImportSrv();
                List<FichierImport> li = srv.RecupererFichierImporter();
                //  construire dataset
                dsControle ds = new dsControle();
                ds.FichierEnControl = new FichierImport(0, "Synthèse d'erreur");
                ControlerSrv ser = new ControlerSrv();
                ErreurSrv serErr = new ErreurSrv();
                foreach (FichierImport item in li)
                {
                    if (item.Id > 0)
                    {
                        // Only files whose ImportOK flag is set get a report; id 0 is skipped just
                        // above.
                        if (item.ImportOK)
                        {
                            // creation du rapport
                            Rapport rapport = new Rapport();
                            rapport.NumRapport = "Fichier " + item.Id.ToString();
                            rapport.Description = item.TitreFichier;
                            // construction du datatable
                            System.Data.DataTable dt = new System.Data.DataTable();
                            dt.Columns.Add("Code erreur");
                            dt.Columns.Add("Libellé");
                            dt.Columns.Add("Nombre");
                            dt.Columns.Add("Taux");

                            // Each row holds the error code, label and count at positions 0, 1 and
                            // 2.
                            List<List<Object>> listS = serErr.RecupererListeErreurSynthese(item.Id);
                            foreach (List<object> itemS in listS)
                            {
                                System.Data.DataRow row = dt.NewRow();
                                row[0] = Convert.ToString(itemS[0]);
                                row[1] = Convert.ToString(itemS[1]);
                                row[2] = Convert.ToInt32(itemS[2]);
                                // The rate is the count divided by the file's NbLignes, shown as a
                                // percentage with two decimals. Example: 3 errors over 200 lines
                                // gives 0.015, shown as "1.50 %", with the decimal separator
                                // following the current culture.
                                decimal nbTx = Convert.ToDecimal(itemS[2]) / item.NbLignes;
                                row[3] = (nbTx * 100).ToString("0.00") + " %";
                                dt.Rows.Add(row);
                            }
                            rapport.DonneesRapport = dt;

                            // ajouter les tableaux a dataset
                            ser.AjouterRapportDsControl(ref ds, rapport);


                        }

                    }
                }
                // enregistrer le xml

                ds.WriteXml(nomfichierxml);
                // transforme le fichier xml en html
                System.Xml.Xsl.XslCompiledTransform t = new System.Xml.Xsl.XslCompiledTransform();
                t.Load(System.Windows.Forms.Application.StartupPath + "\\IHM\\SyntheseErreur.xslt");
                t.Transform(nomfichierxml, nomfichierhtml);
                //supprimer le fichier xml
                if (System.IO.File.Exists(nomfichierxml))
                {
                    // The XML serves only as input to the transform. If loading or transforming
                    // throws, this delete is skipped and the XML file remains.
                    System.IO.File.Delete(nomfichierxml);
                }
            }
            catch (Exception ex)
            {

                throw new AramisException(ex, "GenererFichierSynthese");
            }

        }
    }
}
