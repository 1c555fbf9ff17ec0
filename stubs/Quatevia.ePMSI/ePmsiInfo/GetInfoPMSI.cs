// Replacement of the Quatevia.ePMSI library: information on the last PMSI archive deposited on the platform for a FINESS and period.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Net;

namespace Quatevia.ePMSI.ePmsiInfo
{
    public class GetInfoPMSI
    {
        public enum enumValeurCle { archiveName, signature, dateDepot }

        private readonly ParamInfoPMSI _param;
        private Hashtable _infosPMSI;
        private string _signatureArchive;

        public GetInfoPMSI(ParamInfoPMSI param)
        {
            _param = param;
        }

        #region Proprietes
        public IWebProxy ProxyParam { get; set; }

        /// <summary>
        /// Informations de la dernière archive déposée (vide si aucune)
        /// </summary>
        public Hashtable InfosPMSI
        {
            get { Charger(); return _infosPMSI; }
        }

        /// <summary>
        /// Signature de la dernière archive déposée ("KO" si aucune)
        /// </summary>
        public string SignatureArchive
        {
            get { Charger(); return _signatureArchive; }
        }
        #endregion

        #region Methodes
        private void Charger()
        {
            if (_infosPMSI != null)
            {
                return;
            }
            string dossier = Path.Combine(Plateforme.DossierExistant(_param.UrlAdressEpmsi), "pmsi", _param.Finess ?? "", _param.Annee.ToString(), _param.Periode.ToString("00"));
            FileInfo archive = Directory.Exists(dossier)
                ? new DirectoryInfo(dossier).GetFiles("*.zip").OrderBy(f => f.LastWriteTimeUtc).ThenBy(f => f.Name).LastOrDefault()
                : null;
            Hashtable infos = new Hashtable();
            _signatureArchive = "KO";
            if (archive != null)
            {
                string nom = archive.Name.EndsWith(".in.zip", StringComparison.OrdinalIgnoreCase) ? archive.Name.Substring(0, archive.Name.Length - 7) : Path.GetFileNameWithoutExtension(archive.Name);
                _signatureArchive = Plateforme.Signature(archive.FullName);
                infos[enumValeurCle.archiveName.ToString()] = nom;
                string fichierInfo = Path.Combine(dossier, nom + ".info");
                if (File.Exists(fichierInfo))
                {
                    foreach (string ligne in File.ReadAllLines(fichierInfo).Where(l => l.IndexOf('=') > 0))
                    {
                        infos[ligne.Substring(0, ligne.IndexOf('=')).Trim()] = ligne.Substring(ligne.IndexOf('=') + 1).Trim();
                    }
                }
            }
            _infosPMSI = infos;
        }
        #endregion
    }
}
