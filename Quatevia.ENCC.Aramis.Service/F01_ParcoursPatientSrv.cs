/*
 * Checks a semicolon-separated patient pathway import file line by line and keeps each line that
 * passes every check as a ParcoursPatient record. It can then store those records in an
 * establishment database table or read them back. ControleFichier fills ListParcoursPatient and an
 * error dataset by looking up RHS records per stay and per week and by matching SAC-type SA
 * entries. It then reports SAC numbers and RHS records that the file never referenced. Enregistrer
 * takes a list such as ListParcoursPatient, drops and recreates the table, and inserts every
 * record in one call. RecupererTous reads the table back and maps each row by column position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.SERVICE;
using System.IO;
using Quatevia.ENCC.AramisBase.Common;
using System.Configuration;
using System.Data;
using ParcoursPatient = Quatevia.ENCC.Aramis.DOMAINE.ParcoursPatient;

namespace Quatevia.ENCC.Aramis.Service
{
    public class F01_ParcoursPatientSrv : FichierEntreeSSRSrv
    {
        /// <summary>
        /// ControleFichier appends each line that passed every check. The list is created with the
        /// instance and is not cleared here, so a second call on the same instance adds to the
        /// records from the first call.
        /// </summary>
        List<ParcoursPatient> _lstParcoursPatient = new List<ParcoursPatient>();

        public List<ParcoursPatient> ListParcoursPatient
        {
            get { return _lstParcoursPatient; }
        }

        /// <summary>
        /// Controle le fichier d'entrée.
        /// </summary>
        /// <param name="nomfichier"></param>
        /// <returns></returns>
        public dsControle ControleFichier(string nomfichier)
        {
            StreamReader srFichier = null;
            // Set when any line has an error or the import is cancelled. The finally block passes
            // it to EnregistrerDsControl as the interrupted state.
            bool blnMAJInterrompu = false;
            _dsControl = new dsControle();
            // Import file id 1 identifies this input. The same id is read back and updated through
            // FichierImportSrv inside the try block.
            _dsControl.FichierEnControl = new FichierImport(1, nomfichier);
            string nomfichierCsv = ConfigurationManager.AppSettings["RAPPORT_ERREUR_PARCOURS"] + ".csv";
            // This call is outside the try block, so anything it throws skips the finally block
            // and no error report is written.
            VerifierFichierDetailErreurOuvert(_nomRepFichiers + nomfichierCsv);

            try
            {
                FichierImportSrv srv = new FichierImportSrv();
                // Points import file 1 at this path and marks it for import. It is saved before
                // any line is read, so the record is updated even when lines later fail.
                FichierImport fichierImport = srv.RecupererFichierImportParId(1);
                fichierImport.CheminFichier = nomfichier;
                fichierImport.AImporter = true;
                srv.EnregistrerFichierImporter(fichierImport);

                string strLigne = null;
                int intNumLigne = 0;

                bool blnErreur = false;

                srFichier = new StreamReader(nomfichier);

                // Field 2 of each line must equal the number of one of these SAC-type entries. Any
                // entry still unmatched after the loop is reported as F1b-C05.
                List<SA> lstSa= new SaSrv().RecupererSAParType(TypeSA.SAC);

                RHSSrv rhsSrv = new RHSSrv();

                // Holds one entry per matching line, so the same number can appear more than once.
                // Only membership is tested after the loop.
                List<string> lstSac = new List<string>();
                Dictionary<string, string> lstRum= new Dictionary<string, string>();

                // Collects every RHS found for a stay and week named in the file. After the loop,
                // any RHS in the database whose Id is missing from this list is reported as
                // F1b-C02.
                List<Quatevia.ENCC.Aramis.DOMAINE.RHS> lstRhsProcesse = new List<Quatevia.ENCC.Aramis.DOMAINE.RHS>();
                // Counts every physical line, blank ones included, although only non-blank lines
                // are checked. The count is passed to EnregistrerDsControl in the finally block.
                Nbligne = 0;
                while ((strLigne = srFichier.ReadLine()) != null)
                {
                    blnErreur = false;
                    Nbligne++;

                    intNumLigne++;
                    // Lines that are empty or only whitespace are skipped without any error, but
                    // they are still counted.
                    if (!string.IsNullOrEmpty(strLigne.Trim()))
                    {
                        //initialisation de l'objet ParcoursPatient.
                        ParcoursPatient pp = new ParcoursPatient();

                        //implementation des controles GLOBAUX
                        if (!controledelimiteur(strLigne))
                        {
                            // A line that fails the delimiter check is not split. Because of the
                            // else-if, the field count is checked only when the delimiter check
                            // passes.
                            this.AjouterErreurDsControl(ref _dsControl, "CG001", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG001,
                                strLigne, true, intNumLigne);
                            blnErreur = true;
                        }
                        else if (!controleNombreChamp(strLigne, 4))
                        {
                            // Four fields are expected: stay identifier, week, SAC number and
                            // order, read as champs[0] to champs[3]. For example, a line with
                            // three fields gets CG002 and none of the field checks.
                            this.AjouterErreurDsControl(ref _dsControl, "CG002", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG002,
                              strLigne, true, intNumLigne);
                            blnErreur = true;
                        }
                        if (!blnErreur)
                        {

                            // The split happens only after the structural checks, so indexes 0 to
                            // 3 used below are expected to exist.
                            string[] champs = strLigne.Split(';');

                            Utils.TransformationParametre(ref champs, ref strLigne);

                            #region Contrôles

                            //Contrôle Identification Sejour
                            if (!controlChampNonNull(champs[0]))
                            {
                                AjouterErreurDsControl(ref _dsControl, "CG006", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG006,
                                    strLigne, true, intNumLigne);
                                blnErreur = true;
                            }
                            else
                            {
                                //controle CG007
                                pp.IdentifiantSejour = champs[0];
                                // The stay must have at least one RHS for the current
                                // establishment. The identifier is kept on pp even when this check
                                // fails, so the per-week lookup still runs.
                                List<Quatevia.ENCC.Aramis.DOMAINE.RHS> lRhs = rhsSrv.RecupererRHS(Etat.EtabEnCours.IdentSej, champs[0]);
                                if (lRhs.Count <= 0)
                                {
                                    AjouterErreurDsControl(ref _dsControl, "CG007", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG007,
                                        strLigne, true, intNumLigne);
                                    blnErreur = true;
                                }
                            }
                            // The week must be a non-empty integer. It is stored as a string and
                            // converted again with Convert.ToInt32 for the per-week lookup.
                            if (!controlChampNonNull(champs[1]) || !controlInteger(champs[1]))
                            {
                                AjouterErreurDsControl(ref _dsControl, "F1b-C01", Controle.LIB_F1b_C01,
                                    strLigne, true, intNumLigne);
                                blnErreur = true;
                            }
                            else
                            {
                                pp.NumeroSemaine = champs[1];
                            }
                            // Uses an exact string comparison and keeps the first matching SA.
                            foreach (SA sac in lstSa)
                            {
                                if (sac.Numero == champs[2])
                                {
                                    pp.NumeroSac = sac.Numero;
                                    lstSac.Add(pp.NumeroSac);
                                    break;
                                }

                            }
                            // NumeroSac stays null or empty when no SA matched, which is how an
                            // unknown SAC is detected.
                            if (string.IsNullOrEmpty(pp.NumeroSac))
                            {
                                AjouterErreurDsControl(ref _dsControl, "F1b-C04", Controle.LIB_F1b_C04,
                                    strLigne, true, intNumLigne);
                                blnErreur = true;
                            }
                            // Runs only when both the stay and the week were read, whatever the
                            // result of the CG007 check.
                            if (!string.IsNullOrEmpty(pp.IdentifiantSejour) && !string.IsNullOrEmpty(pp.NumeroSemaine))
                            {
                                List<Quatevia.ENCC.Aramis.DOMAINE.RHS> lRhs = new List<Quatevia.ENCC.Aramis.DOMAINE.RHS>();
                                lRhs = rhsSrv.RecupererRHSParSemaine(Etat.EtabEnCours.IdentSej, pp.IdentifiantSejour, Convert.ToInt32(pp.NumeroSemaine));
                                foreach (Quatevia.ENCC.Aramis.DOMAINE.RHS rhs in lRhs)
                                {
                                    // Every RHS found counts as covered, even when the line later
                                    // fails another check.
                                    lstRhsProcesse.Add(rhs);
                                }
                                if (lRhs.Count == 0)
                                {
                                    AjouterErreurDsControl(ref _dsControl, "F1b-C03", Controle.LIB_F1b_C03,
                                        strLigne, true, intNumLigne);
                                    blnErreur = true;


                                }
                                else if (!string.IsNullOrEmpty(pp.NumeroSac) && !lstRum.ContainsKey(lRhs[0].NumUm))
                                {
                                    lstRum.Add(lRhs[0].NumUm, pp.NumeroSac);
                                }
                            }
                            // Order must be a non-empty integer.
                            if (!controlChampNonNull(champs[3]) || !controlInteger(champs[3]))
                            {
                                AjouterErreurDsControl(ref _dsControl, "F1b-C06", Controle.LIB_F1b_C06,
                                    strLigne, true, intNumLigne);
                                blnErreur = true;
                            }
                            else
                            {
                                pp.Ordre = Convert.ToInt32(champs[3]);
                            }
                            // A record is kept only when no check on this line failed. Errors
                            // never stop the loop, so every line is checked.
                            if (!blnErreur)
                            {
                                _lstParcoursPatient.Add(pp);
                            }
                            #endregion

                        }
                        // One failing line is enough to mark the whole update as interrupted.
                        blnMAJInterrompu |= blnErreur;
                    }
                }
                foreach (SA sac in lstSa)
                {
                    if (!lstSac.Contains(sac.Numero))
                    {
                        AjouterErreurDsControl(ref _dsControl, "F1b-C05", Controle.LIB_F1b_C05,
                            sac.Numero, false, 0);
                    }
                }
                RHSSrv rhsSrvProcesse = new RHSSrv();
                // A nested loop compares every RHS in the database with each covered RHS by Id.
                // The RHS Id is passed in place of a line number.
                foreach (Quatevia.ENCC.Aramis.DOMAINE.RHS rhs in rhsSrvProcesse.RecupererTousRHS())
                {
                    bool blnPresent = false;
                    foreach (Quatevia.ENCC.Aramis.DOMAINE.RHS rhs2 in lstRhsProcesse)
                    {
                        if (rhs.Id == rhs2.Id)
                        {
                            blnPresent = true;
                        }
                    }
                    if (!blnPresent)
                    {
                        AjouterErreurDsControl(ref _dsControl, "F1b-C02", Controle.LIB_F1b_C02,
                            rhs.Id.ToString(), false, rhs.Id);
                    }
                }
            }
            catch (ControlerSrv.AnnulationImportException)
            {
                // Cancellation is not rethrown. The interrupted state is recorded in finally and
                // the error dataset is still returned.
                blnMAJInterrompu = true;
            }
            catch (Exception ex)
            {
                // Other failures propagate wrapped. The finally block still writes the error
                // report and closes the reader first.
                throw new AramisException(ex, "ControleFichier");
            }
            finally
            {
                // Runs on success, cancellation and failure alike, using the line count reached so
                // far.
                EnregistrerDsControl(_dsControl, blnMAJInterrompu, this.Nbligne, nomfichierCsv);

                if (srFichier != null)
                    srFichier.Close();
                // Called last, after the report is written and the file is closed.
                ValiderEtapFichier();
            }
            return _dsControl;
        }


        #region ENREGISTRER
        public void Enregistrer(List<ParcoursPatient> lstParcoursPatient)
        {
            try
            {
                // Drops and recreates the table first, so each call replaces the whole table
                // content with this list.
                CreationTableParcoursPatient();

                List<Format> lstFormat = new List<Format>();
                foreach (ParcoursPatient pp in lstParcoursPatient)
                {
                    Format format = new Format();
                    // NumeroSemaine is held as a string but declared Int32, and NumeroSAC is
                    // declared Decimal.
                    format.ChampFormat.Add(new ChampFormat("IdentifiantSejour", 0, 0, DbType.String, pp.IdentifiantSejour, null));
                    format.ChampFormat.Add(new ChampFormat("NumeroSemaine", 0, 0, DbType.Int32, pp.NumeroSemaine, null));
                    format.ChampFormat.Add(new ChampFormat("NumeroSAC", 0, 0, DbType.Decimal, pp.NumeroSac, null));
                    format.ChampFormat.Add(new ChampFormat("Ordre", 0, 0, DbType.Int32, pp.Ordre, null));
                    lstFormat.Add(format);
                }
                // All rows go in one Insertion call. A false result becomes an exception naming
                // the query, which the catch below wraps.
                if (!Etat.BaseEtab.Insertion(RequeteSSR.INSERTION_PPATIENT, lstFormat))
                {
                    throw new Exception(string.Format(Message.ERREUR_INSERTION_TABLE, RequeteSSR.INSERTION_PPATIENT));
                }
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "Enregistrer");
            }
        }
        #endregion

        #region Creation Table
        private void CreationTableParcoursPatient()
        {
            try
            {

                // The result of DropTable is not checked. Only a failure to create the table
                // raises an error.
                if (Etat.BaseEtab.VerificationTableExist(RequeteSSR.TABLE_PPATIENT))
                {
                    Etat.BaseEtab.DropTable(String.Format(Requete.DROP_TABLE, RequeteSSR.TABLE_PPATIENT));
                }
                if (!Etat.BaseEtab.CreationNouvelleTable(RequeteSSR.CREATION_TABLE_PPATIENT))
                {
                    throw new Exception(String.Format(Message.ERREUR_CREATION_TABLE, RequeteSSR.TABLE_PPATIENT));
                }
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "CreationTableParcoursPatient");
            }
        }
        #endregion


        #region RECUPERER

        /// <summary>
        /// Récupérer tous les Parcours Patient
        /// </summary>
        /// <returns>La liste des Parcours Patient</returns>
        public List<ParcoursPatient> RecupererTous()
        {
            try
            {
                // Rows come back as lists of values in the column order of SELECT_PPATIENT.
                return TransformeEnListParcoursPatient(Etat.BaseEtab.Selection(RequeteSSR.SELECT_PPATIENT));
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "RecupererTous");
            }
        }
        #endregion


        #region Outils
        /// <summary>
        /// Créer une liste de parcours patient
        /// </summary>
        /// <param name="list">liste de liste qui contient ParcoursPatient</param>
        /// <returns>Liste des ParcoursPatient</returns>
        private List<ParcoursPatient> TransformeEnListParcoursPatient(List<List<object>> list)
        {
            List<ParcoursPatient> lstParcoursPatient = new List<ParcoursPatient>();
            try
            {
                foreach (List<object> l in list)
                {
                    ParcoursPatient pp = new ParcoursPatient();
                    // Positions are 0 Id, 1 stay, 2 week, 3 SAC and 4 order. A null at positions 1
                    // to 3 makes ToString throw, and a DBNull at 0 or 4 makes Convert.ToInt32
                    // throw. Either failure is wrapped in AramisException.
                    pp.Id = Convert.ToInt32(l[0]);
                    pp.IdentifiantSejour = l[1].ToString();
                    pp.NumeroSemaine = l[2].ToString();
                    pp.NumeroSac = l[3].ToString();
                    pp.Ordre = Convert.ToInt32(l[4]);
                    lstParcoursPatient.Add(pp);
                }
                return lstParcoursPatient;
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "TransformeEnListParcoursPatient");
            }
        }
        #endregion
    }
}
