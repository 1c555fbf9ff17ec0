/*
 * Checks a two-field, semicolon-separated file that links medical units to activity SA codes, or
 * checks an in-memory list of SA objects. Each failed check is written as a coded error into a
 * dsControle dataset, which the base class saves. ControleFichierUMSAC reads the file line by line
 * and runs format checks, then field checks against the establishment database, collecting the
 * units and SA numbers it sees. After reading, it reports every reference unit and every activity
 * SA that never appeared. ControleListSA runs only the blank-number and SA coverage checks.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using System.Configuration;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.Aramis.DOMAINE;
using Quatevia.ENCC.AramisBase.Common;
using Quatevia.ENCC.AramisBase.SERVICE.IMPORTFICHIER;
using Quatevia.ENCC.AramisBase.SERVICE;

namespace Quatevia.ENCC.Aramis.Service
{
    #region Controle du fichier
    public class F01_CorrespUMSACSrv : Quatevia.ENCC.AramisBase.SERVICE.ControlerSrv
    {
        private int _idfichier;
        private string _nomfichier;
        #region GetterSetter

        public int Idfichier
        {
            get { return _idfichier; }
            set { _idfichier = value; }
        }

        public string Nomfichier
        {
            get { return _nomfichier; }
            set { _nomfichier = value; }
        }

        public dsControle DsControl
        {
            get { return _dsControl; }
        }

        public List<SA> ListSA
        {
            get { return _lstSA; }
        }

        /// <summary>
        /// Returns the base-class counter, which the last control call set to the number of
        /// non-blank file lines or the number of list items.
        /// </summary>
        public int NbLigne
        {
            get { return base.Nbligne; }
        }

        /// <summary>
        /// Filled by ControleFichierUMSAC with one SA per line that passed the delimiter and
        /// field-count checks, including lines that later failed a field check.
        /// </summary>
        private List<SA> _lstSA = new List<SA>();

        #endregion
        private dsControle _dsControl;

        public F01_CorrespUMSACSrv()
        {
        }

        /// <summary>
        /// Méthode devant etre utilisée pour le contrôle de fichier UMSAC seul
        /// cad directement appelée depuis la fenêtre d'import UMSAC
        /// </summary>
        /// <param name="nomfichier"></param>
        /// <returns></returns>
        public dsControle ControleFichierUMSAC(string nomfichier)
        {
            // A new dataset on each call, so DsControl only ever reflects the most recent control.
            _dsControl = new dsControle();
            StreamReader lectureFichier = null;
            bool bAvecErreur = false;
            // The file id is fixed at 1 here, whereas ControleListSA uses the Idfichier property.
            _dsControl.FichierEnControl = new FichierImport(1,nomfichier);
            try
            {
                //On recupere la chaine de chaque ligne du fichier une a une
                string ligne = null;
                int numeroLigne = 0;
                _lstSA.Clear();
                bool present = false;
                List<string> lstum = new List<string>();
                List<string> lstsac = new List<string>();

                // Charge la liste en cache
                RHSSrv rhsSrv = new RHSSrv();
                // Reference units; each one missing from the file produces an F1-C03 error after
                // the read loop.
                List<RHS> tousRhs = rhsSrv.RecupererUm();
                
                // Charge la liste en cache
                SaSrv sSrv = new SaSrv();
                // Activity SAs; each one whose number never appears in the file produces an F1-C05
                // error.
                List<SA> tousSA = sSrv.RecupererSAParType(TypeSA.Activite);

                lectureFichier = new StreamReader(nomfichier);
                Nbligne = 0;
                while ((ligne = lectureFichier.ReadLine()) != null)
                {
                    // Lines that are empty or only whitespace are ignored entirely and are not
                    // counted.
                    if (string.IsNullOrEmpty(ligne.Trim()) == false)
                    {
                        bool bAvecErreurlocal = false;
                        Nbligne++;
                        numeroLigne++;

                        //Vérification 2: le delimiteur (CG001)
                        if (!controledelimiteur(ligne))
                        {
                            AjouterErreurDsControl(ref _dsControl, "CG001", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG001, ligne, true, numeroLigne);
                            bAvecErreurlocal = true;
                        }

                        // Vérification du nombre de champs (CG002)
                        if (!controleNombreChamp(ligne, 2))
                        {
                            // Both format checks run even when the first fails, so one malformed
                            // line can log both CG001 and CG002.
                            AjouterErreurDsControl(ref _dsControl, "CG002", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG002, ligne, true, numeroLigne);
                            bAvecErreurlocal = true;
                        }

                        // The field checks index tabligne[0] and tabligne[1], so they only run
                        // after the field-count check has passed.
                        if (bAvecErreurlocal == false)
                        {
                            string[] tabligne = ligne.Split(';');

                            // The array and the line are passed by ref and may be rewritten, so
                            // later errors quote the transformed line.
                            Quatevia.ENCC.AramisBase.SERVICE.Utils.TransformationParametre(ref tabligne, ref ligne);

                            //Vérification 3 : doublons (F1-C01)
                            foreach (string list in lstum)
                            {
                                // lstum holds each unit once, so every repeat of a unit after its
                                // first line logs one F1-C01. A unit on three lines gives two
                                // errors.
                                if (list == tabligne[0])
                                {
                                    AjouterErreurDsControl(ref _dsControl, "F1-C01", Controle.LIB_F1_C01, ligne, true, numeroLigne);
                                    bAvecErreurlocal = true;
                                }
                            }

                            //Vérification 6 : appartenance du champ Unité médicale à la table RHS (F1-C02)
                            Quatevia.ENCC.AramisBase.DOMAINE.Format formatRHS = new Format();
                            formatRHS.ChampFormat.Add(new ChampFormat("NumUm", 0, 0, DbType.String, tabligne[0]));
                            // A count query with the unit number as parameter; zero rows means the
                            // unit is unknown to the establishment.
                            if (Quatevia.ENCC.AramisBase.SERVICE.Etat.BaseEtab.SelectionCount(RequeteSSR.SELECT_UM_PARNUM,formatRHS) == 0)
                            {
                                AjouterErreurDsControl(ref _dsControl, "F1-C02", Controle.LIB_F1_C02, ligne, true, numeroLigne);
                                bAvecErreurlocal = true;
                            }

                            // Vérification 11 : champ Unité Médicale non Nul (F1-C06)
                            if (controlChampNonNull(tabligne[0]) == false)
                            {
                                AjouterErreurDsControl(ref _dsControl, "F1-C06", Controle.LIB_F1_C06, ligne, true, numeroLigne);
                                bAvecErreurlocal = true;
                            }

                            // Vérification 12 : champ SAC non Nul (F1-C07)
                            if (controlChampNonNull(tabligne[1]) == false)
                            {
                                AjouterErreurDsControl(ref _dsControl, "F1-C07", Controle.LIB_F1_C07, ligne, true, numeroLigne);
                                bAvecErreurlocal = true;
                            }

                            //Ajout du champ à la liste des champs possibles
                            if (!lstum.Contains(tabligne[0]))
                                lstum.Add(tabligne[0]);

                            //Vérification 5 : appartenance du champ SAC à la table SA (F1-C04)
                            Quatevia.ENCC.AramisBase.DOMAINE.Format formatSA = new Format();
                            formatSA.ChampFormat.Add(new ChampFormat("Numero", 0, 0, DbType.String, tabligne[1]));
                            // Same lookup pattern for the SA number; zero rows logs F1-C04.
                            if (Quatevia.ENCC.AramisBase.SERVICE.Etat.BaseEtab.SelectionCount(RequeteSSR.SELECT_SAC,formatSA) == 0)
                            {
                                AjouterErreurDsControl(ref _dsControl, "F1-C04", Controle.LIB_F1_C04, ligne, true, numeroLigne);
                                bAvecErreurlocal = true;
                            }

                            //Ajout du champ à la liste des champs possibles
                            lstsac.Add(tabligne[1]);
                            // Added even when a field check on this line failed, so ListSA can
                            // contain invalid pairs; bAvecErreur is what marks them.
                            _lstSA.Add(new SA(tabligne[1] ,tabligne[0], Etat.EtabEnCours.FINESS));
                        }
                        // The per-line flag is reset for each line, while this accumulates a
                        // failure from any line.
                        bAvecErreur = bAvecErreur || bAvecErreurlocal;
                    }
                }

                // F1-C03 : présence de toutes les Unités Medicales
                int j = 0;
                // These errors belong to no file line, so they get decreasing negative numbers
                // from j: the first missing unit is -1, the second -2.
                foreach (RHS rhsenre in tousRhs)
                {
                    present = false;
                    foreach (string list in lstum)
                    {
                        if (list == rhsenre.NumUm)
                        {
                            present = true;
                        }
                    }

                    if (present == false)
                    {
                        //F1-C03 : présence de toutes les Unités Medicales/Tous les Sejours
                        j = j - 1;
                        AjouterErreurDsControl(ref _dsControl, "F1-C03", Controle.LIB_F1_C03, rhsenre.NumUm, true, j);
                        bAvecErreur = true;
                    }
                }
                
                // F1-C05 : présence de toutes les SAC
                j = 0;
                // j restarts at 0, so F1-C05 numbering also starts at -1. lstsac keeps duplicates
                // and SAs from lines with errors, so any line counts as presence.
                foreach (SA sacenre in tousSA)
                {
                    present = false;
                    foreach (string list in lstsac)
                    {
                        if (list == sacenre.Numero)
                        {
                            present = true;
                        }
                    }

                    if (present == false)
                    {
                        //F1-C05 ajout erreur absence des SAC  c'est le normal à l'import
                        j = j - 1;
                        AjouterErreurDsControl(ref _dsControl, "F1-C05", Controle.LIB_F1_C05, sacenre.Numero, true, j);
                        bAvecErreur = true;
                    }
                }
            }
            catch (ControlerSrv.AnnulationImportException)
            {
                // A cancellation from the base class stops the control and marks it as failed; the
                // partial results are still saved in finally.
                bAvecErreur = true;
            }
            catch (Exception ex)
            {
                // Any other exception is wrapped, but finally still saves whatever the dataset
                // holds at that point.
                throw new AramisException(ex, "ControleFichierUMSAC");
            }
            finally
            {
                //On ferme le fichier
                if (lectureFichier != null)
                {
                    lectureFichier.Close();
                }
                // Runs on every exit path after the file is closed; the report name is the
                // RAPPORT_ERREUR_UMSAC app setting with ".csv" appended.
                base.EnregistrerDsControl(_dsControl, bAvecErreur, Nbligne, (ConfigurationManager.AppSettings["RAPPORT_ERREUR_UMSAC"]) + ".csv");
            }
            return _dsControl;
        }

        /// <summary>
        /// Méthode à utiliser pour valider une liste de SA hors import fichier
        /// soit seulement valider une liste de SA depuis la fenêtre de gestion des SA
        /// </summary>
        /// <param name="lstSACControle"></param>
        /// <returns></returns>
        public dsControle ControleListSA(List<SA> lstSACControle)
        {
            _dsControl = new dsControle();
            StreamReader lectureFichier = null;
            bool bAvecErreur = false;
            // Uses the Idfichier and Nomfichier properties, so they should be set before calling;
            // otherwise they hold 0 and null.
            _dsControl.FichierEnControl = new FichierImport(_idfichier, _nomfichier);
            try
            {
                _lstSA.Clear();
                int numeroLigne = 0;
                List<string> lstum = new List<string>();

                // Charge la liste en cache
                RHSSrv rhsSrv = new RHSSrv();
                // The result is discarded, so this variant performs no unit coverage check.
                rhsSrv.RecupererUm();

                // Charge la liste en cache
                SaSrv sSrv = new SaSrv();
                List<SA> tousSA = sSrv.RecupererSAParType(TypeSA.Activite);

                List<string> SAenCours = new List<string>();
                Nbligne = 0;
                // Each list item counts as one line for the saved report.
                foreach (SA s in lstSACControle)
                {
                    base.Nbligne++;
                    numeroLigne++;
                    SAenCours.Add(s.Numero);
                }

                //Vérification  : champs NULL
                int j = 0;
                foreach (SA sacenre in lstSACControle)
                {
                    // A null or whitespace-only number logs F1-C07. The message quotes NumUm
                    // because there is no text line to show.
                    if (sacenre.Numero == null || string.IsNullOrEmpty(sacenre.Numero.Trim()) == true)
                    {
                        //F1-C07  : champs null
                        j = j - 1;
                        AjouterErreurDsControl(ref _dsControl, "F1-C07", Controle.LIB_F1_C07, sacenre.NumUm, true, j);
                        bAvecErreur = true;
                    }
                }

                // F1-C08 : présence de toutes les SAC
                foreach (SA sacenre in tousSA)
                {
                    // Stops at the first match, since one occurrence is enough to count as
                    // present.
                    bool present = false;
                    foreach (String sacEnCours in SAenCours)
                    {
                        if (sacEnCours == sacenre.Numero)
                        {
                            present = true;
                            break;
                        }
                    }

                    if (present == false)
                    {
                        //F1-C08 : ajout erreur absence des SAC  c'est le normal à l'import
                        j = j - 1;
                        // j carries on from the blank-number checks, so numbers stay unique across
                        // both. Two blank SAs get -1 and -2, and the first missing SA gets -3.
                        AjouterErreurDsControl(ref _dsControl, "F1-C08", Controle.LIB_F1_C08, sacenre.Numero, true, j);
                        bAvecErreur = true;
                    }
                }

            }
            catch (ControlerSrv.AnnulationImportException)
            {
                bAvecErreur = true;
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "ControleFichierUMSAC");
            }
            finally
            {
                // Saves in every case, including cancellation and wrapped exceptions, before the
                // dataset is returned or the exception propagates.
                base.EnregistrerDsControl(_dsControl, bAvecErreur, Nbligne, (ConfigurationManager.AppSettings["RAPPORT_ERREUR_UMSAC"]) + ".csv");
                //On ferme le fichier
                if (lectureFichier != null)
                {
                    lectureFichier.Close();
                }
            }
            return _dsControl;
        }
    }
    #endregion
}
