/*
 * Detects administrative stay numbers linked to several SSR stay numbers by rebuilding a
 * SEJOURDOUBLON table from fixed queries and reading it back. ControleDoublonSejour drives the
 * run: it deletes the previous CSV report, rebuilds the table and loads its rows into
 * _listeSejDoublon. It turns each row into a CG100 error and writes the report only when at least
 * one duplicate was found. ListeSejDoublon returns the cached list or queries the table again, and
 * gets null when the table does not exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.SERVICE;
using System.Data.SqlClient;
using System.IO;
using Quatevia.ENCC.AramisBase.Common;
using System.Configuration;

namespace Quatevia.ENCC.Aramis.Service
{
    public class SejourDoublonSrv : ControlerSrv
    {
        private int _idfichier;
        private dsControle _dsControl = new dsControle();
        /// <summary>
        /// The report file name is the RAPPORT_ERREUR_DOUBLON setting plus .csv. CheminFichierCSV
        /// joins it to the working folder set in the constructor.
        /// </summary>
        private string _nomfichierCsv = ConfigurationManager.AppSettings["RAPPORT_ERREUR_DOUBLON"] + ".csv";
        /// <summary>
        /// This cache is shared by ControleDoublonSejour, RecupererTousLesDoublonsRHS and
        /// ListeSejDoublon. Null means it was never loaded, or the table was missing at the last
        /// query.
        /// </summary>
        private List<SejourDoublon> _listeSejDoublon;

        /// <summary>
        /// constructeur de la classe.
        /// </summary>
        public SejourDoublonSrv()
        {
            // The working folder is the current establishment's path plus the REP_PMSI setting,
            // and CheminFichierCSV depends on it.
            RepTravailFichiers = Quatevia.ENCC.AramisBase.SERVICE.Etat.EtabEnCours.CheminEtablissement + ConfigurationSettings.AppSettings["REP_PMSI"];
        }

        public dsControle DsControl
        {
            get { return _dsControl; }
        }

        /// <summary>
        /// id du fichier en cours de contrôle.
        /// </summary>
        public int Idfichier
        {
            get { return _idfichier; }
            set { _idfichier = value; }
        }

        public string CheminFichierCSV
        {
            get { return RepTravailFichiers + _nomfichierCsv; }
        }

        public List<SejourDoublon> ListeSejDoublon
        {
            get
            {
                // A non-null cache wins. Otherwise the query fills the cache and returns it, or
                // returns null when SEJOURDOUBLON is absent.
                if (_listeSejDoublon != null)
                    return _listeSejDoublon;
                else return RecupererTousLesDoublonsRHS();
            }
            set { _listeSejDoublon = value; }
        }


        /// <summary>
        /// Controler les séjours doublons(path qui aura contenu dans le fichier rhs)
        /// </summary>
        public dsControle ControleDoublonSejour(string nomFicRhs)
        {
            // Reset to an empty list before anything can fail. If loading throws, the finally
            // block sees a count of zero and skips the report.
            _listeSejDoublon = new List<SejourDoublon>();

            // The old report is removed first, so a run with no duplicates leaves no CSV file
            // behind.
            if (File.Exists(CheminFichierCSV))
            {
                File.Delete(CheminFichierCSV);
            }

            _dsControl = new dsControle();
            // Id 99 marks this check in the error dataset, together with the RHS file name given
            // by the caller.
            _dsControl.FichierEnControl = new FichierImport(99, nomFicRhs);

            try
            {

                ChargerTableSejourDoublon();
                _listeSejDoublon = RecupererTousLesDoublonsRHS();

                //Construction du DsControle
                foreach (SejourDoublon s in _listeSejDoublon)
                {
                    // Adds one CG100 per duplicate row, with the RHS Id passed where other checks
                    // pass a line number.
                    AjouterErreurDsControl(ref _dsControl, "CG100", "N° de séjour administratif avec plusieurs n° de séjour SSR",
                       "n° admin. : " + s.NumAdministratif + " - n° séjour SSR : " + s.NumSejourSSR, true, s.IdRHS);
                }

                return _dsControl;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (_listeSejDoublon.Count > 0)
                {
                    // The report is recorded as interrupted, with the duplicate count passed as
                    // the line count.
                    EnregistrerDsControl(_dsControl, true, _listeSejDoublon.Count, _nomfichierCsv, false);
                }
            }
        }

        /// <summary>
        /// Récupérer tous les doublons sur la table SejourDoublon
        /// </summary>
        /// <returns>Liste des sejour doublons</returns>
        public List<SejourDoublon> RecupererTousLesDoublonsRHS()
        {
            try
            {
                // Returns null rather than an empty list when the table does not exist. When it
                // does exist, the cache is replaced by the fresh result.
                if (Quatevia.ENCC.AramisBase.SERVICE.Etat.BaseEtab.VerificationTableExist("SEJOURDOUBLON"))
                {
                    _listeSejDoublon = TransformerEnListSejourDoublon(Quatevia.ENCC.AramisBase.SERVICE.Etat.BaseEtab.Selection(RequeteSSR.SELECT_SEJOUR_DOUBLON_RHS));
                    return _listeSejDoublon;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "RecupererTousLesDoublonsRHS");
            }
        }

        #region Méthodes privées

        /// <summary>
        /// Charger les sejour doublons dans la tables SEJOURDOUBLON
        /// </summary>
        private void ChargerTableSejourDoublon()
        {
            try
            {
                //Supp table si existante
                if (Quatevia.ENCC.AramisBase.SERVICE.Etat.BaseEtab.VerificationTableExist("SEJOURDOUBLON"))
                {
                    // Drops SEJOURDOUBLON and SEJOURDOUBLON_FICHIER when present, but only
                    // SEJOURDOUBLON is recreated here.
                    Quatevia.ENCC.AramisBase.SERVICE.Etat.BaseEtab.DropTable("drop table SEJOURDOUBLON");
                }
                if(Quatevia.ENCC.AramisBase.SERVICE.Etat.BaseEtab.VerificationTableExist("SEJOURDOUBLON_FICHIER"))
                {
                    Quatevia.ENCC.AramisBase.SERVICE.Etat.BaseEtab.DropTable("drop table SEJOURDOUBLON_FICHIER");
                }
                //Création table
                if (!Quatevia.ENCC.AramisBase.SERVICE.Etat.BaseEtab.CreationNouvelleTable(RequeteSSR.CREATE_TABLE_SEJOUR_DOUBLON))
                {
                    throw new Exception(string.Format(Message.ERREUR_CREATION_TABLE, "SEJOURDOUBLON"));
                }
                //Insertion dans la table
                Quatevia.ENCC.AramisBase.SERVICE.Etat.BaseEtab.Insertion(RequeteSSR.INSERT_SEJOUR_DOUBLON);
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "ChargerTableSejourDoublon");
            }
        }

        /// <summary>
        /// Creation sejour doublon
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        private List<SejourDoublon> TransformerEnListSejourDoublon(List<List<object>> list)
        {
            List<SejourDoublon> lstS = new List<SejourDoublon>();
            try
            {
                foreach (List<object> l in list)
                {
                    SejourDoublon s = new SejourDoublon();
                    // Positions are 0 RHS Id, 1 SSR stay number, 2 administrative number and 3
                    // internal stay number. Convert.ToString turns null or DBNull into an empty
                    // string, while Convert.ToInt32 on DBNull throws and the error is wrapped.
                    s.IdRHS = Convert.ToInt32(l[0]);
                    s.NumSejourSSR = Convert.ToString(l[1]);
                    s.NumAdministratif = Convert.ToString(l[2]);
                    s.NumSejourInterne = Convert.ToString(l[3]);
                    lstS.Add(s);
                }
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "TransformerEnListSejourDoublon");
            }
            return lstS;
        }
        #endregion
    }
}
