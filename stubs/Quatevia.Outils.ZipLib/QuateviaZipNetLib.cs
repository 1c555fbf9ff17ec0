// Replacement of the Quatevia.Outils.ZipLib library: zip and unzip through the SharpZipLib package (passwords included).
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace Quatevia.Outils.ZipLib
{
    public class QuateviaZipNetLib
    {
        #region Proprietes
        public string ZipFileName { get; set; }
        public string OutputFolder { get; set; }
        public string Password { get; set; }
        #endregion

        #region Methodes
        /// <summary>
        /// Décompresse ZipFileName dans OutputFolder
        /// </summary>
        public void Unzip()
        {
            string dossier = Path.GetFullPath(Chemin(OutputFolder));
            Directory.CreateDirectory(dossier);
            using (ZipFile zip = new ZipFile(Chemin(ZipFileName)))
            {
                if (!String.IsNullOrEmpty(Password))
                {
                    zip.Password = Password;
                }
                foreach (ZipEntry entree in zip)
                {
                    string cible = Path.GetFullPath(Path.Combine(dossier, Chemin(entree.Name.Replace('/', '\\'))));
                    if (entree.IsDirectory)
                    {
                        Directory.CreateDirectory(cible);
                        continue;
                    }
                    Directory.CreateDirectory(Path.GetDirectoryName(cible));
                    using (Stream source = zip.GetInputStream(entree))
                    using (FileStream destination = File.Create(cible))
                    {
                        source.CopyTo(destination);
                    }
                }
            }
        }

        /// <summary>
        /// Crée ZipFileName avec les fichiers indiqués (à plat)
        /// </summary>
        public void Zip(params string[] fichiers)
        {
            string archive = Chemin(ZipFileName);
            if (File.Exists(archive))
            {
                File.Delete(archive);
            }
            using (ZipFile zip = ZipFile.Create(archive))
            {
                if (!String.IsNullOrEmpty(Password))
                {
                    zip.Password = Password;
                }
                zip.BeginUpdate();
                foreach (string fichier in fichiers)
                {
                    zip.Add(Chemin(fichier), Path.GetFileName(Chemin(fichier)));
                }
                zip.CommitUpdate();
            }
        }

        private static string Chemin(string chemin)
        {
            return Path.DirectorySeparatorChar == '\\' ? chemin : chemin.Replace('\\', Path.DirectorySeparatorChar);
        }
        #endregion
    }
}
