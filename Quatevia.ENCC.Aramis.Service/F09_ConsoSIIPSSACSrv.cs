/*
 * Checks a semicolon-separated file of weekly care-point lines, one line at a time, and records
 * the valid lines both in the database and as a per-SAC total report. Each line is checked for
 * format, a known stay with at least one RHS, a UM that maps to an SA, a Monday date, a matching
 * RHS week and presence pattern, no duplicates, and allowed point values. After all lines are
 * read, every RHS returned by RecupererTousRHS must be covered by some file line. Only when no
 * line or RHS error is found are the rows saved by Enregistrer and report R016 added. The check
 * results are always written out in the finally block. RecupererTous reads the saved rows back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Configuration;
using System.Data;

using Quatevia.ENCC.Aramis.DOMAINE;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.SERVICE;
using Quatevia.ENCC.AramisBase.Common;
using Quatevia.ENCC.AramisBase.Common.Outil;
using static Quatevia.ENCC.AramisBase.SERVICE.Etat;

namespace Quatevia.ENCC.Aramis.Service
{
    /// <summary>
    /// Holds the lines accepted by the last ControleFichier run, so they can be read through
    /// ListConsoSIIPSSAC or saved with Enregistrer.
    /// </summary>
    public class F09_ConsoSIIPSSACSrv : FichierEntreeSSRSrv
    {
        /// <summary>
        /// Replaced by a new empty list at the start of each ControleFichier call, so it never
        /// mixes lines from two runs.
        /// </summary>
        private List<ConsoSIIPSSAC> _lstConsoSIIPSSAC = new List<ConsoSIIPSSAC>();
        /// <summary>
        /// Returns the live list instance rather than a copy, so callers see the result of the last
        /// run only.
        /// </summary>
        public List<ConsoSIIPSSAC> ListConsoSIIPSSAC
        {
            get { return this._lstConsoSIIPSSAC; }
        }

        /// <summary>
        /// Returns the control dataset for the file. Errors and the report are added to it as the
        /// lines are checked, and it is returned even when the import was cancelled.
        /// </summary>
        public dsControle ControleFichier(string nomfichier)
        {

            // Declared outside the try block so that finally can close it whatever path the method
            // takes.
            StreamReader fichierlu = null;  
            // Reset to false after each line. erreurfichier collects every true value, so a single
            // bad line blocks the whole import.
            bool erreurligne = false;
            bool erreurfichier = false;

            this._dsControl = new dsControle();
            this._dsControl.FichierEnControl = new FichierImport((int)TypeFichierEntree.Fichier9, nomfichier);

            // Running SIIPS point total keyed by SAC number. It feeds the R016 report rows.
            Dictionary<string, int> lstPointConsoSIIPS = new Dictionary<string, int>();

            this._lstConsoSIIPSSAC = new List<ConsoSIIPSSAC>();

            // string.Concat treats a null AppSettings value as empty, so a missing key still
            // yields ".csv".
            string nomFichierSortie = string.Concat(ConfigurationManager.AppSettings["RAPPORT_CONSO_SIIPS"], ".csv");
           
            // Done before the input is opened, with the output path built from _nomRepFichiers and
            // the report name.
            base.VerifierFichierDetailErreurOuvert(string.Concat(this._nomRepFichiers, nomFichierSortie));

            try
            {
                string strLigne = null;
                int numLigne = 0;

                fichierlu = new StreamReader(nomfichier);

                // création de la liste des identifiants des SA
                SaSrv saSrv = new SaSrv();

                RHSSrv rhsSrv = new RHSSrv();
                // On récupère tous les passages d'UM des patients
                List<RHS> lstRHS = rhsSrv.RecupererTousRHS();

                // Keys of the form ident|UM|week|presences, recorded for lines whose RHS matched.
                // It is used both for the duplicate check and for the reverse RHS coverage check.
                List<string> lstIdConsoSIIPS = new List<string>();
                // Holds the stay identifier of the previous line. ObtenirListeRHS is only called
                // again when the identifier changes, so consecutive lines for the same stay reuse
                // lstRHSPatient.
                string identSejourTemp = "";

                List<RHS> lstRHSPatient = new List<RHS>();

                // Positions of the seven fields in each line: stay id, UM, date, presences, then
                // base, technical and relational points.
                int champIdSej = 0;
                int champNumUM = 1;
                int champDate = 2;
                int champPresences = 3;
                int champPointsBase = 4;
                int champPointsTech = 5;
                int champPointsRel = 6;

                this.Nbligne = 0;

                while ((strLigne = fichierlu.ReadLine()) != null)
                {
                    // Nbligne and numLigne both count blank lines too, so reported line numbers
                    // match the physical file.
                    this.Nbligne++;

                    numLigne++;

                    //Initialisation
                    ConsoSIIPSSAC consoSIIPSSAC = new ConsoSIIPSSAC();

                    #region Controle
                    // Lines that are empty or only whitespace are skipped without any error.
                    if (!string.IsNullOrEmpty(strLigne.Trim()))
                    {
                        #region Controle de format
                        // The delimiter test runs first, and the field-count test runs only if it
                        // passes. Either failure stops all field checks on that line.
                        if (!this.controledelimiteur(strLigne))
                        {
                            this.AjouterErreurDsControl(ref this._dsControl, "CG001", Controle.LIB_CG001, strLigne, true, numLigne);
                            erreurligne = true;
                        }
                        else if (!this.controleNombreChamp(strLigne, 7))
                        {
                            this.AjouterErreurDsControl(ref this._dsControl, "CG002", Controle.LIB_CG002, strLigne, true, numLigne);
                            erreurligne = true;
                        }

                        #endregion

                        #region Controle sur les champs

                        if (!erreurligne)
                        {
                            // Decoupage de la ligne en tableau de colonnes
                            string[] arrLigne = strLigne.Split(';');
                            // Both the array and the line are passed by ref, so later error
                            // messages use whatever line text this call leaves.
                            Utils.TransformationParametre(ref arrLigne, ref strLigne);


                            #region Controler Num Administratif

                            if (!this.controlChampNonNull(arrLigne[champIdSej]))
                            {
                                this.AjouterErreurDsControl(ref this._dsControl, "CG006", Controle.LIB_CG006, strLigne, true, numLigne);
                                erreurligne = true;
                            }
                            else
                            {
                                // The identifier is upper-cased before comparing and storing.
                                // Lines for the same stay that differ only in letter case
                                // therefore share one RHS lookup.
                                if (identSejourTemp != arrLigne[champIdSej].ToUpper()) // Controle du passage en RHS sur l'identifiant du sejour
                                {
                                    lstRHSPatient = ObtenirListeRHS(EtabEnCours.IdentSej, arrLigne[champIdSej].ToUpper());
                                    identSejourTemp = arrLigne[champIdSej].ToUpper();
                                }
                                // An empty RHS list means the stay is unknown or has no UM
                                // passage. The line is then rejected with CG007 and
                                // IdentifiantSejour stays unset.
                                if (lstRHSPatient.Count <= 0) //patient non trouvé ou sans passage en unité médical, on retourne l'erreur de file active
                                {
                                    this.AjouterErreurDsControl(ref this._dsControl, "CG007", Controle.LIB_CG007, strLigne, true, numLigne);//erreur de file active
                                    erreurligne = true;
                                }
                                else
                                {
                                    consoSIIPSSAC.IdentifiantSejour = arrLigne[champIdSej].ToUpper();
                                }
                            }

                            #endregion

                            #region Controler Num UM

                            if (!this.controlChampNonNull(arrLigne[champNumUM]))
                            {
                                // Erreur sur le champ Num UM, Champ obligatoire
                                this.AjouterErreurDsControl(ref this._dsControl, "F9-C01", Controle.LIB_F9_C01, strLigne, true, numLigne);
                                erreurligne = true;
                            }
                            else
                            {
                                // on cherche le SA corespondant au UM grâce à la table contenant uniquement les SA
                                string numsaCorresp = string.Empty;
                                // The UM is only accepted when the lookup returns an SA with a
                                // non-empty number. That number becomes the SAC key for totals and
                                // storage.
                                SA sa = saSrv.RecupererSAParUM(EtabEnCours.FINESS, arrLigne[champNumUM], false);
                                if (sa != null) { numsaCorresp = sa.Numero; }

                                if (!string.IsNullOrEmpty(numsaCorresp))
                                {
                                    consoSIIPSSAC.NumeroUM = arrLigne[champNumUM];
                                    consoSIIPSSAC.NumSACCorresp = numsaCorresp;
                                }
                                else
                                {
                                    // Erreur sur le champ Num UM, Pas de correspondance dans fichier SA
                                    this.AjouterErreurDsControl(ref this._dsControl, "F9-C02", Controle.LIB_F9_C02, strLigne, true, numLigne);
                                    erreurligne = true;
                                }

                            }

                            #endregion

                            #region Présences

                            // Exactly seven 0/1 characters, for example "1101100". This is the
                            // only check here that passes false instead of true and does not set
                            // erreurligne, so a badly formatted value can still reach the RHS
                            // comparison below.
                            if (!System.Text.RegularExpressions.Regex.IsMatch(arrLigne[champPresences], @"^([01]{7})$"))
                            {
                                // Erreur sur le champ Présences, Mauvais format
                                this.AjouterErreurDsControl(ref this._dsControl, "F9-C14", Controle.LIB_F9_C14, strLigne, false, numLigne);
                            }

                            // Stored whether or not it matched the pattern. The RHS presence
                            // comparison later decides whether the line is accepted.
                            consoSIIPSSAC.JoursPresences = arrLigne[champPresences];

                            #endregion


                            #region Controler Date séance

                            if (!this.controlChampNonNull(arrLigne[champDate]))
                            {
                                // Erreur sur le champ Date, Champ obligatoire
                                this.AjouterErreurDsControl(ref this._dsControl, "F9-C03", Controle.LIB_F9_C03, strLigne, true, numLigne);
                                erreurligne = true;
                            }
                            else
                            {
                                DateTime date = DateTime.MinValue;
                                if (!this.ControlerDate(arrLigne[champDate], ref date))
                                {
                                    // Erreur sur le champ Date
                                    this.AjouterErreurDsControl(ref this._dsControl, "CG003", Controle.LIB_CG003, strLigne, true, numLigne);
                                    erreurligne = true;
                                }
                                else
                                {
                                    consoSIIPSSAC.Date = date;

                                    // Controle date est un lundi
                                    if (consoSIIPSSAC.Date.DayOfWeek != DayOfWeek.Monday)
                                    {
                                        // Erreur sur le champ Date, date de semaine différente du lundi
                                        this.AjouterErreurDsControl(ref this._dsControl, "F9-C10", Controle.LIB_F9_C10, strLigne, true, numLigne);
                                        erreurligne = true;
                                    }
                                    // Matching is skipped when the stay or UM check failed
                                    // earlier, because those properties are then still unset.
                                    if (this.controlChampNonNull(consoSIIPSSAC.IdentifiantSejour) && this.controlChampNonNull(consoSIIPSSAC.NumeroUM) && this.controlChampNonNull(consoSIIPSSAC.JoursPresences))
                                    {

                                        consoSIIPSSAC.NumeroSemaine = Utils.NumeroDeLaSemaine(consoSIIPSSAC.Date);
                                        bool RHSnonTrouve = false;
                                        RHS rhsCorresp = null;

                                        // Looks for an RHS with the same UM whose week string
                                        // starts with the two-digit week, for example week 3 gives
                                        // "03". A mismatch in presences only marks a failure. A
                                        // later exact match resets the flag and stops the loop, so
                                        // one exact match among several candidates is enough.
                                        foreach (RHS rhstemp in lstRHSPatient)
                                        {
                                            if (rhstemp.NumUm == consoSIIPSSAC.NumeroUM
                                                    && rhstemp.NumeroSemaine.StartsWith(consoSIIPSSAC.NumeroSemaine.ToString().PadLeft(2, '0')))
                                            {
                                                // The RHS weekday and weekend parts, joined in that
                                                // order, must equal the file's seven-character
                                                // presence field exactly.
                                                if (string.Concat(rhstemp.JourneeHWE, rhstemp.JourneeWE) != arrLigne[champPresences])
                                                {
                                                    // Erreur sur le champ Présences, Présence différente de celle de F03
                                                    RHSnonTrouve = true;
                                                }
                                                else
                                                {
                                                    RHSnonTrouve = false;
                                                    rhsCorresp = rhstemp;
                                                    break;
                                                }
                                            }
                                        }
                                        // Covers two cases: no RHS at all for this UM and week
                                        // (rhsCorresp stays null), or only candidates with
                                        // different presences.
                                        if (RHSnonTrouve || rhsCorresp == null)
                                        {
                                            // Erreur sur le champ Présences, Présence différente de celle de F03
                                            this.AjouterErreurDsControl(ref this._dsControl, "F9-C11", Controle.LIB_F9_C11, strLigne, true, numLigne);
                                            erreurligne = true;
                                        }
                                        else
                                        {
                                            consoSIIPSSAC.IdRhsCorresp = rhsCorresp.Id;
                                            // The week is written without padding, matching how
                                            // the reverse check builds its key from the RHS week.
                                            // Both sides must keep the same format or every RHS
                                            // would be reported as F9-C13.
                                            string cleConsoSIIPS = string.Concat(consoSIIPSSAC.IdentifiantSejour, "|", consoSIIPSSAC.NumeroUM, "|", consoSIIPSSAC.NumeroSemaine, "|", consoSIIPSSAC.JoursPresences);
                                            // The key is recorded as soon as the RHS matches, even
                                            // if a points field on this line fails afterwards. The
                                            // first occurrence is kept and later identical lines
                                            // get F9-C12.
                                            if (lstIdConsoSIIPS.Contains(cleConsoSIIPS) == false)
                                            {
                                                lstIdConsoSIIPS.Add(cleConsoSIIPS);
                                            }
                                            else
                                            {
                                                // Erreur : ligne en doublon
                                                this.AjouterErreurDsControl(ref this._dsControl, "F9-C12", Controle.LIB_F9_C12, strLigne, true, numLigne);
                                                erreurligne = true;
                                            }
                                        }
                                    }
                                }
                            }
                            #endregion

                            #region Controler points SIIPS de base

                            if (!this.controlChampNonNull(arrLigne[champPointsBase]))
                            {
                                // Erreur sur le champ Points SIIPS de base, Champ obligatoire
                                this.AjouterErreurDsControl(ref this._dsControl, "F9-C04", Controle.LIB_F9_C04, strLigne, true, numLigne);
                                erreurligne = true;
                            }
                            else if (!this.controlechamp(new ChampFormat("", 0, 0, DbType.Int32, arrLigne[champPointsBase], @"^(1|4|10|20)$")))
                            {
                                // Erreur sur le champ Points SIIPS de base, Mauvais format
                                this.AjouterErreurDsControl(ref this._dsControl, "F9-C05", Controle.LIB_F9_C05, strLigne, true, numLigne);
                                erreurligne = true;
                            }
                            else
                            {
                                consoSIIPSSAC.PointSIIPSBase = Convert.ToInt32(arrLigne[champPointsBase]);
                            }
                            #endregion

                            #region Controler points SIIPS technique

                            if (!this.controlChampNonNull(arrLigne[champPointsTech]))
                            {
                                // Erreur sur le champ Points SIIPS technique, Champ obligatoire
                                this.AjouterErreurDsControl(ref this._dsControl, "F9-C06", Controle.LIB_F9_C06, strLigne, true, numLigne);
                                erreurligne = true;
                            }
                            else if (!this.controlechamp(new ChampFormat("", 0, 0, DbType.Int32, arrLigne[champPointsTech], @"^(1|4|10|20)$")))
                            {
                                // Erreur sur le champ Points SIIPS technique, Mauvais format
                                this.AjouterErreurDsControl(ref this._dsControl, "F9-C07", Controle.LIB_F9_C07, strLigne, true, numLigne);
                                erreurligne = true;
                            }
                            else
                            {
                                consoSIIPSSAC.PointSIIPSTechnique = Convert.ToInt32(arrLigne[champPointsTech]);
                            }

                            #endregion

                            #region Controler points SIIPS relationnel

                            if (!this.controlChampNonNull(arrLigne[champPointsRel]))
                            {
                                // Erreur sur le champ Points SIIPS relationnel, Champ obligatoire
                                this.AjouterErreurDsControl(ref this._dsControl, "F9-C08", Controle.LIB_F9_C08, strLigne, true, numLigne);
                                erreurligne = true;
                            }
                            else if (!this.controlechamp(new ChampFormat("", 0, 0, DbType.Int32, arrLigne[champPointsRel], @"^(1|4|10|20)$")))
                            {
                                // Erreur sur le champ Points SIIPS relationnel, Mauvais format
                                this.AjouterErreurDsControl(ref this._dsControl, "F9-C09", Controle.LIB_F9_C09, strLigne, true, numLigne);
                                erreurligne = true;
                            }
                            else
                            {
                                consoSIIPSSAC.PointSIIPSRelationel = Convert.ToInt32(arrLigne[champPointsRel]);
                            }
                            #endregion

                        }
                        #endregion

                        #region Controle validation
                        // A line reaches the list and the totals only if no blocking check failed.
                        if (!erreurligne)
                        {
                            this._lstConsoSIIPSSAC.Add(consoSIIPSSAC);

                            // Counts the '1' characters. "1101100" splits into five pieces, giving
                            // 4 days present.
                            int nbjoursSemaine = consoSIIPSSAC.JoursPresences.Split('1').Length - 1;

                            // Example: base 4, relational 10 and technical 1 over 4 days gives
                            // (4+10+1)*4 = 60 points for this line.
                            int pointsSIIPSTotalparsemaine = (consoSIIPSSAC.PointSIIPSBase + consoSIIPSSAC.PointSIIPSRelationel + consoSIIPSSAC.PointSIIPSTechnique) * nbjoursSemaine;

                            // The first line for a SAC creates its entry at zero, so the += below
                            // never fails on a missing key.
                            if (!lstPointConsoSIIPS.ContainsKey(consoSIIPSSAC.NumSACCorresp))
                            {
                                lstPointConsoSIIPS.Add(consoSIIPSSAC.NumSACCorresp, 0);
                            }
                            lstPointConsoSIIPS[consoSIIPSSAC.NumSACCorresp] += pointsSIIPSTotalparsemaine;
                        }

                        #endregion

                    }

                    // Merges the line result into the file-level flag before resetting it for the
                    // next line.
                    erreurfichier |= erreurligne;
                    erreurligne = false;
                }
                #endregion
                #region Détection persones non trouvés dans le fichier
                // Goes down as -1, -2 and so on, giving each coverage error a distinct negative
                // line number because it has no line in the file.
                int tmpnumline = 0;
                foreach (RHS rhs in lstRHS)
                {

                    string identpatient = rhs.NumAdministratif;
                    // Picks the RHS identifier that matches the establishment's identifier type.
                    // NumAdministratif is the default for any other type.
                    if (EtabEnCours.IdentSej == TypeIdentSejour.NumeroSejourSSR)
                    {
                        identpatient = rhs.NumsejourSSR;
                    }
                    else if (EtabEnCours.IdentSej == TypeIdentSejour.NumeroSejourInterneAramis)
                    {
                        identpatient = rhs.NumsejourInterneAramis;
                    }

                    // The first two characters of the RHS week are read as a number, so "03..."
                    // gives 3, the same form used in the keys built from file lines.
                    int numeroSemaine = Convert.ToInt32(rhs.NumeroSemaine.Substring(0, 2));

                    string cleConsoSIIPS = string.Concat(identpatient, "|", rhs.NumUm, "|", numeroSemaine, "|", rhs.JourneeHWE, rhs.JourneeWE);


                    // An RHS with no matching file key marks the whole file as failed, even if
                    // every line was valid.
                    if (lstIdConsoSIIPS.Contains(cleConsoSIIPS) == false)
                    {
                        tmpnumline--;
                        this.AjouterErreurDsControl(ref this._dsControl, "F9-C13", Controle.LIB_F9_C13, "Ident. séjour : " + identpatient + ", UM : " + rhs.NumUm + ", N° semaine : " + numeroSemaine + ", journées de présence : " + rhs.JourneeHWE + rhs.JourneeWE, true, tmpnumline);
                        erreurfichier = true;
                    }
                }
                #endregion

                // Nothing is saved and no report is added if any line or RHS error was found.
                if (!erreurfichier)
                {
                    #region creation du rapport

                    // On valide l'import du fichier si pas d'erreur
                    this.DsControl.FichierEnControl.ImportOK = true;

                    // Writes every accepted line. Enregistrer drops and rebuilds the table first,
                    // so earlier imported rows are replaced.
                    Enregistrer(this._lstConsoSIIPSSAC);

                    Rapport rapport = new Rapport();
                    rapport.NumRapport = "R016";
                    rapport.Description = "Total des scores SIIPS par SAC";

                    DataTable dtTable = new DataTable();
                    dtTable.Columns.Add("SAC");
                    dtTable.Columns.Add("Scores SIIPS");


                    // One report row per SAC that had at least one accepted line, carrying its
                    // summed points.
                    foreach (string numsac in lstPointConsoSIIPS.Keys)
                    {
                        dtTable.Rows.Add(new object[] { numsac, lstPointConsoSIIPS[numsac] });
                    }
                    
                    rapport.DonneesRapport = dtTable;

                    this.AjouterRapportDsControl(ref this._dsControl, rapport);

                    #endregion

                }
                #region Gestion des erreurs
            }
            catch (Quatevia.ENCC.AramisBase.SERVICE.ControlerSrv.AnnulationImportException)
            {
                // A cancelled import is marked as failed but not rethrown, so the method still
                // returns the control dataset.
                erreurfichier = true;
            }
            catch (Exception ex)
            {
                erreurfichier = true;
                // Other errors are wrapped and rethrown. The finally block still saves the control
                // results, closes the reader and validates the step first.
                throw new AramisException(ex, "ControleFichier");

            }
            finally
            {
                // Runs on every path, with erreurfichier telling it whether the import failed.
                this.EnregistrerDsControl(this._dsControl, erreurfichier, this.Nbligne, nomFichierSortie);

                if (fichierlu != null)
                    fichierlu.Close();

                // Validation Etape
                this.ValiderEtapFichier();
            }
            #endregion

            return this._dsControl;

        }



        /// <summary>
        /// Rebuilds the storage table, then inserts all given lines in one Insertion call. A false
        /// result or any exception is rethrown as AramisException. NumeroUM is not among the stored
        /// fields.
        /// </summary>
        public void Enregistrer(List<ConsoSIIPSSAC> lstConsoSIIPSSAC)
        {

            try
            {
                this.CreationTableConsoSIIPS();
                
                List<Format> lstFormat = new List<Format>();

                foreach (ConsoSIIPSSAC consoSIIPSSAC in lstConsoSIIPSSAC)
                {
                    Format format = new Format();
                    format.ChampFormat.Add(new ChampFormat("IdentifiantSejour", 0, 0, DbType.String, consoSIIPSSAC.IdentifiantSejour, null));
                    // The SAC number is held as a string but bound as Int64.
                    format.ChampFormat.Add(new ChampFormat("NumeroSAC", 0, 0, DbType.Int64, consoSIIPSSAC.NumSACCorresp, null));
                    format.ChampFormat.Add(new ChampFormat("Date", 0, 0, DbType.DateTime, consoSIIPSSAC.Date, null));
                    format.ChampFormat.Add(new ChampFormat("JoursPresences", 0, 0, DbType.String, consoSIIPSSAC.JoursPresences, null));
                    format.ChampFormat.Add(new ChampFormat("PointSIIPSBase", 0, 0, DbType.Decimal, consoSIIPSSAC.PointSIIPSBase, null));
                    format.ChampFormat.Add(new ChampFormat("PointSIIPSTech", 0, 0, DbType.Decimal, consoSIIPSSAC.PointSIIPSTechnique, null));
                    format.ChampFormat.Add(new ChampFormat("PointSIIPSRel", 0, 0, DbType.Decimal, consoSIIPSSAC.PointSIIPSRelationel, null));
                    format.ChampFormat.Add(new ChampFormat("IdRhs", 0, 0, DbType.Int32, consoSIIPSSAC.IdRhsCorresp, null));

                    lstFormat.Add(format);
                }

                // The insert covers the whole list at once. A false return becomes an exception,
                // which the catch below wraps.
                if (!BaseEtab.Insertion(RequeteSSR.INSERTION_CONSOSIIPSSAC, lstFormat))
                {
                    throw new Exception(string.Format(Message.ERREUR_INSERTION_TABLE, RequeteSSR.INSERTION_CONSOSIIPSSAC));
                }
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "Enregistrer");
            }
        }

        /// <summary>
        /// Creation de la table des consommations SIIPS
        /// </summary>
        /// <exception cref="AramisException"></exception>
        private void CreationTableConsoSIIPS()
        {
            try
            {
                // An existing table is dropped and created again, so each save starts from an
                // empty table.
                if (Etat.BaseEtab.VerificationTableExist(RequeteSSR.TABLE_CONSOSIIPSSAC))
                {
                    Etat.BaseEtab.DropTable(string.Format(Requete.DROP_TABLE, RequeteSSR.TABLE_CONSOSIIPSSAC));
                }

                if (!Etat.BaseEtab.CreationNouvelleTable(RequeteSSR.CREATION_TABLE_CONSOSIIPSSAC))
                {
                    throw new Exception(string.Format(Message.ERREUR_CREATION_TABLE, RequeteSSR.TABLE_CONSOSIIPSSAC));
                }
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "CreationTableConsoSIIPS");
            }
        }

        /// <summary>
        /// Retourne la liste des consommations SSIPPS enregistrées dans la bdd
        /// </summary>
        /// <returns>List(Of ConsoSIIPSSAC)</returns>
        /// <exception cref="AramisException"></exception>
        public List<ConsoSIIPSSAC> RecupererTous()
        {
            try
            {
                // Returns an empty list instead of querying when the table has never been created.
                if (Etat.BaseEtab.VerificationTableExist(RequeteSSR.TABLE_CONSOSIIPSSAC))
                {
                    return this.TransformeEnListConsoSIIPSSAC(Etat.BaseEtab.Selection(RequeteSSR.SELECT_CONSOSIIPS));
                }
                else
                {
                    return new List<ConsoSIIPSSAC>();
                }
            }

            catch (Exception ex)
            {
                throw new AramisException(ex, "RecupererTous");
            }
        }
        
        /// <summary>
        /// Maps each row by position, from 0 for Id to 8 for IdRhs, so the column order of
        /// SELECT_CONSOSIIPS must match. NumeroUM and NumeroSemaine are left unset because no
        /// stored column feeds them.
        /// </summary>
        private List<ConsoSIIPSSAC> TransformeEnListConsoSIIPSSAC(List<List<object>> list)
        {
            List<ConsoSIIPSSAC> lstConsoSIIPSSAC = new List<ConsoSIIPSSAC>();
            try
            {
                foreach (List<object> lst in list)
                {
                    ConsoSIIPSSAC consoSIIPSSAC = new ConsoSIIPSSAC();
                    consoSIIPSSAC.Id = Convert.ToInt32(lst[0]);
                    consoSIIPSSAC.IdentifiantSejour = Convert.ToString(lst[1]);
                    consoSIIPSSAC.NumSACCorresp = Convert.ToString(lst[2]);
                    consoSIIPSSAC.Date = Convert.ToDateTime(lst[3]);
                    consoSIIPSSAC.JoursPresences = Convert.ToString(lst[4]);
                    consoSIIPSSAC.PointSIIPSBase = Convert.ToInt32(lst[5]);
                    consoSIIPSSAC.PointSIIPSTechnique = Convert.ToInt32(lst[6]);
                    consoSIIPSSAC.PointSIIPSRelationel = Convert.ToInt32(lst[7]);
                    consoSIIPSSAC.IdRhsCorresp = Convert.ToInt32(lst[8]);
                    lstConsoSIIPSSAC.Add(consoSIIPSSAC);
                }

                return lstConsoSIIPSSAC;
            }
            catch (Exception ex)
            {
                // Any conversion failure aborts the whole mapping. No partial list is returned.
                throw new AramisException(ex, "TransformeEnListConsoSIIPSSAC");
            }
        }


    }
}
