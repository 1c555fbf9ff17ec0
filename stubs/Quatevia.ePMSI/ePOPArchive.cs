// Replacement of the Quatevia.ePMSI library: the ePOP archive (a zip of the data file and a description of the archive).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ICSharpCode.SharpZipLib.Zip;
using Quatevia.Outils.ZipLib;

namespace Quatevia.ePMSI
{
    public class ePOPArchive
    {
        internal const string NomDescription = "description.txt";
        private readonly List<string> _fichiers = new List<string>();
        private readonly List<string> _temporaires = new List<string>();

        #region Proprietes
        public string Finess { get; set; }
        public string Annee { get; set; }
        public string Periode { get; set; }
        public string Statut { get; set; }
        public string ChampPMSI { get; set; }
        public string ApplicationCible { get; set; }
        public string TypeArchive { get; set; }
        public string ApplicationGeneratrice { get; set; }
        public string SignatureApplicationGeneratrice { get; set; }
        public string NbPartiesArchive { get; set; }
        public string NumeroArchive { get; set; }
        public string ArchiveID { get; set; }
        public string DatafileName { get; set; }
        public string ArchiveFilePath { get; set; }
        public string RepertoireTemporaire { get; set; }
        #endregion

        #region Methodes
        public void ajoutFichier(string fichier)
        {
            _fichiers.Add(fichier);
        }

        /// <summary>
        /// Crée ArchiveFilePath : DatafileName (zip des fichiers ajoutés, ou les fichiers eux-mêmes) et description.txt
        /// </summary>
        public void construitArchive()
        {
            if (String.IsNullOrEmpty(ArchiveFilePath) || _fichiers.Count == 0)
            {
                throw new InvalidOperationException("L'archive ePOP n'a pas de chemin ou pas de fichier.");
            }
            string tmp = String.IsNullOrEmpty(RepertoireTemporaire) ? Path.GetTempPath() : Plateforme.Chemin(RepertoireTemporaire);
            Directory.CreateDirectory(tmp);
            List<string> contenu = new List<string>();
            if (String.IsNullOrEmpty(DatafileName))
            {
                contenu.AddRange(_fichiers);
            }
            else
            {
                string data = Path.Combine(tmp, DatafileName);
                new QuateviaZipNetLib { ZipFileName = data }.Zip(_fichiers.ToArray());
                contenu.Add(data);
                _temporaires.Add(data);
            }
            string description = Path.Combine(tmp, NomDescription);
            File.WriteAllLines(description, GetType().GetProperties()
                .Where(p => p.Name != "ArchiveFilePath" && p.Name != "RepertoireTemporaire")
                .Select(p => p.Name + "=" + p.GetValue(this)));
            contenu.Add(description);
            _temporaires.Add(description);
            new QuateviaZipNetLib { ZipFileName = ArchiveFilePath }.Zip(contenu.ToArray());
        }

        /// <summary>
        /// Vérifie que l'archive existe, se lit et contient sa description et son fichier de données
        /// </summary>
        public void verifieArchive(string cheminArchive)
        {
            string chemin = Plateforme.Chemin(cheminArchive);
            if (!File.Exists(chemin))
            {
                throw new FileNotFoundException("L'archive " + cheminArchive + " n'existe pas.", cheminArchive);
            }
            using (ZipFile zip = new ZipFile(chemin))
            {
                if (!zip.TestArchive(true))
                {
                    throw new ZipException("L'archive " + cheminArchive + " est illisible.");
                }
                if (zip.FindEntry(NomDescription, true) < 0 || (!String.IsNullOrEmpty(DatafileName) && zip.FindEntry(DatafileName, true) < 0))
                {
                    throw new ZipException("L'archive " + cheminArchive + " est incomplète.");
                }
            }
        }

        /// <summary>
        /// Vide la liste des fichiers et supprime les fichiers temporaires
        /// </summary>
        public void razArchive()
        {
            _fichiers.Clear();
            foreach (string fichier in _temporaires.Where(File.Exists))
            {
                File.Delete(fichier);
            }
            _temporaires.Clear();
        }

        /// <summary>
        /// Description (clé=valeur) d'une archive ePOP ; vide si le fichier n'en est pas une
        /// </summary>
        internal static Dictionary<string, string> LireDescription(string archive)
        {
            Dictionary<string, string> description = new Dictionary<string, string>();
            try
            {
                using (ZipFile zip = new ZipFile(Plateforme.Chemin(archive)))
                {
                    ZipEntry entree = zip.GetEntry(NomDescription);
                    if (entree == null)
                    {
                        return description;
                    }
                    using (StreamReader lecteur = new StreamReader(zip.GetInputStream(entree)))
                    {
                        string ligne;
                        while ((ligne = lecteur.ReadLine()) != null)
                        {
                            int position = ligne.IndexOf('=');
                            if (position > 0 && position < ligne.Length - 1)
                            {
                                description[ligne.Substring(0, position)] = ligne.Substring(position + 1);
                            }
                        }
                    }
                }
            }
            catch (ZipException)
            {
            }
            return description;
        }
        #endregion
    }
}
