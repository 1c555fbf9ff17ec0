/*
 * Checks an uploaded semicolon-separated prosthesis consumption file line by line and, only when
 * no line has an error, replaces the database table with the valid rows. ControleFichier collects
 * errors in the shared _dsControl, fills _lstCONSOProthese with the lines that passed, and sums
 * minutes per SA code for the R015 report. Enregistrer calls CreationTableConsoProthese to drop
 * and recreate the table before inserting. RecupererTous and VerifierPresenceSASpecFic13 read that
 * table back and return an empty list or false when the table does not exist.
 */
#region

using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using Quatevia.ENCC.Aramis.DOMAINE;
using Quatevia.ENCC.AramisBase.Common;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.SERVICE;

#endregion

namespace Quatevia.ENCC.Aramis.Service
{
    public class F13_ConsoProtheseSrv : FichierEntreeSSRSrv
    {
        /// <summary>
        /// Holds only the lines that passed every check during the last ControleFichier run. It is
        /// replaced by a new list at the start of each run.
        /// </summary>
        private List<CONSOProthese> _lstCONSOProthese = new List<CONSOProthese>();

        /// <summary>
        /// Returns the same list instance as the field, so the caller sees the rows kept by the
        /// most recent control, or an empty list before any control.
        /// </summary>
        public List<CONSOProthese> ListCONSOProthese
        {
            get { return _lstCONSOProthese; }
        }

        #region Controle

        /// <summary>
        ///     Verification du fichier conso des prothèses envoyé par l utilisateur
        /// </summary>
        /// <param name="nomfichier">Chemin du fichier+nom</param>
        /// <returns>Résultat des tests sur le fichier</returns>
        public dsControle ControleFichier(string nomfichier)
        {
            // Declared outside the try so that the finally block can close the reader even when
            // reading fails partway.
            StreamReader fichier = null;
            // Becomes true as soon as any line has an error, or when the import is cancelled. It
            // decides whether rows are saved and is passed to EnregistrerDsControl.
            bool erreurfichier = false;
            // Starts a fresh error and report set for this run. It is a shared field, so the other
            // helper calls below write into it by reference.
            _dsControl = new dsControle();
            // init avec le nom du fichier en parametre
            _dsControl.FichierEnControl = new FichierImport(13, nomfichier);

            //liste où seront stockés les objets détenus par le fichier
            _lstCONSOProthese = new List<CONSOProthese>();

            //fichier des erreurs au format csv
            string nomfichierresultat = ConfigurationManager.AppSettings["RAPPORT_CONSOPROTHESE"] + ".csv";

            // verification de la bonne fermeture du fichier resultat
            VerifierFichierDetailErreurOuvert(_nomRepFichiers + nomfichierresultat);

            try
            {
                string ligneencours;
                // Nbligne sur le fichier
                int nbligneEncours = 0;
                bool erreurligne = false;

                #region Attributs pour Controle fonctionnel

                // Every code SA read from the file, including codes from lines that later fail
                // other checks. It is used after the loop to find reference codes that never
                // appear.
                var toutCodeSa = new List<string>();
                
                // Running total of minutes per code SA, built only from lines with no error. It
                // becomes the rows of the R015 report.
                var dicSaMinutes = new Dictionary<string, int>();

                // Reference codes taken from the file 13 specification SA list, kept only when
                // their number starts with "936611". Each file line must use one of these, and
                // each of them must appear in the file.
                var lstSaSpec = new List<SA>();
                List<SA> lstSADetail = new SaSrv().RecupererSAParType(TypeSA.SpecificationFichier13);
                if (lstSADetail.Count > 0)
                {
                    foreach (SA item in lstSADetail)
                    {
                        if (item.Numero.StartsWith("936611"))
                        {
                            lstSaSpec.Add(item);
                        }
                    }
                }
                #endregion

                // The file is opened only after the reference codes are loaded, so a failure to
                // load them leaves fichier null in the finally block.
                fichier = new StreamReader(nomfichier); // Fichier a tester 
                var rhssrv = new RHSSrv();
                
                #region Lecture du Fichier R017

                // The field Nbligne counts every line, blank ones included, in step with
                // nbligneEncours. It is the count handed to EnregistrerDsControl at the end.
                Nbligne = 0;
                while ((ligneencours = fichier.ReadLine()) != null)
                {                   
                    Nbligne++;
                    nbligneEncours++;
                    // Reset for each line, so one bad line does not block the field checks of the
                    // next line. The file-wide flag keeps the error.
                    erreurligne = false;
                    // Blank or whitespace-only lines are skipped without any error and without a
                    // CONSOProthese.
                    if (!String.IsNullOrEmpty(ligneencours.Trim()))
                    {
                        var consoprothese = new CONSOProthese();
                        #region Controle technique

                        #region delimiteur
                        // Both technical checks run on every non-blank line, so a line can report
                        // CG001 and CG002 together.
                        if (!controledelimiteur(ligneencours))
                        {
                            AjouterErreurDsControl(ref _dsControl,
                                                   "CG001",
                                                   AramisBase.SERVICE.Controle.LIB_CG001,
                                                   ligneencours,
                                                   true,
                                                   nbligneEncours);
                            erreurligne = true;
                        }
                        #endregion

                        #region Nombre Champ

                        //Nombre de champs superieur a 2 on stoppe le controle de la ligne sinon on risque des erreurs
                        if (!controleNombreChamp(ligneencours, 3))
                        {
                            AjouterErreurDsControl(ref _dsControl,
                                                   "CG002",
                                                   AramisBase.SERVICE.Controle.LIB_CG002,
                                                   ligneencours,
                                                   true,
                                                   nbligneEncours);
                            erreurligne = true;
                        }
                        #endregion

                        #endregion

                        #region controle fonctionnel

                        // The field checks, and the indexing of param[0] to param[2], run only
                        // when both technical checks passed.
                        if (!erreurligne)
                        {
                            #region découpage ligne en parametre
                            string[] param = ligneencours.Split(';');
                            // The split fields and the raw line are both passed by reference and
                            // may be rewritten. Error messages below use the line as it stands
                            // after this call.
                            Utils.TransformationParametre(ref param, ref ligneencours);
                            #endregion
                            #region controle ligne

                            #region Identifiant séjour
                            if (!controlChampNonNull(param[0]))
                            {
                                AjouterErreurDsControl(ref _dsControl,
                                                       "CG006",
                                                       AramisBase.SERVICE.Controle.LIB_CG006,
                                                       ligneencours,
                                                       true,
                                                       nbligneEncours);
                                erreurligne = true;
                            }
                            else
                            {
                                // Looks up the stay identifier for the current establishment. When
                                // several RHS match, only the first one's Id is kept as
                                // IdRHSCorresp.
                                List<RHS> lstRHS = ObtenirListeRHS(Etat.EtabEnCours.IdentSej, param[0]);
                                if (lstRHS.Count <= 0)
                                {
                                    AjouterErreurDsControl(ref _dsControl,
                                                           "CG007",
                                                           AramisBase.SERVICE.Controle.LIB_CG007,
                                                           ligneencours,
                                                           true,
                                                           nbligneEncours);
                                    erreurligne = true;
                                }
                                else
                                {
                                    consoprothese.Identifiantsejour = param[0];
                                    consoprothese.IdRHSCorresp = lstRHS[0].Id;
                                }
                            }
                            #endregion

                            #region Code SA
                            // The fields are checked one after another without stopping, so one
                            // line can collect several errors, for example CG007 and F13-C02.
                            if (!controlChampNonNull(param[1]))
                            {
                                AjouterErreurDsControl(ref _dsControl,
                                                       "F13-C04",
                                                       Controle.LIB_F13_C04,
                                                       ligneencours,
                                                       true,
                                                       nbligneEncours);
                                erreurligne = true;
                            }
                            else
                            {
                                consoprothese.CodeSa = param[1];
                                // The code is recorded for the presence check even if the rest of
                                // the line later fails.
                                toutCodeSa.Add(param[1]);
                            }
                            #endregion

                            #region Nombre de minutes
                            if (!controlChampNonNull(param[2]))
                            {
                                AjouterErreurDsControl(ref _dsControl,
                                                   "F13-C01",
                                                   Controle.LIB_F13_C01,
                                                   ligneencours,
                                                   true,
                                                   nbligneEncours);
                                erreurligne = true;                           }
                            else
                            {
                                int nombremin = 0;
                                // Accepts only a strictly positive integer. For example "30" gives
                                // 30 minutes, while "0", "-5" or "abc" each give F13-C02.
                                if (Int32.TryParse(param[2], out nombremin) && nombremin > 0)
                                {
                                    consoprothese.NombreMinute = nombremin;
                                }
                                else
                                {

                                     AjouterErreurDsControl(ref _dsControl,
                                                   "F13-C02",
                                                   Controle.LIB_F13_C02,
                                                   ligneencours,
                                                   true,
                                                   nbligneEncours);
                                     erreurligne = true;
                                }
                            }
                            #endregion

                            #region Existence Code SA Specifique

                            // This lookup runs whatever the result of the Code SA check above, so
                            // a line that already reported F13-C04 is also compared against the
                            // reference codes.
                            bool saExist = false;
                            foreach(SA item in lstSaSpec)
                            {
                                if(item.Numero == param[1])
                                {
                                    saExist = true;
                                }
                            }
                            if(!saExist)
                            {
                                AjouterErreurDsControl(ref _dsControl,
                                                       "F13-C03",
                                                       Controle.LIB_F13_C03,
                                                       ligneencours,
                                                       true,
                                                       nbligneEncours);
                                erreurligne = true;
                            }

                            #endregion
                            
                            // Only lines with no error at all reach the saved list and the minute
                            // totals.
                            if (!erreurligne)
                            {
                                _lstCONSOProthese.Add(consoprothese);
                            
                                if (! dicSaMinutes.ContainsKey(consoprothese.CodeSa))
                                {
                                    dicSaMinutes.Add(consoprothese.CodeSa, 0);
                                }
                                // Minutes add up across lines with the same code. For example,
                                // lines "A;30" and "A;15" with "B;20" give A = 45 and B = 20.
                                dicSaMinutes[consoprothese.CodeSa] += consoprothese.NombreMinute;
                            }
                            
                            #endregion
                        }
                        #endregion

                        #region Compte en erreur                        
                        // Once true, the flag stays true for the rest of the file.
                        erreurfichier = erreurfichier || erreurligne;
                        #endregion
                    }

                }
                #endregion

                #region Vérification de la présence de tout les code sa

                // F13-C05 errors are not tied to a file line, so this counter gives each one its
                // own negative number in place of a line number: the first missing code gets -1,
                // the next -2, and so on.
                int nbre = 0;
                foreach(SA sa in lstSaSpec)
                {
                    bool existe = false;
                    // Compares each reference code with every code read from the file, including
                    // codes on lines that failed other checks.
                    foreach (string item in toutCodeSa)
                    {
                        if (item == sa.Numero)
                        {
                            existe = true;
                        }
                    }
                    if(!existe)
                    {
                        nbre--;
                        // These errors do not change erreurfichier, so saving still depends only
                        // on the per-line errors.
                        AjouterErreurDsControl(ref _dsControl,
                                               "F13-C05",
                                               Controle.LIB_F13_C05,
                                               sa.Numero,
                                               false,
                                               nbre);
                    }
                
                }
                #endregion

                #region Enregistrer dans la base
                // Si le fichier ne comporte pas d erreur nous allons l enregistrer 
                if (!erreurfichier)
                {
                    // Saving replaces the whole table with the rows of this file, because
                    // Enregistrer drops and recreates it first.
                    Enregistrer(_lstCONSOProthese);

                    #region Affichage Rapport                    
                    // The R015 report is added only when the rows were saved. Its rows come from
                    // dicSaMinutes, one row per distinct code SA.
                    var rapport = new Rapport();
                    rapport.NumRapport = "R015";
                    rapport.Description = "Nombre total de minutes par SA" ;
                    var dt = new DataTable();
                    dt.Columns.Add("SA");
                    dt.Columns.Add("Nombre de minutes");
                    
                    foreach (string sa in dicSaMinutes.Keys)
                    {
                        dt.Rows.Add(new object[] { sa, dicSaMinutes[sa] });
                    }
                    rapport.DonneesRapport = dt;
                    AjouterRapportDsControl(ref _dsControl, rapport);
                    #endregion 
                }
                #endregion
            }
            catch (ControlerSrv.AnnulationImportException)
            {
                // A cancelled import is not rethrown: the file is marked as in error, the finally
                // block still runs, and the current _dsControl is returned.
                erreurfichier = true;
            }
            catch (Exception ex)
            {
                // Any other failure is wrapped and rethrown, but the finally block still stores
                // the errors gathered so far and closes the file.
                throw new AramisException(ex, "ControleFichier");
            }
            finally
            {
                // Dans tous les cas l enregistrement dans la base des erreurs detectee dans le fichier
                EnregistrerDsControl(_dsControl, erreurfichier, Nbligne, nomfichierresultat);
                // Fermeture fichier en lecture
                if (fichier != null)
                {
                    // The reader is closed only after the errors have been stored, and before
                    // ValiderEtapFichier runs.
                    fichier.Close();
                }
                ValiderEtapFichier();
            }

            // The same object is kept in _dsControl, so it holds all errors and, on success, the
            // R015 report.
            return _dsControl;
        }
        #endregion

        #region Interaction base

        /// <summary>
        ///     Fonction d enregistrement dans la base apres avoir vérifier l'intégrité des données 
        /// </summary>
        /// <param name="lstCONSOProthese"> liste des CONSOProthese que l on veux enregistrer </param>
        public void Enregistrer(List<CONSOProthese> lstCONSOProthese)
        {
            // Any failure, including the table recreation or an insertion that returns false,
            // leaves this method as an AramisException labelled "Enregistrer".
            try
            {
                // The table is dropped and recreated before inserting, so any rows from an earlier
                // import are lost even if the insertion below then fails.
                CreationTableConsoProthese();
                var lstFormat = new List<Format>();
                foreach (CONSOProthese prothese in lstCONSOProthese)
                {
                    // Each prosthesis becomes one Format holding four named values: stay
                    // identifier, code SA, minutes and the matching RHS Id.
                    var format = new Format();
                    format.ChampFormat.Add(new ChampFormat("IdentifiantSejour",
                                                           0,
                                                           0,
                                                           DbType.String,
                                                           prothese.Identifiantsejour,
                                                           null));
                    format.ChampFormat.Add(new ChampFormat("CodeSa",
                                                            0,
                                                            0,
                                                            DbType.String,
                                                            prothese.CodeSa,
                                                            null));
                    format.ChampFormat.Add(new ChampFormat("NombreMinute",
                                                        0,
                                                        0,
                                                        DbType.Int32,
                                                        prothese.NombreMinute,
                                                        null));
                    format.ChampFormat.Add(new ChampFormat("IdRHS",
                                                      0,
                                                      0,
                                                      DbType.Int32,
                                                      prothese.IdRHSCorresp,
                                                      null));
                    lstFormat.Add(format);
                }

                // All rows are passed in one call. A false result is turned into an exception that
                // the catch below wraps.
                if (!Etat.BaseEtab.Insertion(RequeteSSR.INSERTION_CONSOPROTHESE, lstFormat))
                {
                    throw new Exception(String.Format(Message.ERREUR_INSERTION_TABLE,
                                                      RequeteSSR.INSERTION_CONSOPROTHESE));
                }
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "Enregistrer");
            }
        }
       
        /// <summary>
        /// Creation de la table des Conso Prothese
        /// </summary>
        private void CreationTableConsoProthese()
        {
            // Failures to drop or to create the table both end as an AramisException labelled
            // "CreationTableConsoProthese".
            try
            {
                //si la table existe on la supprime et on la recrée                
                if (Etat.BaseEtab.VerificationTableExist(RequeteSSR.TABLE_CONSOPROTHESE))
                {
                    // The table name is inserted into the shared DROP_TABLE statement through
                    // String.Format.
                    Etat.BaseEtab.DropTable(String.Format(AramisBase.SERVICE.Requete.DROP_TABLE,
                                                          RequeteSSR.TABLE_CONSOPROTHESE));
                }
                // creation table
                if (!Etat.BaseEtab.CreationNouvelleTable(RequeteSSR.CREATION_TABLE_CONSOPROTHESE))
                {
                    // Raised when the creation call reports failure, and then wrapped by the catch
                    // below.
                    throw new Exception(String.Format(Message.ERREUR_CREATION_TABLE,
                                                      RequeteSSR.TABLE_CONSOPROTHESE));
                }
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "CreationTableConsoProthese");
            }
        }

        /// <summary>
        /// Returns every stored row as CONSOProthese objects. When the table has never been
        /// created, it returns an empty list instead of querying.
        /// </summary>
        public List<CONSOProthese> RecupererTous()
        {
            try
            {
                if (Etat.BaseEtab.VerificationTableExist(RequeteSSR.TABLE_CONSOPROTHESE))
                {
                    return TransformeEnListeConsoProthese(Etat.BaseEtab.Selection(RequeteSSR.SELECT_CONSOPROTHESE));
                }
                return new List<CONSOProthese>();
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "RecupererTous");
            }
        }

        /// <summary>
        /// Maps each result row by position: 0 Id, 1 stay identifier, 2 code SA, 3 minutes, 4 RHS
        /// Id. The column order of SELECT_CONSOPROTHESE must match this.
        /// </summary>
        private List<CONSOProthese> TransformeEnListeConsoProthese(List<List<Object>> list)
        {
            List<CONSOProthese> lstres = new List<CONSOProthese>();
            try
            {
                foreach (List<Object> item in list)
                {
                    var cONSOProtheseinter = new CONSOProthese();
                    // Convert.ToInt32 and ToString on a null or non-numeric cell throw. The
                    // exception is wrapped below, so one bad row fails the whole read.
                    cONSOProtheseinter.Id = Convert.ToInt32(item[0]);
                    cONSOProtheseinter.Identifiantsejour = item[1].ToString();
                    cONSOProtheseinter.CodeSa = item[2].ToString();
                    cONSOProtheseinter.NombreMinute = Convert.ToInt32(item[3]);
                    cONSOProtheseinter.IdRHSCorresp = Convert.ToInt32(item[4]);
                    lstres.Add(cONSOProtheseinter);
                }
                return lstres;
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "TransformeEnListeConsoProthese");
            }
        }
      
        /// <summary>
        /// Permet de vérifier qu'un sa Spécifique 13 est présent dans le fichier.
        /// </summary>
        /// <param name="codeSa">Le code sa du séjour courant</param>
        /// <returns>la situation de présence</returns>
        public bool VerifierPresenceSASpecFic13(string codeSa)
        {
            // Returns true when the query for this code SA finds at least one row, and false when
            // it finds none or when the table does not exist.
            try
            {
                // Starts empty so that a missing table gives a count of zero and so false, without
                // running the query.
                var result = new List<List<Object>>();
                var format = new Format();
                format.ChampFormat.Add(new ChampFormat("CodeSa",
                                                        0,
                                                        0,
                                                        DbType.String,
                                                        codeSa,
                                                        null));
                if (Etat.BaseEtab.VerificationTableExist(RequeteSSR.TABLE_CONSOPROTHESE))
                {
                    // The code SA is passed as a named parameter in the Format rather than being
                    // built into the query text.
                    result = Etat.BaseEtab.Selection(RequeteSSR.SELECT_SASPEC_FIC13, format);
                }

                if (result.Count == 0)
                {
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "VerifierPresenceSASpecFic13");
            }
        }
        
        #endregion
    }
}
