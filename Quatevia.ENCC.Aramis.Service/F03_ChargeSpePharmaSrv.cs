/*
 * Validates a semicolon-separated file of pharmaceutical and medical-consumable charges. Each line
 * holds a stay, an expense type, a month date, an amount and a UCD/LPP code. The file is loaded
 * into the establishment database only when every non-blank line passes. ControleFichier reads the
 * file line by line, records each anomaly in the shared _dsControl, links each charge to an RHS of
 * its stay through ControlerDatePresence, and sums the amounts per expense type. If no line
 * failed, EnregistrerListeChargeSpePharma drops and recreates the table before inserting the
 * accepted lines, and a per-type total report is attached; RecupererTous reads the stored rows
 * back by column position.
 */
using System;
using System.Collections.Generic;

using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.SERVICE;
using Quatevia.ENCC.Aramis.DOMAINE;
using System.IO;
using System.Data;
using System.Configuration;
using System.Collections;


namespace Quatevia.ENCC.Aramis.Service
{
    /// <summary>
    /// Inherits the shared control state (_dsControl, Nbligne, _nomRepFichiers) and the line-check
    /// helpers from FichierEntreeSSRSrv, so ControleFichier must run before the control dataset or
    /// the list are read.
    /// </summary>
    public class F03_ChargeSpePharmaSrv : FichierEntreeSSRSrv
    {
        /// <summary>
        /// Replaced by a new list at the start of each ControleFichier call. ListChargeSpePharma
        /// therefore holds only the accepted lines of the latest run, including a run whose lines
        /// were not saved because another line failed.
        /// </summary>
        List<ChargeSpePharma> _lstChargeSpePharma = new List<ChargeSpePharma>();
        public List<ChargeSpePharma> ListChargeSpePharma
        {
            get 
            {
                return _lstChargeSpePharma;
            }
        }

        /// <summary>
        /// Checks every line and collects all anomalies rather than stopping at the first. Saving
        /// happens only if no line failed, so one bad line leaves the database table as it was. The
        /// returned control dataset carries the errors and, for a fully valid file, the R004 total
        /// report.
        /// </summary>
        public dsControle ControleFichier(string nomfichier)
        {
            StreamReader file = null;
            bool leFichierPossedeUneErreur = false;
            _dsControl = new dsControle();
            _dsControl.FichierEnControl = new FichierImport((int)EFichier.SSRChargesSpePharma, nomfichier);
            _lstChargeSpePharma = new List<ChargeSpePharma>();
            // The report name is the RAPPORT_CHARGE_SPEPHARMA app setting plus ".csv". It is
            // checked under _nomRepFichiers before the input file is opened, and it is passed
            // again to EnregistrerDsControl in the finally block.
            string CONST_NOM_FICHIER_RAPPORT = ConfigurationManager.AppSettings["RAPPORT_CHARGE_SPEPHARMA"] + ".csv";
            VerifierFichierDetailErreurOuvert(_nomRepFichiers + CONST_NOM_FICHIER_RAPPORT);
            try
            {
                string strLigne = null;
                int NoLigne = 0;
                bool ligneAvecAnomalie = false;
                var messageControle = string.Empty;
                file = new StreamReader(nomfichier);
                //et on charge les RHS qui seront utilisés ŕ chaque fois que les RHS impactés par la ligne de charge a changé
                string sejourCourant = "";
                // RHS list of the stay most recently looked up; together with sejourCourant it
                // avoids a database query for each line of the same stay.
                List<RHS> listeRHS = new List<RHS>();
                var rhsSrv = new RHSSrv();
                var ucdSrv = new UCDSrv();
                // Accepted expense type codes. The field, after TransformationParametre, is
                // compared to these strings with ArrayList.Contains, so only an exact match such
                // as "11" passes.
                ArrayList codeTypeDepense = new ArrayList { "11", 
                                                           "12", 
                                                           "13", 
                                                           "14", 
                                                           "15", 
                                                           "16" };
                // Report labels, matched to codeTypeDepense by position; both lists must keep the
                // same order and length because the report loop pairs them by index.
                ArrayList typeDepense = new ArrayList { "11 - Spécialités pharmaceutiques - liste traceurs", 
                                                       "12 - Spécialités pharmaceutiques - hors liste traceurs", 
                                                       "13 - Médicaments sous ATU", 
                                                       "14 - PSL",
                                                       "15 - Consommables médicaux - liste traceurs", 
                                                       "16 - Consommables médicaux - hors liste traceurs"};
                // Running total per code, seeded to 0 for all six codes. This gives a 0.00 report
                // row for types with no line and ensures the += on an accepted line always finds
                // its key.
                Dictionary<string, decimal> DicTotalTypeDepense = new Dictionary<string, decimal>();
                foreach (string codeType in codeTypeDepense)
                {
                    DicTotalTypeDepense.Add(codeType, 0);
                }
                // Fixed field positions in a split line: stay, expense type, month date, amount,
                // UCD/LPP code.
                int indexNumIdentifiantSejour = 0;
                int indexNumTypeDepense = 1;
                int indexNumDateMois = 2;
                int indexNumMontant = 3;
                int indexNumCodeUcdLpp = 4;

                // Nbligne and NoLigne both count every line read, blank ones included, so the line
                // numbers in errors match the physical lines of the file.
                Nbligne = 0;
                while ((strLigne = file.ReadLine()) != null)
                {
                    Nbligne++;
                    NoLigne++;
                    ligneAvecAnomalie = false;
                    // Blank or whitespace-only lines are counted but produce neither a charge nor
                    // an error.
                    if (!string.IsNullOrEmpty(strLigne.Trim()))
                    {
                        ChargeSpePharma LigneChargeSpePharma = new ChargeSpePharma();
                        // Delimiter and field-count checks come first; if either fails, the line
                        // is reported once and its fields are not examined.
                        if (!controledelimiteur(strLigne))
                        {
                            AjouterErreurDsControl(ref _dsControl, "CG001", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG001, strLigne, true, NoLigne);
                            ligneAvecAnomalie = true;
                        }
                        else if (!controleNombreChamp(strLigne, 5))
                        {
                            AjouterErreurDsControl(ref _dsControl, "CG002", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG002, strLigne, true, NoLigne);
                            ligneAvecAnomalie = true;
                        }
                        //controle de l'existence des champs

                        if (!ligneAvecAnomalie)
                        {
                            string[] ligneDecoupee = strLigne.Split(';');
                            Utils.TransformationParametre(ref ligneDecoupee, ref strLigne);


                            // Each field check below runs on its own, so one line can add several
                            // errors. A field that fails is left unset on LigneChargeSpePharma,
                            // which is then discarded.
                            if (!controlChampNonNull(ligneDecoupee[indexNumIdentifiantSejour]))
                            {
                                AjouterErreurDsControl(ref _dsControl, "CG006", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG006, strLigne, true, NoLigne);
                                ligneAvecAnomalie = true;
                            }
                            else
                            {
                                LigneChargeSpePharma.IdentifiantSejour = ligneDecoupee[indexNumIdentifiantSejour];
                            }

                            if (!controlChampNonNull(ligneDecoupee[indexNumTypeDepense]))
                            {
                                AjouterErreurDsControl(ref _dsControl, "F3-C01", Controle.LIB_F3_C01, strLigne, true, NoLigne);
                                ligneAvecAnomalie = true;
                            }
                            else if (!codeTypeDepense.Contains(ligneDecoupee[indexNumTypeDepense]))
                            {
                                AjouterErreurDsControl(ref _dsControl, "F3-C02", Controle.LIB_F3_C02, strLigne, true, NoLigne);
                                ligneAvecAnomalie = true;
                            }
                            else
                            {
                                // The conversion cannot throw here because the text already
                                // matched one of the six numeric codes.
                                LigneChargeSpePharma.TypeDepense = Convert.ToInt32(ligneDecoupee[indexNumTypeDepense]);
                            }

                            if (!controlChampNonNull(ligneDecoupee[indexNumDateMois]))
                            {
                                AjouterErreurDsControl(ref _dsControl, "F3-C03", Controle.LIB_F3_C03, strLigne, true, NoLigne);
                                ligneAvecAnomalie = true;
                            }
                            else
                            {
                                // ControlerDate fills date through ref; a non-empty value it
                                // rejects gives CG003 rather than F3-C03.
                                DateTime date = DateTime.MinValue;
                                //controle de la date date non nulle
                                if (!ControlerDate(ligneDecoupee[indexNumDateMois], ref date))
                                {
                                    AjouterErreurDsControl(ref _dsControl, "CG003", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG003, strLigne, true, NoLigne);
                                    ligneAvecAnomalie = true;
                                }
                                else
                                {
                                    LigneChargeSpePharma.Date = date;

                                    //controle de cohérence entre le séjour et la date

                                    //si besoin de changer de sejour car numéro different de la ligne précédente
                                    if (controlChampNonNull(ligneDecoupee[indexNumIdentifiantSejour]))
                                    {
                                        LigneChargeSpePharma.IdentifiantSejour = ligneDecoupee[indexNumIdentifiantSejour];
                                        if (sejourCourant != LigneChargeSpePharma.IdentifiantSejour)
                                        {
                                            listeRHS = rhsSrv.RecupererRHS(Etat.EtabEnCours.IdentSej, LigneChargeSpePharma.IdentifiantSejour);
                                            sejourCourant = LigneChargeSpePharma.IdentifiantSejour;
                                        }
                                        // ControlerDatePresence receives the stay's RHS list and
                                        // the charge date. Its return value becomes IdRHSCorresp,
                                        // and through ref it can mark the line as faulty and set
                                        // messageControle, which is stored as the row's Flag.
                                        LigneChargeSpePharma.IdRHSCorresp = ControlerDatePresence(listeRHS, LigneChargeSpePharma.Date, strLigne, NoLigne, ref ligneAvecAnomalie, ref messageControle);

                                        LigneChargeSpePharma.Flag = messageControle;

                                    }

                                }

                            }

                            // Amount rules: an empty field gives F3-C17, a value controlDecimal
                            // rejects gives CG004, and a parsed value of zero or below also gives
                            // F3-C17. For example "0" or "-3" is rejected even though it parses.
                            if (!controlChampNonNull(ligneDecoupee[indexNumMontant]))
                            {
                                AjouterErreurDsControl(ref _dsControl, "F3-C17", Controle.LIB_F3_C17, strLigne, true, NoLigne);
                                ligneAvecAnomalie = true;
                            }
                            else
                            {
                                Decimal montant = new Decimal();
                                if (!controlDecimal(ligneDecoupee[indexNumMontant], ref montant))
                                {
                                    AjouterErreurDsControl(ref _dsControl, "CG004", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG004, strLigne, true, NoLigne);
                                    ligneAvecAnomalie = true;
                                }
                                else if (montant <= 0)
                                {
                                    AjouterErreurDsControl(ref _dsControl, "F3-C17", Controle.LIB_F3_C17, strLigne, true, NoLigne);
                                    ligneAvecAnomalie = true;
                                }
                                else
                                {
                                    LigneChargeSpePharma.Montant = montant;
                                }
                            }
                            // A non-empty code that controlInteger rejects is an error (F3-C18)
                            // only when the raw type text is 12, 13 or 14; for the other types a
                            // non-numeric code passes this check.
                            if (!((ligneDecoupee[indexNumCodeUcdLpp] == "")))
                            {
                                if (!controlInteger(ligneDecoupee[indexNumCodeUcdLpp]))
                                {
                                    if ((ligneDecoupee[indexNumTypeDepense] == "12" || ligneDecoupee[indexNumTypeDepense] == "13" || ligneDecoupee[indexNumTypeDepense] == "14"))
                                    {
                                        AjouterErreurDsControl(ref _dsControl, "F3-C18", Controle.LIB_F3_C18, strLigne, true, NoLigne);
                                        ligneAvecAnomalie = true;
                                    }
                                }
                            }

                            //controle de la donné code ucd lpp
                            if ((ligneDecoupee.Length == 5))
                            {
                                // The code is stored trimmed and upper-cased, so " ab12 " becomes
                                // "AB12". This normalized value is what the existence checks below
                                // use.
                                LigneChargeSpePharma.CodeUcdLpp = (ligneDecoupee[indexNumCodeUcdLpp]).Trim().ToUpper();
                            }
                            // Type 11 requires a code: an empty one gives F3-C10.
                            if (((LigneChargeSpePharma.TypeDepense == 11) && 
                                (string.IsNullOrEmpty(LigneChargeSpePharma.CodeUcdLpp))))
                            {
                                AjouterErreurDsControl(ref _dsControl, "F3-C10", Controle.LIB_F3_C10, strLigne, true, NoLigne);
                                ligneAvecAnomalie = true;
                            }

                            // For types 12 to 16, a non-empty code for which ucdSrv.VerifExistUcd
                            // returns true is reported as F3-C12.
                            if ((LigneChargeSpePharma.TypeDepense >= 12 && LigneChargeSpePharma.TypeDepense <= 16) &&
                                !string.IsNullOrEmpty(LigneChargeSpePharma.CodeUcdLpp) && ucdSrv.VerifExistUcd(LigneChargeSpePharma.CodeUcdLpp))
                            {
                                AjouterErreurDsControl(ref _dsControl, "F3-C12", Controle.LIB_F3_C12, strLigne, true, NoLigne);
                                ligneAvecAnomalie = true;
                            }
                            //on ne controle que pour les medicaments
                            if(((!string.IsNullOrEmpty(LigneChargeSpePharma.CodeUcdLpp) && !(ucdSrv.VerifExistUcd(LigneChargeSpePharma.CodeUcdLpp))) &&
                                (LigneChargeSpePharma.TypeDepense == 11)))
                            {
                                // The reverse rule applies to type 11: a non-empty code that
                                // VerifExistUcd does not recognize gives F3-C11.
                                AjouterErreurDsControl(ref _dsControl, "F3-C11", Controle.LIB_F3_C11, strLigne, true, NoLigne);
                                ligneAvecAnomalie = true;

                            }
                        }

                        //si la ligne ne presente aucune anomalie
                        if (!ligneAvecAnomalie)
                        {
                            //j'ajoute la ligne ŕ la liste des lignes pour enregistrement dans la base
                            _lstChargeSpePharma.Add(LigneChargeSpePharma);
                            // The key is rebuilt from the converted type. An accepted line's type
                            // came from one of the code strings, for example "11" → 11 → "11", so
                            // the key always exists.
                            DicTotalTypeDepense[LigneChargeSpePharma.TypeDepense.ToString()] += LigneChargeSpePharma.Montant;

                        }
                        // Once any line fails, the flag stays true, but reading continues so that
                        // every anomaly in the file is reported.
                        leFichierPossedeUneErreur = leFichierPossedeUneErreur || ligneAvecAnomalie;

                    }
                }
                // Only a completely valid file is saved and given a report.
                if (!leFichierPossedeUneErreur)
                {
                    EnregistrerListeChargeSpePharma(_lstChargeSpePharma);
                    //creation du rapport
                    var leRapport = new Rapport();
                    leRapport.NumRapport = "R004";
                    leRapport.Description = "Montant total par type de dépense";

                    //creation du datatable
                    System.Data.DataTable dt = new System.Data.DataTable();
                    dt.Columns.Add("Type de dépense");
                    dt.Columns.Add("Montant");
                    // Runs six times, once per dictionary entry, taking code and label by the same
                    // index. A total of 1234.5 for code "12" becomes the row ("12 - …",
                    // "1234.50"), with the decimal separator of the current culture.
                    for (int i = 0; i < DicTotalTypeDepense.Values.Count; i++)
                    {
                        string str = (codeTypeDepense[i]).ToString();
                        dt.Rows.Add(new object[] { typeDepense[i], string.Format("{0:0.00}", DicTotalTypeDepense[str]) });

                    }
                    leRapport.DonneesRapport = dt;
                    //affichage du rapport sur la vue
                    AjouterRapportDsControl(ref _dsControl, leRapport);
                }

            }
            catch (ControlerSrv.AnnulationImportException)
            {
                // An import cancellation is caught and not rethrown: the file counts as erroneous
                // and the method still returns _dsControl. Any other exception is wrapped in
                // AramisException after the finally block has run.
                leFichierPossedeUneErreur = true;
            }
            catch (Exception ex)
            {
                throw new Quatevia.ENCC.AramisBase.Common.AramisException(ex, "ControleFichier");
            }
            finally
            {
                // Runs on success, on anomalies, on cancellation and on unexpected exceptions, so
                // the control result is always recorded with the error flag and the line count
                // reached. The reader is then closed and ValiderEtapFichier is called.
                EnregistrerDsControl(_dsControl, leFichierPossedeUneErreur, Nbligne, CONST_NOM_FICHIER_RAPPORT);
                if (file != null)
                {
                    file.Close();
                }
                ValiderEtapFichier();
            }

            return _dsControl;
        }

        /// <summary>
        /// Replaces the whole table content: the table is dropped and recreated, then every charge
        /// is sent in a single Insertion call. Each record carries seven named values whose names
        /// and DbTypes must match INSERTION_CHARGESPEPHARMA. A false return from Insertion becomes
        /// an exception, wrapped like any other failure.
        /// </summary>
        public void EnregistrerListeChargeSpePharma(List<ChargeSpePharma> lstChargeSpePharma)
        {
            try
            {
                CreationTableChargeSpePharma();
                var listeFormat = new List<Quatevia.ENCC.AramisBase.DOMAINE.Format>();
                foreach (ChargeSpePharma c in lstChargeSpePharma)
                {
                    var format = new Quatevia.ENCC.AramisBase.DOMAINE.Format();
                    format.ChampFormat.Add(new ChampFormat("IdentifiantSejour", 0, 0, DbType.String, c.IdentifiantSejour));
                    format.ChampFormat.Add(new ChampFormat("TypeDepense", 0, 0, DbType.Int32, c.TypeDepense));
                    format.ChampFormat.Add(new ChampFormat("Date", 0, 0, DbType.DateTime, c.Date));
                    format.ChampFormat.Add(new ChampFormat("Montant", 0, 0, DbType.Decimal, c.Montant));
                    format.ChampFormat.Add(new ChampFormat("CodeUcdLpp", 0, 0, DbType.String, c.CodeUcdLpp));
                    format.ChampFormat.Add(new ChampFormat("IdRhs", 0, 0, DbType.Int32, c.IdRHSCorresp));
                    format.ChampFormat.Add(new ChampFormat("Flag", 0, 0, DbType.String, c.Flag));
                    listeFormat.Add(format);
                }

                //formation de la liste des arguments

                if (!Etat.BaseEtab.Insertion(RequeteSSR.INSERTION_CHARGESPEPHARMA, listeFormat))
                {
                    throw new Exception(String.Format(Message.ERREUR_INSERTION_TABLE, RequeteSSR.INSERTION_CHARGESPEPHARMA)); ;
                }
            }
            catch (Exception ex)
            {
                throw new Quatevia.ENCC.AramisBase.Common.AramisException(ex, "EnregistrerListeChargeMatMed");
            }

        }

        private void CreationTableChargeSpePharma()
        {
            try
            {
                //on supprime la table existante
                if (Etat.BaseEtab.VerificationTableExist(RequeteSSR.TABLE_CHARGESPEPHARMA))
                {
                    // Dropping an existing table means each successful import replaces the
                    // previous one instead of adding to it.
                    Etat.BaseEtab.DropTable(String.Format(Requete.DROP_TABLE, RequeteSSR.TABLE_CHARGESPEPHARMA));
                }

                // Creation is checked separately; a false return stops the import before any
                // insertion.
                if (!Etat.BaseEtab.CreationNouvelleTable(RequeteSSR.CREATION_TABLE_CHARGESPEPHARMA))
                {
                    throw new Exception(String.Format(Message.ERREUR_CREATION_TABLE, RequeteSSR.TABLE_CHARGESPEPHARMA));
                }
            }
            catch (Exception ex)
            {
                throw new Quatevia.ENCC.AramisBase.Common.AramisException(ex, "CreationTableChargeMatMed");
            }
        }

        /// <summary>
        /// Returns an empty list, not an exception, when no import has created the table yet.
        /// </summary>
        public List<ChargeSpePharma> RecupererTous()
        {
            try
            {
                if (Etat.BaseEtab.VerificationTableExist(RequeteSSR.TABLE_CHARGESPEPHARMA))
                {
                    return TransformerEnListChargeSpePharma(Etat.BaseEtab.Selection(RequeteSSR.SELECT_CHARGESPEPHARMA));
                }
                else
                {
                    return new List<ChargeSpePharma>();
                }
            }
            catch (Exception ex)
            {
                throw new Quatevia.ENCC.AramisBase.Common.AramisException(ex, "RecupererTous");
            }



        }

        /// <summary>
        /// Maps each selected row by position: index 0 is Id, then the same seven columns in insert
        /// order. Any change to the column order of SELECT_CHARGESPEPHARMA must be mirrored here.
        /// One failing conversion aborts the whole list with an AramisException.
        /// </summary>
        private List<ChargeSpePharma> TransformerEnListChargeSpePharma(List<List<object>> list)
        {
            var lstMedCom = new List<ChargeSpePharma>();
            try
            {
                foreach (List<object> objInfoSpeCom in list)
                {
                    var medICom = new ChargeSpePharma();
                    medICom.Id = Convert.ToInt32(objInfoSpeCom[0]);
                    medICom.IdentifiantSejour = Convert.ToString(objInfoSpeCom[1]);
                    medICom.TypeDepense = Convert.ToInt32(objInfoSpeCom[2]);
                    medICom.Date = Convert.ToDateTime(objInfoSpeCom[3]);
                    medICom.Montant = Convert.ToDecimal(objInfoSpeCom[4]);
                    medICom.CodeUcdLpp = Convert.ToString(objInfoSpeCom[5]);
                    medICom.IdRHSCorresp = Convert.ToInt32(objInfoSpeCom[6]);
                    medICom.Flag = Convert.ToString(objInfoSpeCom[7]);
                    lstMedCom.Add(medICom);
                }

            }
            catch (Exception ex)
            {
                throw new Quatevia.ENCC.AramisBase.Common.AramisException(ex, "TransformerEnListChargeSpePharma");
            }
            return lstMedCom;
        }

    }
}
