/*
 * Validates a semicolon-delimited file of liberal-act charges for either the OQN or the DGF SSR
 * status. ControleFichier reads the file line by line and records each fault in _dsControl through
 * the base class. It keeps the accepted lines in _lstChargeActLib, which ListChargeActLib exposes.
 * Only when no line was rejected does it store them through EnregistrerChargeActLib and add a
 * report of totals per fee type. EnregistrerChargeActLib drops and recreates the table through
 * CreationTableChargeActLib before one batched insert, so rows from the previous import are lost.
 * RecupererTous reads back the rows of one status, and TransformeEnListChargeActLib maps them by
 * column position.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.Aramis.DOMAINE;
using System.IO;
using Quatevia.ENCC.AramisBase.SERVICE;
using Quatevia.ENCC.Aramis.Common;
using Quatevia.ENCC.AramisBase.DAO;
using System.Data;
using Quatevia.ENCC.AramisBase.Common;
using System.Configuration;

namespace Quatevia.ENCC.Aramis.Service
{
    public class F07_8_ChargeActLibSrv : FichierEntreeSSRSrv
    {
        /// <summary>
        /// Returns the list built by the latest ControleFichier call. That call replaces the list
        /// and fills it only with lines that passed every check.
        /// </summary>
        public List<ChargeActLib> ListChargeActLib
        {
            get { return _lstChargeActLib; }
        }

        #region Public
        /// <summary>
        /// Contrôle du fichier des charges des actes libéraux
        /// </summary>
        /// <param name="nomfichier">chemin d'Accès du fichier des charges des actes libéraux</param>
        public dsControle ControleFichier(string nomfichier, Statut statut)
        {
            // initialisation du lecteur sur fichier
            StreamReader sr = null;
            // Becomes true as soon as any line is rejected or the import is cancelled. It decides
            // whether anything is saved or reported, and it is passed on to EnregistrerDsControl
            // in the finally block.
            bool flagErreur = false;
            // The file number given to FichierImport is 7 unless the status is DGFSSR, in which
            // case it is 8.
            int numFichier = 7; //OQN
            if (statut == Statut.DGFSSR)
            {
                numFichier = 8; // DGF
            }

            _dsControl = new dsControle();
            _dsControl.FichierEnControl = new FichierImport(numFichier, nomfichier);
            _lstChargeActLib = new List<ChargeActLib>();

            // The error report name defaults to the DGF setting and is switched only for OQNSSR.
            // The ".csv" extension is appended to the configured base name.
            string nomFichierErreur = ConfigurationManager.AppSettings["RAPPORT_CHARGE_CPTTHONOACTLLIBDGF"] + ".csv";
            if (statut == Statut.OQNSSR)
            {
                nomFichierErreur = ConfigurationManager.AppSettings["RAPPORT_CHARGE_CPTTHONOACTLLIBOQN"] + ".csv";
            }

            base.VerifierFichierDetailErreurOuvert(_nomRepFichiers + nomFichierErreur);

            try
            {
                String ligneCourante = null;
                int numligne = 0;
                bool flagRejet = false;

                sr = new StreamReader(nomfichier);

                // Caches the stay identifier of the last date lookup, so ObtenirListeRHS runs only
                // when the stay changes between lines. A file grouped by stay costs one lookup per
                // stay, while alternating stays cost one lookup per line.
                string idSejAvant = "";
                List<RHS> lstRHS = new List<RHS>();
                RHSSrv rhstSrv = new RHSSrv();
                UCDSrv ucdSrv = new UCDSrv();

                ArrayList lstTypeHono = null;
                ArrayList lstTypeHonoDesc = null;
                ArrayList lstHonoPourDate = null;

                string prefixeCode = "";
                string formatTypeHono = "";
                string flag = string.Empty;
                // The prefix, the accepted codes and their descriptions are chosen per status.
                // lstTypeHonoDesc must keep the same order and length as lstTypeHono, because the
                // report pairs the two lists by index.
                if (statut == Statut.OQNSSR)
                {
                    prefixeCode = "F7-";
                    lstTypeHono = new ArrayList(new string[] { "50", "51", "52", "53", "54" });
                    lstTypeHonoDesc = new ArrayList(new string[] { "50 - Honoraires médicaux-médecins intervenant en SSR", "51 - Honoraires non médicaux-autres intervenants RR", "52 - Honoraires médicaux-Imagerie", "53 - Honoraires médicaux-Laboratoires", "54 - Honoraires médicaux–Autres médico-techniques" });
                    // In OQN files only types 50, 51 and 54 require a date, so types 52 and 53 may
                    // leave the date empty. lstHonoPourDate stays null for DGF and is only read in
                    // the OQN branch.
                    lstHonoPourDate = new ArrayList(new string[] { "50", "51", "54" });
                    formatTypeHono = "(format = 50 à 54)";
                }
                else if (statut == Statut.DGFSSR)
                {
                    prefixeCode = "F8-";
                    lstTypeHono = new ArrayList(new string[] { "60", "61" });
                    lstTypeHonoDesc = new ArrayList(new string[] { "60 - Honoraires des PH ", "61 - Honoraires des personnels de rééducation-réadaptation" });
                    formatTypeHono = "(format = 60 à 61)";
                }

                // Every accepted type starts at zero, so the report lists each type even when no
                // line used it.
                Dictionary<string, decimal> dicHono = new Dictionary<string, decimal>();
                foreach (string honoKey in lstTypeHono)
                {
                    dicHono.Add(honoKey, decimal.Zero);
                }

                // Field positions within a line, matching the four-field count checked below.
                int champIdSej = 0;
                int champDate = 1;
                int champTypeHono = 2;
                int champMontant = 3;

                // Lecture du fichier
                base.Nbligne = 0;
                // Nbligne and numligne count every physical line, blank ones included, so error
                // line numbers match the file.
                while ((ligneCourante = sr.ReadLine()) != null)
                {
                    base.Nbligne++;
                    numligne++;
                    // Reset for each line; the file-level result is kept in flagErreur.
                    flagRejet = false;

                    // Blank or whitespace-only lines are skipped without any error.
                    if (!string.IsNullOrEmpty(ligneCourante.Trim()))
                    {
                        // Création de l'objet
                        ChargeActLib objActLib = new ChargeActLib();
                        objActLib.StatutFichier = statut;

                        // Controle d'appartenance au delimiteur
                        if (!base.controledelimiteur(ligneCourante))
                        {
                            base.AjouterErreurDsControl(ref _dsControl, "CG001", AramisBase.SERVICE.Controle.LIB_CG001, ligneCourante, true, numligne);
                            flagRejet = true;
                        }
                        else if (!base.controleNombreChamp(ligneCourante, 4))
                        {
                            //Cg002-Structure du fichier non respectée
                            base.AjouterErreurDsControl(ref _dsControl, "CG002", AramisBase.SERVICE.Controle.LIB_CG002, ligneCourante, true, numligne);
                            flagRejet = true;
                        }

                        // Once the structure passes, every field check still runs after an earlier
                        // one fails, so one line can add several errors.
                        if (!flagRejet)
                        {
                            string[] tabChamp = ligneCourante.Split(new char[] { ';' });
                            // Both the fields and the line text are passed by ref, so later error
                            // entries use the text as it stands after this call.
                            Utils.TransformationParametre(ref tabChamp, ref ligneCourante);

                            //Cg006-Identifiant du séjour obligatoire
                            if (!base.controlChampNonNull(tabChamp[champIdSej]))
                            {
                                base.AjouterErreurDsControl(ref _dsControl, "CG006", AramisBase.SERVICE.Controle.LIB_CG006, ligneCourante, true, numligne);
                                flagRejet = true;
                            }
                            else
                            {
                                objActLib.IdentifiantSejour = tabChamp[champIdSej];
                            }

                            //F07-Type d'honoraire obligatoire
                            if (!base.controlChampNonNull(tabChamp[champTypeHono]))
                            {
                                // The F7 message texts are also used for DGF files; only the code
                                // prefix changes, for example "F8-C02".
                                base.AjouterErreurDsControl(ref _dsControl, prefixeCode + "C02", string.Format(Controle.LIB_F7_C02, formatTypeHono), ligneCourante, true, numligne);
                                flagRejet = true;
                            }
                            else if (!lstTypeHono.Contains(tabChamp[champTypeHono]))
                            {
                                //F07-Type d'honoraire  doit avoir le format spécifié(50 à 54)
                                base.AjouterErreurDsControl(ref _dsControl, prefixeCode + "C03", string.Format(Controle.LIB_F7_C03, formatTypeHono), ligneCourante, true, numligne);
                                flagRejet = true;
                            }
                            else
                            {
                                // The conversion runs only after Contains has matched one of the
                                // listed numeric strings, so "50" becomes 50.
                                objActLib.TypeHonoraire = Convert.ToInt32(tabChamp[champTypeHono]);
                            }

                            //F07-Date obligatoire
                            if (!base.controlChampNonNull(tabChamp[champDate]))
                            {
                                // An empty date is always an error for DGF. For OQN it is an error
                                // only when the fee type is in lstHonoPourDate. An OQN line of
                                // type 52 with no date is accepted without setting Date, and an
                                // unlisted type such as "99" adds no date error.
                                if (statut == Statut.OQNSSR)
                                {
                                    if (lstHonoPourDate.Contains(tabChamp[champTypeHono]))
                                    {
                                        base.AjouterErreurDsControl(ref _dsControl, prefixeCode + "C01", Controle.LIB_F7_C01, ligneCourante, true, numligne);
                                        flagRejet = true;
                                    }
                                }
                                else
                                {
                                    base.AjouterErreurDsControl(ref _dsControl, prefixeCode + "C01", Controle.LIB_F8_C01, ligneCourante, true, numligne);
                                    flagRejet = true;
                                }
                            }
                            else
                            {
                                //FI001-Séjour doit être activé en date du mouvement
                                //FI002-Année du séjour doit être équivalente à l'année de la période de l'import

                                DateTime date = DateTime.MinValue;

                                // A date that fails to parse adds CG003, and the RHS lookup is
                                // skipped for that line.
                                if (!base.ControlerDate(tabChamp[champDate], ref date))
                                {
                                    //CG003-Date incorrecte
                                    base.AjouterErreurDsControl(ref _dsControl, "CG003", AramisBase.SERVICE.Controle.LIB_CG003, ligneCourante, true, numligne);
                                    flagRejet = true;
                                }
                                else
                                {
                                    objActLib.Date = date;

                                    // The RHS lookup runs only when the stay identifier was
                                    // accepted above. Otherwise IdRHSCorresp and Flag are left
                                    // unset.
                                    if (base.controlChampNonNull(objActLib.IdentifiantSejour))
                                    {
                                        objActLib.IdentifiantSejour = tabChamp[champIdSej];
                                        if (idSejAvant != objActLib.IdentifiantSejour)
                                        {
                                            lstRHS = FichierEntreeSSRSrv.ObtenirListeRHS(Etat.EtabEnCours.IdentSej, objActLib.IdentifiantSejour);
                                            idSejAvant = objActLib.IdentifiantSejour;
                                        }
                                        // ControlerDatePresence returns the matching RHS id and
                                        // can reject the line through flagRejet. flag is declared
                                        // outside the loop and passed by ref, so Flag takes
                                        // whatever value it holds after the call.
                                        objActLib.IdRHSCorresp = ControlerDatePresence(lstRHS, objActLib.Date, ligneCourante,
                                                                                        numligne, ref flagRejet, ref flag);
                                        objActLib.Flag = flag;
                                    }
                                }
                            }

                            //F07-Montant obligatoire
                            if (!base.controlChampNonNull(tabChamp[champMontant]))
                            {
                                base.AjouterErreurDsControl(ref _dsControl, prefixeCode + "C10", Controle.LIB_F7_C10, ligneCourante, true, numligne);
                                flagRejet = true;
                            }
                            else
                            {
                                decimal montant = 0;
                                // An amount that does not parse as a decimal gets the generic
                                // CG004 code rather than C10.
                                if (!base.controlDecimal(tabChamp[champMontant], ref montant))
                                {
                                    //Erreur dans une analyse numerique
                                    base.AjouterErreurDsControl(ref _dsControl, "CG004", AramisBase.SERVICE.Controle.LIB_CG004, ligneCourante, true, numligne);
                                    flagRejet = true;
                                }
                                else if (montant <= decimal.Zero)
                                {
                                    // Zero or negative amounts, such as "0" or "-12.5", are
                                    // reported with the same C10 code as a missing amount.
                                    base.AjouterErreurDsControl(ref _dsControl, prefixeCode + "C10", Controle.LIB_F7_C10, ligneCourante, true, numligne);
                                    flagRejet = true;
                                }
                                else
                                {
                                    objActLib.Montant = montant;
                                }
                            }
                        }

                        // Only fully valid lines are kept and added to the totals. For example,
                        // two type-50 lines of 100.00 and 25.50 leave 125.50 under key "50".
                        if (!flagRejet)
                        {
                            _lstChargeActLib.Add(objActLib);

                            dicHono[objActLib.TypeHonoraire.ToString()] += objActLib.Montant;
                        }

                        // Once set, the flag stays set, so a single rejected line blocks saving
                        // for the whole file.
                        flagErreur = flagErreur || flagRejet;
                    }
                }

                // Enregistrement du fichier et rapport
                if (!flagErreur)
                {
                    // Runs only when no line was rejected. _lstChargeActLib is filled in either
                    // case.
                    EnregistrerChargeActLib(_lstChargeActLib);

                    // Ajout en rapport du fichier montant lib touché
                    Rapport rapport = new Rapport();
                    // The report number is R009 for DGF and R008 for OQN.
                    if (statut == Statut.DGFSSR)
                    {
                        rapport.NumRapport = "R009";
                    }
                    else if(statut == Statut.OQNSSR)
                    {
                        rapport.NumRapport = "R008";
                    }
                    rapport.Description = "Montant total par type de dépense";
                    DataTable dtRapport = new DataTable();
                    dtRapport.Columns.Add("Type de dépense");
                    dtRapport.Columns.Add("Montant");

                    // The loop runs once per accepted type in list order, because dicHono holds
                    // exactly the keys of lstTypeHono. Amounts are written with two decimals in
                    // the current culture, so 125.5 gives "125.50" or "125,50".
                    for (int i = 0; i < dicHono.Values.Count; i++)
                    {
                        string key = lstTypeHono[i].ToString();
                        dtRapport.Rows.Add(new object[] { lstTypeHonoDesc[i], String.Format("{0:0.00}", dicHono[key]) });
                    }
                    rapport.DonneesRapport = dtRapport;
                    base.AjouterRapportDsControl(ref _dsControl, rapport);
                }
            }
            catch (ControlerSrv.AnnulationImportException)
            {
                // A cancelled import is turned into an error state instead of an exception, and
                // the finally block still records the control results.
                flagErreur = true;
            }
            catch (Exception e)
            {
                throw new AramisException(e, "ControleFichier");
            }
            finally
            {
                // Runs on success, rejection, cancellation and wrapped exceptions alike. It writes
                // the control data before the reader is closed and before ValiderEtapFichier is
                // called.
                base.EnregistrerDsControl(_dsControl, flagErreur, base.Nbligne, nomFichierErreur);

                if (sr != null)
                {
                    sr.Close();
                }

                ValiderEtapFichier();
            }

            return _dsControl;
        }


        /// <summary>
        /// Enregistrement des charges des actes libéraux
        /// </summary>
        /// <param name="lstChargeActLib"></param>
        public void EnregistrerChargeActLib(List<ChargeActLib> lstChargeActLib)
        {
            try
            {
                // Drops and recreates the whole table first, so each call replaces every existing
                // row, whatever its status.
                CreationTableChargeActLib();

                List<Format> lstFormat = new List<Format>();

                foreach (ChargeActLib apm in lstChargeActLib)
                {
                    Format format = new Format();

                    format.ChampFormat.Add(new ChampFormat("IdentifiantSejour", 0, 0, DbType.String, apm.IdentifiantSejour, null));
                    format.ChampFormat.Add(new ChampFormat("Date", 0, 0, DbType.DateTime, apm.Date, null));
                    format.ChampFormat.Add(new ChampFormat("TypeHonoraire", 0, 0, DbType.Int32, apm.TypeHonoraire, null));
                    format.ChampFormat.Add(new ChampFormat("Montant", 0, 0, DbType.Decimal, apm.Montant, null));
                    format.ChampFormat.Add(new ChampFormat("Statut", 0, 0, DbType.String, apm.StatutFichier, null));
                    format.ChampFormat.Add(new ChampFormat("IdRhs", 0, 0, DbType.Int32, apm.IdRHSCorresp, null));
                    format.ChampFormat.Add(new ChampFormat("Flag", 0, 0, DbType.String, apm.Flag, null));

                    lstFormat.Add(format);
                }

                // A false return from the batched insert is turned into an exception, which the
                // catch below then wraps.
                if (!Etat.BaseEtab.Insertion(RequeteSSR.INSERTION_CHARGEACTLIB, lstFormat))
                {
                    throw new Exception(string.Format(Message.ERREUR_INSERTION_TABLE, RequeteSSR.INSERTION_CHARGEACTLIB));
                }
            }

            catch (Exception e)
            {
                throw new AramisException(e, "EnregistrerChargeActLibOqn");
            }
        }

        /// <summary>
        /// Création de la table chargeactlib dans la base de données.
        /// </summary>
        private void CreationTableChargeActLib()
        {
            try
            {
                // Any existing table is dropped before creation. A creation failure is reported as
                // an exception and never ignored.
                if (Etat.BaseEtab.VerificationTableExist(RequeteSSR.TABLE_CHARGEACTLIB))
                {
                    Etat.BaseEtab.DropTable(string.Format(AramisBase.SERVICE.Requete.DROP_TABLE, RequeteSSR.TABLE_CHARGEACTLIB));
                }

                if (!Etat.BaseEtab.CreationNouvelleTable(RequeteSSR.CREATION_TABLE_CHARGEACTLIB))
                {
                    throw new Exception(string.Format(Message.ERREUR_CREATION_TABLE, RequeteSSR.TABLE_CHARGEACTLIB));
                }
            }
            catch (Exception e)
            {
                throw new AramisException(e, "CreationTableChargeDispoMed");
            }
        }

        /// <summary>
        /// Returns an empty list when the table does not exist. Otherwise it selects only the rows
        /// whose Statut matches the given status.
        /// </summary>
        public List<ChargeActLib> RecupererTous(Statut statut)
        {
            try
            {
                if (Etat.BaseEtab.VerificationTableExist(RequeteSSR.TABLE_CHARGEACTLIB))
                {
                    Format f = new Format();
                    f.ChampFormat.Add(new ChampFormat("Statut", 0, 0, DbType.String, statut, null));
                    return TransformeEnListChargeActLib(Etat.BaseEtab.Selection(RequeteSSR.SELECT_CHARGEACTLIB_STATUT, f));
                }
                else
                {
                    return new List<ChargeActLib>();
                }
            }
            catch (Exception e)
            {
                throw new AramisException(e, "RecupererTous");
            }
        }

        private List<ChargeActLib> TransformeEnListChargeActLib(List<List<object>> list)
        {
            List<ChargeActLib> lstRecupChargeActLib = new List<ChargeActLib>();

            try
            {
                foreach (List<object> resultSet in list)
                {
                    ChargeActLib chargeActLib = new ChargeActLib();
                    chargeActLib.Id = Convert.ToInt32(resultSet[0]);
                    chargeActLib.IdentifiantSejour = Convert.ToString(resultSet[1]);
                    chargeActLib.Date = Convert.ToDateTime(resultSet[2]);
                    chargeActLib.TypeHonoraire = Convert.ToInt32(resultSet[3]);
                    chargeActLib.Montant = Convert.ToDecimal(resultSet[4]);
                    chargeActLib.IdRHSCorresp = Convert.ToInt32(resultSet[5]);
                    chargeActLib.Flag = Convert.ToString(resultSet[7]);
                    // Column 6 holds the status and column 7 the flag. Only the exact text "dgf"
                    // maps to DGFSSR; any other value becomes OQNSSR.
                    if (resultSet[6].ToString() == "dgf")
                    {
                        chargeActLib.StatutFichier = Statut.DGFSSR;
                    }
                    else
                    {
                        chargeActLib.StatutFichier = Statut.OQNSSR;
                    }
                    lstRecupChargeActLib.Add(chargeActLib);
                }

                return lstRecupChargeActLib;
            }

            catch (Exception e)
            {
                throw new AramisException(e, "TransformeEnListChargeActLib");
            }
        }
        #endregion Public

        #region Privée

        /// <summary>
        /// Replaced with a new list at the start of each ControleFichier call.
        /// </summary>
        List<ChargeActLib> _lstChargeActLib = new List<ChargeActLib>();

        #endregion Privée
    }
}
