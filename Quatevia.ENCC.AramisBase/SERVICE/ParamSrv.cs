/*
 * Stores three application settings as text keys and values in a parameter table of the main
 * database (Etat.BaseMain), with one write method and one read method per key. All of them go
 * through Enregistrer and Obtenir. Both create the table on demand, so reading a setting before it
 * was ever written returns "" instead of failing. Failures are wrapped in an AramisException named
 * after the public method.
 */
using System;
using System.Data;
using Quatevia.ENCC.AramisBase.Common;
using Quatevia.ENCC.AramisBase.DOMAINE;

namespace Quatevia.ENCC.AramisBase.SERVICE
{
    /// <summary>
    /// Paramètres de l'application, gardés dans la base principale
    /// </summary>
    public class ParamSrv
    {
        /// <summary>
        /// These strings are stored in the Cle column, so changing one loses access to the value
        /// already saved under the old key.
        /// </summary>
        private const string CLE_ENVIRONNEMENT_PMSI = "EnvironnementPMSI";
        private const string CLE_UTILISATEUR_EN_COURS = "UtilisateurEnCours";
        private const string CLE_AFFICHER_ACCUEIL = "AfficherAccueil";

        #region Environnement PMSI

        /// <summary>
        /// Enregistre l'environnement de la plateforme : "" (production), "DEVEL" ou "VALID"
        /// </summary>
        public void EnregistrerEnvironnementPMSI(string environnement)
        {
            try
            {
                Enregistrer(CLE_ENVIRONNEMENT_PMSI, environnement);
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "EnregistrerEnvironnementPMSI");
            }
        }

        /// <summary>
        /// Environnement de la plateforme : "" (production), "DEVEL" ou "VALID"
        /// </summary>
        public string ObtenirEnvironnementPMSI()
        {
            try
            {
                return Obtenir(CLE_ENVIRONNEMENT_PMSI);
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "ObtenirEnvironnementPMSI");
            }
        }

        #endregion

        #region Utilisateur en cours

        /// <summary>
        /// Enregistre l'utilisateur qui travaille sur les données ("" quand il quitte)
        /// </summary>
        public void EnregistrerUtilEnCours(string nomUtilisateur)
        {
            try
            {
                Enregistrer(CLE_UTILISATEUR_EN_COURS, nomUtilisateur);
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "EnregistrerUtilEnCours");
            }
        }

        /// <summary>
        /// Utilisateur qui travaille sur les données, "" si aucun
        /// </summary>
        public string ObtenirUtilEnCours()
        {
            try
            {
                return Obtenir(CLE_UTILISATEUR_EN_COURS);
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "ObtenirUtilEnCours");
            }
        }

        #endregion

        #region Message d'accueil

        /// <summary>
        /// Enregistre le choix d'affichage du message d'accueil ("" : afficher, "NON" : ne plus afficher)
        /// </summary>
        public void EnregistrerAfficherAccueil(string afficherAccueil)
        {
            try
            {
                Enregistrer(CLE_AFFICHER_ACCUEIL, afficherAccueil);
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "EnregistrerAfficherAccueil");
            }
        }

        /// <summary>
        /// Choix d'affichage du message d'accueil : "" pour l'afficher
        /// </summary>
        public string Obtenir_AfficherAccueil()
        {
            try
            {
                return Obtenir(CLE_AFFICHER_ACCUEIL);
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "Obtenir_AfficherAccueil");
            }
        }

        #endregion

        #region private

        private void CreationTableParam()
        {
            if (!Etat.BaseMain.VerificationTableExist(Requete.TABLE_PARAM) && !Etat.BaseMain.CreationNouvelleTable(Requete.CREATION_TABLE_PARAM))
            {
                throw new Exception(string.Format(Message.ERREUR_CREATION_TABLE, Requete.TABLE_PARAM));
            }
        }

        private void Enregistrer(string cle, string valeur)
        {
            CreationTableParam();
            Format f = new Format();
            f.ChampFormat.Add(new ChampFormat("Cle", 0, 0, DbType.String, cle));
            // A null value is stored as "", so reading back gives "" for both null and empty.
            f.ChampFormat.Add(new ChampFormat("Valeur", 0, 0, DbType.String, valeur ?? ""));
            // A false result from Insertion becomes an exception that names the parameter table.
            if (!Etat.BaseMain.Insertion(Requete.INSERTION_PARAM, f))
            {
                throw new Exception(Message.ERREUR_INSERTION_TABLE + Requete.TABLE_PARAM);
            }
        }

        private string Obtenir(string cle)
        {
            // The table is created even on a read, so a first read on a fresh database succeeds.
            CreationTableParam();
            Format f = new Format();
            f.ChampFormat.Add(new ChampFormat("Cle", 0, 0, DbType.String, cle));
            object valeur = Etat.BaseMain.SelectionScalar(Requete.SELECT_PARAM, f);
            // A missing row (null) and a NULL column (DBNull) both come back as "".
            return valeur == null || valeur == DBNull.Value ? "" : valeur.ToString();
        }

        #endregion
    }
}
