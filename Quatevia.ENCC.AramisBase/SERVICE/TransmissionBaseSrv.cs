/*
 * Packs a list of files into an ePOP archive for the ENC application and then either transmits it
 * to ePMSI or exports it as a basket into the backup folder. GenererArchiveEpop builds the archive
 * in a Temp folder next to the first input file. It then copies the result into the
 * establishment's ENC export folder and records it in _fichierZip. EnvoyerEPMSI and
 * ExporterArchiveEpop both call it first and then wrap that zip in a Basket. File names come from
 * the current establishment's FINESS, the current year, test mode and the PMSI field.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using Quatevia.ENCC.AramisBase.Common;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ePMSI;
using Quatevia.ePMSI.UI;

namespace Quatevia.ENCC.AramisBase.SERVICE
{
    public class TransmissionBaseSrv
    {
        /// <summary>
        /// Null until GenererArchiveEpop runs. Afterwards it points to the copy in the export
        /// folder.
        /// </summary>
        private FileInfo _fichierZip;
        protected FileInfo _fichierExportZip;
        protected string _champ = "";
        protected string _signatureAppli = "";

        public FileInfo FichierZip
        {
            get { return _fichierZip; }
        }

        public FileInfo FichierExportZip
        {
            get
            {
                // Each read rebuilds the path from the current establishment and prefix, replacing
                // any value stored by ExporterArchiveEpop.
                _fichierExportZip = new FileInfo(Etat.EtabEnCours.RepSauvegarde + "\\" + PrefixeNomFichier + ".pop.zip");
                return _fichierExportZip;
            }
        }

        private string PrefixeNomFichier
        {
            get
            {
                // Gives "<FINESS>.<year>" in normal mode and "<FINESS>.<year>.TEST" in test mode.
                if (Etat.EtabEnCours.PeriodeModeTest == true)
                {
                    return Etat.EtabEnCours.FINESS + "." + Etat.ANNEE_EN_COURS.ToString() + ".TEST";
                }
                else
                {
                    return Etat.EtabEnCours.FINESS + "." + Etat.ANNEE_EN_COURS.ToString();
                }
            }
        }

        public TransmissionBaseSrv(string signatureAppli)
        {
            // The field is captured once as lower case, so a later change of Etat.ChampPMSI does
            // not affect this instance's file names.
            this._champ = Etat.ChampPMSI.ToString().ToLower();
            this._signatureAppli = signatureAppli;
        }

        /// <summary>
        /// Génération de l'archive pop 
        /// </summary>
        public void GenererArchiveEpop(ArrayList listeFichier)
        {
            if (listeFichier.Count <= 0)
            {
                // Thrown before the try, so it reaches the caller without the extra
                // AramisException wrapping.
                throw new AramisException("Pas de fichier à archiver", "GenererArchiveEpop");
            }

            try
            {
                // Création des archives ePop                      
                string repResult = Etat.EtabEnCours.RepExportENC;
                if (!Directory.Exists(repResult))
                {
                    Directory.CreateDirectory(repResult);
                }
                // The export folder path is concatenated directly with the file name, with no
                // separator added.
                _fichierZip = new FileInfo(repResult + PrefixeNomFichier + ".enc" + this._champ + ".zip");

                // The Temp folder sits beside the first listed file and is emptied of files before
                // use, so leftovers from an earlier run are not archived.
                string chemin = (new FileInfo(listeFichier[0].ToString())).DirectoryName + "\\Temp\\";
                if (!Directory.Exists(chemin)) Directory.CreateDirectory(chemin);
                else ViderDossier(chemin);

                string CheminFichResult = chemin + PrefixeNomFichier + ".enc" + this._champ + ".zip";
                ePOPArchive archiveEpop = new ePOPArchive();
                archiveEpop.Annee = Etat.EtabEnCours.PeriodeAnnee.ToString();
                archiveEpop.Finess = Etat.EtabEnCours.FINESS;
                if (Etat.EtabEnCours.PeriodeModeTest == true)
                {
                    archiveEpop.Periode = "TEST";
                }
                else
                {
                    // Normal archives use period "12". Test mode uses "TEST".
                    archiveEpop.Periode = "12";
                }
                archiveEpop.ArchiveFilePath = CheminFichResult;
                archiveEpop.Statut = Etat.EtabEnCours.Statut.ToString().ToLower();
                archiveEpop.ApplicationCible = "enc";
                archiveEpop.ChampPMSI = this._champ;
                archiveEpop.TypeArchive = "aramis";
                archiveEpop.ApplicationGeneratrice = Application.ProductName + " " + Application.ProductVersion;
                archiveEpop.SignatureApplicationGeneratrice = this._signatureAppli;
                // Declares the archive as a single part numbered 0.
                archiveEpop.NbPartiesArchive = "1";
                archiveEpop.NumeroArchive = "0";
                archiveEpop.DatafileName = "Data.zip";
                // ArrayList items are cast to string here. A non-string item throws
                // InvalidCastException, which is wrapped below.
                foreach (string f in listeFichier)
                {
                    archiveEpop.ajoutFichier(f);
                }

                string[] fichiers = new string[listeFichier.Count];
                int i = 0;
                foreach (string f in listeFichier)
                {
                    fichiers[i] = f;
                    i++;
                }

                // The archive identifier is computed from the listed file paths by
                // ControlIntegrite.CalculVersion.
                archiveEpop.ArchiveID = ControlIntegrite.CalculVersion(fichiers);

                if (!Directory.Exists(chemin + "Tmp\\")) Directory.CreateDirectory(chemin + "Tmp\\");
                archiveEpop.RepertoireTemporaire = chemin + "Tmp\\";
                // The archive is built in the Temp folder, checked against its own path, then
                // reset before the copy.
                archiveEpop.construitArchive();
                archiveEpop.verifieArchive(CheminFichResult);
                archiveEpop.razArchive();
                archiveEpop = null;

                if (!Directory.Exists(_fichierZip.DirectoryName))
                {
                    Directory.CreateDirectory(_fichierZip.DirectoryName);
                }
                // Overwrites any previous archive of the same name in the export folder.
                File.Copy(CheminFichResult, _fichierZip.FullName, true);

                // Only Temp's files are deleted. The Tmp subfolder itself is kept.
                ViderDossier(chemin);


            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "Création de l'archive");
            }
        }

        /// <summary>
        /// Envoi de fichier EPMSI
        /// </summary>        
        public bool EnvoyerEPMSI(ArrayList listeFichier, string envEPmsi)
        {
            try
            {
                GenererArchiveEpop(listeFichier);

                // The basket holds only the archive just generated.
                Basket basket = new Basket("");
                basket.AddFile(FichierZip.FullName);
                basket.Comments = "";

                EPOPClientConfiguration conf = new EPOPClientConfiguration();
                conf.LoadFromFile();

                // The comparison ignores case. Any value other than DEVEL or VALID sets an empty
                // address.
                if (envEPmsi.ToUpper() == "DEVEL")
                {
                    conf.EpmsiURL = "https://devel-epmsi.example/";
                }
                else if (envEPmsi.ToUpper() == "VALID")
                {
                    conf.EpmsiURL = "https://valid-epmsi.example/";
                }
                else
                {
                    conf.EpmsiURL = "";
                }

                // The method's result is the transmitter's result. Exceptions are wrapped.
                return ClientTransmitter.TransmitBasket(basket, conf);
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "EnvoyerEPMSI");
            }
        }

        /// <summary>
        /// Export de fichier pour envoi EPMSI
        /// </summary>
        /// <param name="listeFichier"></param>
        /// <returns></returns>
        public bool ExporterArchiveEpop(ArrayList listeFichier)
        {
            bool ret = false;
            try
            {
                // On the first call FichierZip is still null, so nothing is deleted.
                if (FichierZip != null && File.Exists(FichierZip.FullName))
                    File.Delete(FichierZip.FullName);

                GenererArchiveEpop(listeFichier);

                if (!Directory.Exists(Etat.EtabEnCours.RepSauvegarde))
                {
                    Directory.CreateDirectory(Etat.EtabEnCours.RepSauvegarde);
                }
                Basket basket = new Basket("");
                basket.AddFile(FichierZip.FullName);
                basket.Comments = "";
                // The basket is exported into the backup folder. BasketPath then gives the base
                // name of the produced ".pop.zip".
                basket.Export(Etat.EtabEnCours.RepSauvegarde);

                _fichierExportZip = new FileInfo(basket.BasketPath + ".pop.zip");

                string newFullName = _fichierExportZip.FullName;
                // Replace removes every ".12." segment. For example, "A.12.pop.zip" becomes
                // "A.pop.zip".
                if (newFullName.Contains(".12."))
                {
                    FileInfo fi = new FileInfo(newFullName.Replace(".12.", "."));
                    // An existing target is deleted first because File.Move throws when the
                    // destination exists.
                    if (File.Exists(fi.FullName))
                        File.Delete(fi.FullName);
                    File.Move(newFullName, fi.FullName);
                }

                ret = true;
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "ExporterArchiveEpop");
            }
            return ret;
        }

        /// <summary>
        /// Suppression des fichiers CSV
        /// </summary>
        private static void SupprFicExport()
        {
            foreach (string f in Directory.GetFiles(Etat.EtabEnCours.RepExportENC))
            {
                FileInfo fi = new FileInfo(f);
                // The comparison is case-sensitive, so a ".ZIP" file would be deleted too.
                if (fi.Extension != ".zip")
                    File.Delete(f);
            }
        }

        /// <summary>
        /// Vider un repertoire
        /// </summary>
        /// <param name="rep">le chemin complet du repertoire</param>			
        private static void ViderDossier(string rep)
        {
            // A missing folder is created, so emptying never fails for that reason.
            if (!Directory.Exists(rep)) Directory.CreateDirectory(rep);
            DirectoryInfo dir = new DirectoryInfo(rep);
            FileInfo[] Fichiers = dir.GetFiles();
            try
            {
                foreach (FileInfo f in Fichiers)
                {
                    // Only top-level files are removed. Subfolders and their contents remain.
                    f.Delete();
                }
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "ViderDossier");
            }
        }
    }
}
