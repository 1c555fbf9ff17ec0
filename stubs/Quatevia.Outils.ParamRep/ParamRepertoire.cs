// Replacement of the Quatevia.Outils.ParamRep library: the working folder kept in the user settings.
using System;
using Quatevia.Outils.ParamRep.Properties;

namespace Quatevia.Outils.ParamRep
{
    public delegate void DelegEnregistrer();

    public class ParamRepertoire
    {
        #region Proprietes
        /// <summary>
        /// Répertoire de travail proposé quand aucun n'est enregistré
        /// </summary>
        public static string RepertoireDefaut { get; set; }

        /// <summary>
        /// Fichier (relatif au répertoire de travail) dont la présence signale des données existantes
        /// </summary>
        public static string FichierVerifPresence { get; set; }

        /// <summary>
        /// Méthode appelée après l'enregistrement d'un nouveau répertoire par ucParamRep
        /// </summary>
        public static DelegEnregistrer MethodeDelegEnregistrer { get; set; }

        public string RepertoireTravail
        {
            get { return Settings.Default.RepertoireTravail; }
        }
        #endregion

        #region Constructeurs
        public ParamRepertoire()
        {
        }

        public ParamRepertoire(string repertoireTravail, string fichierVerifPresence, string autre)
        {
            RepertoireDefaut = repertoireTravail;
            FichierVerifPresence = fichierVerifPresence;
        }
        #endregion

        #region Methodes
        /// <summary>
        /// Enregistre le répertoire de travail (et le répertoire de sauvegarde s'il est indiqué)
        /// </summary>
        public static void SaveParamRepertoire(string repertoireTravail, string repertoireSauvegarde, string autre)
        {
            Settings.Default.RepertoireTravail = repertoireTravail;
            if (!String.IsNullOrEmpty(repertoireSauvegarde))
            {
                Settings.Default.RepertoireSauvegarde = repertoireSauvegarde;
            }
            Settings.Default.Save();
        }
        #endregion
    }
}
