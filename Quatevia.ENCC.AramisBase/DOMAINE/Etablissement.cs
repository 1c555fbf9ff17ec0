using System;
using System.Collections.Generic;
using Quatevia.ENCC.AramisBase.SERVICE;
using Quatevia.Outils.ParamRep.Properties;
using System.Configuration;

namespace Quatevia.ENCC.AramisBase.DOMAINE
{
    /// <summary>
    /// Classe Etablissement.
    /// </summary>
    public class Etablissement
    {

        #region "Variables"
        /// <summary>
        /// Defaults to -1 until an identifier is assigned.
        /// </summary>
        private int _Id = -1;
        /// <summary>
        /// FINESS établissement.
        /// </summary>
        string _finess = "";

        /// <summary>
        /// Raison sociale établissement.
        /// </summary>
        string _raisonSoc = "";

        /// <summary>
        /// Année + Extention(séquence Validation).
        /// </summary>
        string _annee = "";
        /// <summary>
        /// Month and year stay at -1 until a period is assigned.
        /// </summary>
        int _periodeMois = -1;
        int _periodeAnnee = -1;


        Statut _statut;
        bool _etabCourant;




        /// <summary>
        /// Variable décrivant si l'établissement participe à l'ENC.
        /// </summary>
        bool _participationEnc = true;

        /// <summary>
        /// Contient les sous-établissements dialyse (activité externe).
        /// </summary>
        List<EtablissementGeo> _listEtabGeoDialsye = new List<EtablissementGeo>();


        #endregion

        #region "Constructeur"

        public Etablissement()
        {

        }



        #endregion

        #region "accesseurs"
        /// <summary>
        /// Identifiant de l'établissement.
        /// </summary>
        public int Id
        {
            get { return _Id; }
            set { _Id = value; }
        }

        /// <summary>
        /// FINESS de l'établissement.
        /// </summary>
        public string FINESS
        {
            get { return _finess; }
            // Setting FINESS also precomputes the working folder. It reads the year from
            // Etat.EtabEnCours, not from this instance's Annee, so Etat.EtabEnCours must already
            // be set.
            set { _finess = value;
            if(Etat.EtabEnCours.Annee == Convert.ToString(Etat.ANNEE_EN_COURS + 1))
                _cheminEtab = Etat.CheminTravail + _finess + "_" + (Etat.ANNEE_EN_COURS + 1) + "\\";
            else
                _cheminEtab = Etat.CheminTravail + _finess + "\\";            
            }
        }
        /// <summary>
        /// Raison Sociale de l'établissement.
        /// </summary>
        public string RaisonSociale
        {
            get { return _raisonSoc; }
            set { _raisonSoc = value; }
        }

        /// <summary>
        /// Statut de l'établissement.
        /// </summary>
        public Statut Statut
        {
            get { return _statut; }
            set { _statut = value; }
        }

        /// <summary>
        /// Décrit si il s'agit de l'établissement courant.
        /// Etablissement courant <=> etablissement en cours de traitement.
        /// </summary>
        public bool EtabCourant
        {
            get { return _etabCourant; }
            set { _etabCourant = value; }
        }

        /// <summary>
        /// Année + Extention (séquence validation).
        /// </summary>
        public string Annee
        {
            get { return _annee; }
            set { _annee = value; }
        }

        /// <summary>
        /// Type des séjours à analyser. Contient le type de vue en fonction des porte en compte.
        /// </summary>
        TypeIdentSejour _identsej;

        /// <summary>
        /// Type des séjours à analyser (En fonction des porte en compte).
        /// </summary>
        public TypeIdentSejour IdentSej
        {
            get { return _identsej; }
            set { _identsej = value; }
        }

        /// <summary>
        /// Type d'import des fichiers (Recommandé ou toutes les données).
        /// </summary>
        TypeImport _typeImportFichiers;

        /// <summary>
        /// Type d'import des fichiers (Recommandé ou toutes les données).
        /// </summary>
        public TypeImport TypeImportFichiers
        {
            get { return _typeImportFichiers; }
            set { _typeImportFichiers = value; }
        }


        /// <summary>
        /// Période choisi par l'utilisateur Mois.
        /// </summary>
        public int PeriodeMois
        {
            get { return _periodeMois; }
            set { _periodeMois = value; }
        }

        /// <summary>
        /// Période choisi par l'utilisateur Année.
        /// </summary>
        public int PeriodeAnnee
        {
            get { return _periodeAnnee; }
            set { _periodeAnnee = value; }
        }

        /// <summary>
        /// Stays null until assigned, which keeps "not chosen" distinct from false.
        /// </summary>
        bool? _periodeModeTest;

        /// <summary>
        /// Période choisi par l'utilisateur Mode test.
        /// Bool nullable.
        /// </summary>
        public bool? PeriodeModeTest
        {
            get { return _periodeModeTest; }
            set { _periodeModeTest = value; }
        }

        /// <summary>
        /// Chemin du fichier paramétrage.
        /// </summary>        
        string _fichierParam;

        /// <summary>
        /// Chemin du fichier paramétrage.
        /// </summary>        
        public string FichierParam
        {
            get { return _fichierParam; }
            set { _fichierParam = value; }
        }

        public string RepImportPMSI
        {
            get { return _repImportPMSI; }
            set { _repImportPMSI = value; }
        }

        string _repImportPMSI;
        string _repSauvegarde;

        /// <summary>
        /// Répertoire de sauvegarde des exports encc.
        /// </summary>
        public string RepSauvegarde
        {
            get { return _repSauvegarde; }
            set
            {
                // Every assignment saves the folder to the user settings first. The field changes
                // only after Save returns, so a failing save leaves the previous value.
                Settings.Default.RepertoireSauvegarde = value;
                Settings.Default.Save();
                _repSauvegarde = value;
            }
        }

        string _signaturePmsi;
        /// <summary>
        /// Signature PMSI de l'établissement décomposée : année et fichier QUATEVIA de l'année.
        /// </summary>
        public string SignaturePmsi
        {
            get { return _signaturePmsi; }
            set { _signaturePmsi = value; }
        }
        /// <summary>
        /// Participation de l'établissement à l'ENC de l'année.
        /// </summary>
        public bool ParticipationEnc
        {
            get { return _participationEnc; }
            set { _participationEnc = value; }
        }

        string _cheminEtab = "";
        /// <summary>
        /// Retourne le répertoire d'un établissement. Renvoi une exception si le répertoire n'a pas été passé à
        /// la dll.
        /// </summary>
        public string CheminEtablissement
        {
            get
            {
                if (string.IsNullOrEmpty(Etat.CheminTravail))
                    throw new Exception("Etat.CheminTravail non renseigné !");

                // This appends the separator to the shared Etat.CheminTravail itself, so every
                // later reader sees the normalised path. The concatenations below rely on that
                // trailing backslash.
                if (!Etat.CheminTravail.EndsWith("\\"))
                    Etat.CheminTravail += "\\";

                // Annee must match next year's number exactly. If ANNEE_EN_COURS is N and Annee is
                // the text of N+1, FINESS "123" gives CheminTravail + "123_N+1\". Any other Annee,
                // including one with an extension, falls back to CheminTravail + "123\".
                if (_annee == Convert.ToString(Etat.ANNEE_EN_COURS + 1))
                    _cheminEtab = Etat.CheminTravail + _finess + "_" + (Etat.ANNEE_EN_COURS + 1) + "\\";
                else
                    _cheminEtab = Etat.CheminTravail + _finess + "\\";

                // The folder is recomputed on every read and overwrites any value the FINESS
                // setter stored.
                return _cheminEtab; 
            }            
        }

        /// <summary>
        /// Répertoire des exports ENC.
        /// </summary>
        public string RepExportENC
        {
            get
            {
                // The REP_EXPORT key must exist in AppSettings, because a missing key makes
                // TrimStart throw. Leading backslashes are trimmed so the separator is not
                // doubled, e.g. "\Export\" becomes "Export\".
                return CheminEtablissement + ConfigurationManager.AppSettings["REP_EXPORT"].TrimStart('\\');
            }
        }

        /// <summary>
        /// Répertoire des fichiers PMSI (Nécessaire en dialyse).
        /// Les fichiers PMSI copié dans "Réception".
        /// </summary>
        public string RepFichiersPMSI
        {
            get
            {
                // The REP_PMSI key must exist, and leading backslashes are trimmed as for
                // REP_EXPORT.
                return CheminEtablissement + ConfigurationManager.AppSettings["REP_PMSI"].TrimStart('\\');
            }
        }

        /// <summary>
        /// Répertoire des fichiers annexes.
        /// </summary>
        public string CheminFichiers
        {
            get
            {
                // The REP_FICHIERS key must exist, and leading backslashes are trimmed as for
                // REP_EXPORT.
                return CheminEtablissement + ConfigurationManager.AppSettings["REP_FICHIERS"].TrimStart('\\');
            }
        }

        /// <summary>
        /// Liste des établissements dialyse.
        /// </summary>
        public List<EtablissementGeo> ListEtabGeoDialyse
        {
            get { return _listEtabGeoDialsye; }
            set { _listEtabGeoDialsye = value; }
        }

        /// <summary>
        /// Décrit si l'établissement est multi-finess dialyse.
        /// </summary>
        public bool EstMultiFinessDialyse
        {
            // Only two or more dialysis sub-establishments count as multi-FINESS; zero or one does
            // not.
            get { return _listEtabGeoDialsye.Count > 1; }
        }

        /// <summary>
        /// Retourne l'etablissement géographique dialyse en fonction du finess.
        /// Si l'établissement géo. n'est pas trouvé, renvoi un nouvel EtablissementGeo (vide).
        /// Si la liste d'établissement est de 0 rentre un établissement.
        /// </summary>
        /// <param name="finess">Finess de l'établissement géographique</param>
        /// <returns>Etablissement géographique dialyse</returns>
        public EtablissementGeo ObtenirEtabGeoDialyse(string finess)
        {
            // This never returns null. An empty list and an unmatched FINESS both yield a fresh
            // empty instance, so callers cannot tell the two cases apart.
            if (_listEtabGeoDialsye.Count == 0)
                return new EtablissementGeo();
            foreach (EtablissementGeo etabGeo in _listEtabGeoDialsye)
                if (etabGeo.FinessGeo == finess) return etabGeo;
            return new EtablissementGeo();
        }

        /// <summary>
        /// Retourne vrai si au moins un établissement ne contient aucun séjour dialyse.
        /// Il s'agit d'un sous établissement dialyse sans séjours (tout passe par l'établissement
        /// principal).
        /// </summary>
        public bool AvecEtabDialyseSansSejour
        {
            get
            {
                // An empty list gives false.
                foreach (EtablissementGeo etabGEO in _listEtabGeoDialsye)
                    if (etabGEO.EstDialyseSansSejour) return true;
                return false;
            }
        }
        #endregion
    }
}
