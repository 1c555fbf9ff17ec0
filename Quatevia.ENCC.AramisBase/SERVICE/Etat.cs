/*
 * Holds process-wide static state: paths, the main and per-establishment databases, the current
 * establishment, and the bounds of the PMSI SSR year. Assigning EtabEnCours drives a fixed
 * sequence: close the previous establishment database, open the new one, run EventInit, load the
 * geographic list through EtablissementGeoSrv, and, on a change of establishment or year, run
 * EventRechargeMenu. While no establishment database is open, BaseEtab falls back to the main
 * database. The period dates are computed lazily from ANNEE_EN_COURS.
 */
using System;
using System.IO;
using System.Configuration;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.DAL;
using Quatevia.ENCC.AramisBase.SERVICE;
using System.Windows.Forms;


namespace Quatevia.ENCC.AramisBase.SERVICE
{
    public static class Etat
    {

         public delegate void RoutineInitBase();
        public delegate void RoutineRechargeMenu();
        public static string DernierCheminSelection;
        public static bool ConflitUtilisateur = false;
        /// <summary>
        /// Holds the executable's folder with a trailing backslash, so callers can append relative
        /// paths such as Resources\ directly.
        /// </summary>
        public static string CheminApplication = new FileInfo(Application.ExecutablePath).DirectoryName + @"\" ;
        public static string CheminTravail = "";
        static GestionBase _baseMain = null;
        static GestionBase _baseEtab = null;

        #region Gestion des dates de l'année PMSI* SSR

        private static DateTime _premJourPMSI_SSR_N = DateTime.MinValue;
        private static DateTime _premJourPMSI_SSR_Nplus1 = DateTime.MinValue;
        private static DateTime _derJourPMSI_SSR_N = DateTime.MinValue;
        private static DateTime _derJourPMSI_SSR_Nplus1 = DateTime.MinValue;
        
        /// <summary>
        /// Year N runs from its first Monday to the day before year N+1's first Monday, and N+1
        /// ends the day before N+2's first Monday. ANNEE_EN_COURS must already hold a valid year,
        /// because the DateTime constructor rejects 0.
        /// </summary>
        public static void SetJoursPMSI_SSR()
        {
            //*ces jours ci determinent le découpage en periode ano 4766 et OPTION aramis
            //les fichier FichSSR sont des fichier PMSI permettant de construire les FICHSSR_PERIODE_ANO
            //ces dates permettent de déterminer N et N+1
            _premJourPMSI_SSR_N = PremierJourAnneePMSI(ANNEE_EN_COURS);
            _premJourPMSI_SSR_Nplus1 = PremierJourAnneePMSI(ANNEE_EN_COURS + 1);
            _derJourPMSI_SSR_N = _premJourPMSI_SSR_Nplus1.AddDays(-1);
            _derJourPMSI_SSR_Nplus1 = PremierJourAnneePMSI(ANNEE_EN_COURS + 2).AddDays(-1);
        }
        
        /// <summary>
        /// Returns the Monday of the week that contains 4 January. If that day is a Thursday
        /// (DayOfWeek 4), it steps back 3 days. Sunday has DayOfWeek 0, where the formula would
        /// move forward one day, so that case steps back 6 days instead.
        /// </summary>
        private static DateTime PremierJourAnneePMSI(int annee)
        {
            DateTime premJour = DateTime.MinValue;
            DateTime jour4 = new DateTime(annee, 1, 4);
    
            //premier lundi avant le 4 janvier.
            if (jour4.DayOfWeek != DayOfWeek.Sunday)
            {
                premJour = jour4.AddDays(-((int)jour4.DayOfWeek - 1));
            }
            else //dimanche
            {
                premJour = jour4.AddDays(-6);
            }
            return premJour;
        }

        /// <summary>
        /// 1er jour de la periode pmsi ssr
        /// </summary>
        public static DateTime PremJourPMSI_SSR
        {
            get
            {
                // MinValue means the dates are not yet computed. Once they are set, later changes
                // to ANNEE_EN_COURS have no effect until SetJoursPMSI_SSR runs again.
                if (_premJourPMSI_SSR_N == DateTime.MinValue)
                    SetJoursPMSI_SSR();
                // Any PeriodeAnnee other than ANNEE_EN_COURS selects the N+1 bounds, not only
                // ANNEE_EN_COURS + 1.
                if (EtabEnCours == null || EtabEnCours.PeriodeAnnee == ANNEE_EN_COURS)
                    return _premJourPMSI_SSR_N;
                else
                    return _premJourPMSI_SSR_Nplus1;
            }
        }

        /// <summary>
        /// dernier jour de la periode PMSI ssr
        /// </summary>
        public static DateTime DerJourPMSI_SSR
        {
            get
            {
                if (_derJourPMSI_SSR_N == DateTime.MinValue)
                    SetJoursPMSI_SSR();

                if (EtabEnCours == null || EtabEnCours.PeriodeAnnee == ANNEE_EN_COURS)
                    return _derJourPMSI_SSR_N;
                else
                    return _derJourPMSI_SSR_Nplus1;
            }
        }

        #endregion


        private static champPMSI _champPMSI;
        public static champPMSI ChampPMSI
        {
            get { return Etat._champPMSI; }
            set { Etat._champPMSI = value; }
        }

        
        public static string RepTravailDefaut
        {
            get
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\ATIH\ARAMIS_" + Etat.ChampPMSI + @"\DATA_" + Etat.ANNEE_EN_COURS.ToString() + @"\";
            }
        }

     

        public static int ANNEE_EN_COURS = 0;

      

        /// <summary>
        /// chemin complet de la base de donnée principal , Main
        /// </summary>
        public static string NomBDDPrincipale
        {
            get
            {
                
                // Trailing backslashes are trimmed, so REP_BD must supply its own leading
                // separator; a missing setting concatenates as an empty string.
                if (!String.IsNullOrEmpty(CheminTravail))
                    return CheminTravail.TrimEnd(new char[] { '\\' }) + ConfigurationManager.AppSettings["REP_BD"] + ConfigurationManager.AppSettings["NOM_BD"];
                else
                     return RepTravailDefaut.TrimEnd(new char[] { '\\' }) + ConfigurationManager.AppSettings["REP_BD"] + ConfigurationManager.AppSettings["NOM_BD"];
               
            }
        }

        private static RoutineInitBase _eventInit;
        public static RoutineInitBase EventInit
        {
            get { return Etat._eventInit; }
            set { Etat._eventInit = value; }
        }

        private static Etablissement _etabEnCours;
        public static Etablissement EtabEnCours
        {
            get
            {
                // Never returns null: a blank Etablissement is created on the first read.
                if (_etabEnCours == null)
                {
                    _etabEnCours = new Etablissement();
                }


                return _etabEnCours;
            }
            set
            {
                // Identity is FINESS concatenated with Annee, and a null value or no previous
                // establishment counts as a change. Setting the same establishment again still
                // reopens its database and reloads the geographic list, but skips the menu reload.
                bool bChangementDEtablissement = value == null || _etabEnCours == null || _etabEnCours.FINESS + _etabEnCours.Annee != value.FINESS + value.Annee ;
                _etabEnCours = value;
                if (_etabEnCours != null)
                {
                    // With an empty FINESS, only the reference changes and the open establishment
                    // database is kept.
                    if (!String.IsNullOrEmpty(_etabEnCours.FINESS))
                    {
                        string nomBDDEtablissement = _etabEnCours.CheminEtablissement + @"BD\Data_" + _etabEnCours.FINESS + @".sq3";

                        if (_eventInit == null)
                            throw new Exception("la méthode déléguée 'RoutineInitBase' doit être renseignée");

                            // The old database is closed before the swap. _eventInit and the
                            // geographic lookup run afterwards, so both use the new database.
                            if( _baseEtab != null)
                                _baseEtab.FermetureBase();
                            _baseEtab = new GestionBase( new FileInfo( nomBDDEtablissement)  );
                       
                         _eventInit();
                          
                        //recuperer liste Geo
                        if (Etat.ChampPMSI == champPMSI.MCO)
                            _etabEnCours.ListEtabGeoDialyse = new EtablissementGeoSrv().ObtenirListeEtabGeo(_etabEnCours.FINESS);
                        else if (Etat.ChampPMSI == champPMSI.HAD)
                            _etabEnCours.ListEtabGeoDialyse = new EtablissementGeoSrv().ObtenirListeEtabGeoHAD(_etabEnCours.FINESS);

                        //recharger le menu au cas ou 
                        if (bChangementDEtablissement)
                            _eventRechargeMenu();
                    }
                }
                else
                {
                    if (_baseEtab != null)
                        _baseEtab.FermetureBase();
                    // Clearing the establishment database makes BaseEtab fall back to the main
                    // one.
                    BaseEtab = null;
                }
            }
        }

      

        public static string MenuXMLDefinition { get; set; }

        private static RoutineRechargeMenu _eventRechargeMenu;
        public static RoutineRechargeMenu EventRechargeMenu
        {
            get { return Etat._eventRechargeMenu; }
            set { Etat._eventRechargeMenu = value; }
        }

        public static GestionBase BaseMain
        {
            get
            {
                // NomBDDPrincipale is read only on first access, so CheminTravail must be set
                // before then.
                if (_baseMain == null)
                {
                    _baseMain = new GestionBase(new FileInfo(NomBDDPrincipale));
                }
                return _baseMain;
                
            }
            set { _baseMain = value; }
        }

        public static GestionBase BaseEtab
        {
            get
            {
                // The fallback uses the _baseMain field, not the BaseMain property, so it returns
                // null if BaseMain has never been read.
                if (_baseEtab != null)
                    return _baseEtab;
                else
                    return _baseMain;
            }
            set { _baseEtab = value; }
        }


    }
}
