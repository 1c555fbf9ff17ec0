// Replacement of the Quatevia.ePMSI library: search of the user's save folder for the PMSI archive deposited on the platform.
using System;
using System.IO;
using System.Linq;

namespace Quatevia.ePMSI.ePmsiInfo
{
    public class EPmsiInfoException : Exception
    {
        public enum CodErreur { emptyPath, pathNotFound, fileNotFoundInpath, fileNotFoundInBD, fileWasDeletedFromBD }

        public CodErreur CodeErreur { get; private set; }

        public EPmsiInfoException(CodErreur codeErreur, string message) : base(message)
        {
            CodeErreur = codeErreur;
        }
    }

    public class Archive
    {
        #region Proprietes
        /// <summary>
        /// Dossier des archives PMSI de l'utilisateur (paires finess.annee.mois.*.in.zip / .out.zip)
        /// </summary>
        public string DossierSauvegarde { get; set; }
        public string RepertoireTmp { get; set; }
        /// <summary>
        /// Fins de noms de fichiers ignorés
        /// </summary>
        public string[] ExtensionsFiltrees { get; set; }
        #endregion

        #region Methodes
        /// <summary>
        /// Copie dans RepertoireTmp la paire d'archives dont le .in.zip a la signature indiquée ;
        /// retourne le chemin commun des deux fichiers, auquel il reste à ajouter "in.zip" ou "out.zip"
        /// </summary>
        public string SearchBackUpFile(string finess, string annee, string mois, string signatureArchive, string nomArchive)
        {
            if (String.IsNullOrWhiteSpace(DossierSauvegarde))
            {
                throw new EPmsiInfoException(EPmsiInfoException.CodErreur.emptyPath, "Le dossier des archives PMSI n'est pas renseigné.");
            }
            string dossier = Plateforme.Chemin(DossierSauvegarde);
            if (!Directory.Exists(dossier))
            {
                throw new EPmsiInfoException(EPmsiInfoException.CodErreur.pathNotFound, "Le dossier " + DossierSauvegarde + " n'existe pas.");
            }
            if (String.IsNullOrEmpty(signatureArchive) || signatureArchive == "KO")
            {
                throw new EPmsiInfoException(EPmsiInfoException.CodErreur.fileWasDeletedFromBD, "Aucune archive PMSI n'est déposée sur la plateforme pour cette période.");
            }
            string[] filtres = ExtensionsFiltrees ?? new string[0];
            string[] candidats = Directory.GetFiles(dossier, "*.in.zip")
                .Where(f => !filtres.Any(x => x != "" && f.EndsWith(x, StringComparison.OrdinalIgnoreCase)) && MemePeriode(Path.GetFileName(f), finess, annee, mois)
                    && File.Exists(f.Substring(0, f.Length - 6) + "out.zip"))
                .ToArray();
            if (candidats.Length == 0)
            {
                throw new EPmsiInfoException(EPmsiInfoException.CodErreur.fileNotFoundInpath, "Le dossier " + DossierSauvegarde + " ne contient aucune archive PMSI " + finess + "." + annee + "." + mois + ".");
            }
            string trouve = candidats.FirstOrDefault(f => String.Equals(Plateforme.Signature(f), signatureArchive, StringComparison.OrdinalIgnoreCase));
            if (trouve == null)
            {
                throw new EPmsiInfoException(EPmsiInfoException.CodErreur.fileNotFoundInBD, "Le dossier " + DossierSauvegarde + " ne contient pas l'archive PMSI " + nomArchive + " déposée sur la plateforme.");
            }
            string tmp = String.IsNullOrEmpty(RepertoireTmp) ? Path.GetTempPath() : Plateforme.Chemin(RepertoireTmp);
            Directory.CreateDirectory(tmp);
            string prefixe = Path.GetFileName(trouve);
            prefixe = prefixe.Substring(0, prefixe.Length - 6);
            File.Copy(trouve, Path.Combine(tmp, prefixe + "in.zip"), true);
            File.Copy(trouve.Substring(0, trouve.Length - 6) + "out.zip", Path.Combine(tmp, prefixe + "out.zip"), true);
            return Path.Combine(tmp, prefixe);
        }

        private static bool MemePeriode(string nom, string finess, string annee, string mois)
        {
            string[] parties = nom.Split('.');
            int a, m, an, mo;
            return parties.Length >= 5 && parties[0] == finess
                && int.TryParse(parties[1], out a) && int.TryParse(annee, out an) && a == an
                && int.TryParse(parties[2], out m) && int.TryParse(mois, out mo) && m == mo;
        }
        #endregion
    }
}
