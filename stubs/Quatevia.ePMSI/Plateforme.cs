// Replacement of the Quatevia.ePMSI library (client of the e-PMSI / ePOP platform): the platform is a folder on this machine.
// The folder is named by EPOPClientConfiguration.EpmsiURL (a plain path or a file:// URL); an empty or http(s) URL means
// "the EpmsiURL saved in the configuration file". Layout of the platform folder:
//   pmsi\<finess>\<annee>\<periode on 2 digits>\<archive>.in.zip   PMSI archives deposited (the newest one is "the last");
//                                                  <archive>.info  optional key=value lines added to GetInfoPMSI.InfosPMSI
//   transmissions\<finess>.<annee>.<periode>.pop.zip              baskets transmitted by ClientTransmitter
//   versions\<application>.txt                                   software versions, one a line, oldest first
// Signatures (archives, ePOP client) are the MD5 of the file's content in lower-case hex.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Quatevia.ePMSI
{
    internal static class Plateforme
    {
        internal static string Chemin(string chemin)
        {
            return Path.DirectorySeparatorChar == '\\' || chemin == null ? chemin : chemin.Replace('\\', Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// Dossier de la plateforme nommé par l'URL, ou par l'URL enregistrée dans la configuration (null si aucun)
        /// </summary>
        internal static string Dossier(string url)
        {
            string dossier = DossierLocal(url);
            if (dossier == null)
            {
                EPOPClientConfiguration configuration = new EPOPClientConfiguration();
                configuration.LoadFromFile();
                dossier = DossierLocal(configuration.EpmsiURL);
            }
            return dossier;
        }

        /// <summary>
        /// Dossier de la plateforme, qui doit exister
        /// </summary>
        internal static string DossierExistant(string url)
        {
            string dossier = Dossier(url);
            if (dossier == null || !Directory.Exists(dossier))
            {
                throw new DirectoryNotFoundException("La plateforme est introuvable : " + (dossier ?? "aucun dossier de plateforme n'est paramétré") + ".");
            }
            return dossier;
        }

        private static string DossierLocal(string url)
        {
            if (String.IsNullOrWhiteSpace(url))
            {
                return null;
            }
            Uri uri;
            if (Uri.TryCreate(url.Trim(), UriKind.Absolute, out uri))
            {
                return uri.IsFile ? Chemin(uri.LocalPath) : null;
            }
            return Path.GetFullPath(Chemin(url.Trim()));
        }

        internal static string Signature(string fichier)
        {
            using (MD5 md5 = MD5.Create())
            using (FileStream flux = File.OpenRead(Chemin(fichier)))
            {
                StringBuilder signature = new StringBuilder();
                foreach (byte octet in md5.ComputeHash(flux))
                {
                    signature.Append(octet.ToString("x2"));
                }
                return signature.ToString();
            }
        }
    }
}
