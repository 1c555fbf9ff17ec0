/*
 * Validates a semicolon-separated file of medical subcontracting and device charges with three
 * fields per line (stay, expense type, amount). The file is loaded into the establishment database
 * only when every non-blank line passes. ControleFichier reads line by line, records anomalies in
 * the shared _dsControl, links each charge to the first RHS returned for its stay, and sums the
 * amounts per expense type. A fully valid file is written through EnregistrerListeChargeDispoMed,
 * which drops and recreates the table before inserting, and receives an R005 per-type total
 * report. RecupererTous reads the stored rows back by column position.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.SERVICE;
using Quatevia.ENCC.Aramis.DOMAINE;
using System.Collections;
using System.Configuration;


namespace Quatevia.ENCC.Aramis.Service
{
    /// <summary>
    /// Built on the same FichierEntreeSSRSrv control members as the pharmacy import, but each line
    /// has three fields and no date.
    /// </summary>
    public class F04_ChargeDispoMedSrv : FichierEntreeSSRSrv
    {
        public List<ChargeDispoMed> ListChargeDispoMed
        {
            get
            {
                return _lstChargeDispoMed;
            }
        }
        /// <summary>
        /// Reset at each ControleFichier call; ListChargeDispoMed exposes the accepted lines of the
        /// latest run, whether or not they were saved.
        /// </summary>
        List<ChargeDispoMed> _lstChargeDispoMed = new List<ChargeDispoMed>();

        /// <summary>
        /// Collects every anomaly without stopping, then saves and reports only if no line failed.
        /// The control dataset is returned in every case except an unexpected exception, which is
        /// wrapped and rethrown.
        /// </summary>
        public dsControle ControleFichier(string nomfichier)
        {
            StreamReader file = null;
            bool leFichierPossedeUneErreur = false;
            _dsControl = new dsControle();
            _dsControl.FichierEnControl = new FichierImport((int)EFichier.SSRChargesDispoMed, nomfichier);
            _lstChargeDispoMed = new List<ChargeDispoMed>();
            // The report name is the RAPPORT_CHARGE_DISPOMED app setting plus ".csv". It is
            // checked under _nomRepFichiers before reading and reused by EnregistrerDsControl in
            // the finally block.
            string CONST_NOM_FICHIER_RAPPORT = ConfigurationManager.AppSettings["RAPPORT_CHARGE_DISPOMED"] + ".csv";
            VerifierFichierDetailErreurOuvert(_nomRepFichiers + CONST_NOM_FICHIER_RAPPORT);
            try
            {
                string strLigne = null;
                int NoLigne = 0;
                bool ligneAvecAnomalie = false;
                file = new StreamReader(nomfichier);

                var rhsSrv = new RHSSrv();
                // Accepted codes in report order, 29 to 36 and then 21; this order sets the order
                // of the report rows.
                ArrayList codeTypeDepense = new ArrayList { "29", "30", 
                                                            "31", "32", 
                                                            "33", "34", 
                                                            "35", "36", 
                                                            "21" };
                // Report labels paired with codeTypeDepense by index, so both lists must keep the
                // same order and the same nine entries.
                ArrayList typeDepense = new ArrayList { "29 - Sous-Traitance à caractére médical - Laboratoire HN", 
                                                       "30 - Sous-traitance à caractére médical - Laboratoire", 
                                                       "31 - Sous-traitance à caractére médical - Imagerie", 
                                                       "32 - Sous-traitance à caractére médical - Exploration fonctionnelle",
                                                       "33 - Sous-traitance : confection de prothèses et d'orthèses", 
                                                       "34 - Sous-traitance : Transport des patients SMUR", 
                                                       "35 - Dispositifs médicaux utilisés principalement au cours du processus d'appareillage et de confection", 
                                                       "36 - Sous-traitance : Transport des patients hors SMUR", 
                                                       "21 - Sous-traitance - Autre sous-traitance" };
                // Every code starts at 0, so types without lines still get a 0.00 row and the sum
                // on an accepted line always finds its key.
                Dictionary<string, decimal> DicTotalTypeDepense = new Dictionary<string, decimal>();
                foreach (string codeType in codeTypeDepense)
                {
                    DicTotalTypeDepense.Add(codeType, 0);
                }

                // Nbligne and NoLigne count every physical line, blank ones included, so reported
                // line numbers match the file.
                Nbligne = 0;
                while ((strLigne = file.ReadLine()) != null)
                {
                    Nbligne++;
                    NoLigne++;

                    ligneAvecAnomalie = false;
                    // Whitespace-only lines are counted but neither stored nor reported.
                    if (!string.IsNullOrEmpty(strLigne.Trim()))
                    {
                        ChargeDispoMed LigneChargeDispoMed = new ChargeDispoMed();
                        // A line with a wrong delimiter or a field count other than the expected
                        // three is reported once, and its fields are not examined.
                        if (!controledelimiteur(strLigne))
                        {
                            AjouterErreurDsControl(ref _dsControl, "CG001", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG001, strLigne, true, NoLigne);
                            ligneAvecAnomalie = true;
                        }
                        else if (!controleNombreChamp(strLigne, 3))
                        {
                            AjouterErreurDsControl(ref _dsControl, "CG002", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG002, strLigne, true, NoLigne);
                            ligneAvecAnomalie = true;
                        }

                        //controle de l'existence des champs
                        if (!ligneAvecAnomalie)
                        {
                            string[] ligneDecoupee = strLigne.Split(';');
                            Utils.TransformationParametre(ref ligneDecoupee, ref strLigne);
                            if (!controlChampNonNull(ligneDecoupee[0]))
                            {
                                AjouterErreurDsControl(ref _dsControl, "CG006", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG006, strLigne, true, NoLigne);
                                ligneAvecAnomalie = true;
                            }
                            else
                            {
                                LigneChargeDispoMed.IdentifiantSejour = ligneDecoupee[0];

                                // The RHS list is fetched for every line, even when consecutive
                                // lines share a stay. A stay with no RHS gives CG007; otherwise
                                // the charge is linked to the Id of the first RHS in the returned
                                // list.
                                var listeRHS = ObtenirListeRHS(Etat.EtabEnCours.IdentSej, ligneDecoupee[0]);

                                if (listeRHS.Count <= 0)
                                {
                                    AjouterErreurDsControl(ref _dsControl, "CG007", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG007, strLigne, true, NoLigne);
                                    ligneAvecAnomalie = true;
                                }
                                else
                                {
                                    LigneChargeDispoMed.IdRHSCorresp = listeRHS[0].Id;
                                }


                            }

                            // Type rules: an empty field gives F4-C01; otherwise controlechamp
                            // tests the value against an anchored pattern that accepts only the
                            // nine codes, so "37" or "210" gives F4-C02.
                            if (!controlChampNonNull(ligneDecoupee[1]))
                            {
                                AjouterErreurDsControl(ref _dsControl, "F4-C01", Controle.LIB_F4_C01, strLigne, true, NoLigne);
                                ligneAvecAnomalie = true;
                            }
                            else if (!controlechamp(new ChampFormat("", 0, 0, System.Data.DbType.Int32, ligneDecoupee[1], @"^(29|30|31|32|33|34|35|36|21)$")))
                            {
                                AjouterErreurDsControl(ref _dsControl, "F4-C02", Controle.LIB_F4_C02, strLigne, true, NoLigne);
                                ligneAvecAnomalie = true;
                            }
                            else
                            {
                                // The conversion cannot throw here because the value matched one
                                // of the numeric codes.
                                LigneChargeDispoMed.TypeDepense = Convert.ToInt32(ligneDecoupee[1]);
                            }

                            // Amount rules: an empty field and a parsed value of zero or below
                            // both give F4-C06, while a value controlDecimal rejects gives CG004.
                            if (!controlChampNonNull(ligneDecoupee[2]))
                            {
                                AjouterErreurDsControl(ref _dsControl, "F4-C06", Controle.LIB_F4_C06, strLigne, true, NoLigne);
                                ligneAvecAnomalie = true;
                            }
                            else
                            {
                                decimal montant = new decimal();
                                if (!controlDecimal(ligneDecoupee[2], ref montant))
                                {
                                    AjouterErreurDsControl(ref _dsControl, "CG004", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG004, strLigne, true, NoLigne);
                                    ligneAvecAnomalie = true;
                                }
                                else if (montant <= 0)
                                {
                                    AjouterErreurDsControl(ref _dsControl, "F4-C06", Controle.LIB_F4_C06, strLigne, true, NoLigne);
                                    ligneAvecAnomalie = true;
                                }
                                else
                                {
                                    LigneChargeDispoMed.Montant = montant;
                                }
                            }
                        }
                        //si la ligne ne presente aucune anomalie
                        if (!ligneAvecAnomalie)
                        {
                            //j'ajoute la ligne ŕ la liste des lignes pour enregistrement dans la base
                            _lstChargeDispoMed.Add(LigneChargeDispoMed);
                            // An accepted type matched one of the nine codes, so converting it
                            // back, for example "21" → 21 → "21", finds a key seeded above.
                            DicTotalTypeDepense[LigneChargeDispoMed.TypeDepense.ToString()] += LigneChargeDispoMed.Montant;
                        }
                        // One failing line makes the whole file erroneous, but reading goes on so
                        // that every anomaly is listed.
                        leFichierPossedeUneErreur = leFichierPossedeUneErreur || ligneAvecAnomalie;

                    }
                }
                // Only a completely valid file is saved and reported.
                if (!leFichierPossedeUneErreur)
                {
                    EnregistrerListeChargeDispoMed(_lstChargeDispoMed);

                    //creation du rapport
                    var leRapport = new Rapport();
                    leRapport.NumRapport = "R005";
                    leRapport.Description = "Montant total par type de dépense";

                    //creation du datatable
                    System.Data.DataTable dt = new System.Data.DataTable();
                    dt.Columns.Add("Type de dépense");
                    dt.Columns.Add("Montant");
                    // Nine rows, one per code in codeTypeDepense order, each amount written with
                    // two decimals, for example 80 becomes "80.00" with the current culture's
                    // separator.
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
                // A cancellation marks the file as erroneous without rethrowing, so the caller
                // still receives _dsControl.
                leFichierPossedeUneErreur = true;
            }
            catch (Exception ex)
            {
                throw new Quatevia.ENCC.AramisBase.Common.AramisException(ex, "ControleFichier");
            }
            finally
            {
                // Runs in every outcome, so the control result is always recorded with the error
                // flag and the lines read; the reader is then closed and ValiderEtapFichier is
                // called.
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
        /// Replaces the table content: the table is dropped and recreated, then all charges go
        /// through one Insertion call. Each record carries four named values that must match
        /// INSERTION_CHARGE_DISPOMED. A false return becomes an exception, wrapped in
        /// AramisException.
        /// </summary>
        public void EnregistrerListeChargeDispoMed(List<ChargeDispoMed> lstChargeDispoMed)
        {
            try
            {
                CreationTableChargeDispoMed();
                var listeFormat = new List<Quatevia.ENCC.AramisBase.DOMAINE.Format>();

                foreach (ChargeDispoMed c in lstChargeDispoMed)
                {
                    var format = new Quatevia.ENCC.AramisBase.DOMAINE.Format();
                    format.ChampFormat.Add(new ChampFormat("IdentifiantSejour", 0, 0, System.Data.DbType.String, c.IdentifiantSejour));
                    format.ChampFormat.Add(new ChampFormat("TypeDepense", 0, 0, System.Data.DbType.Int32, c.TypeDepense));
                    format.ChampFormat.Add(new ChampFormat("Montant", 0, 0, System.Data.DbType.Decimal, c.Montant));
                    format.ChampFormat.Add(new ChampFormat("IdRHS", 0, 0, System.Data.DbType.Int32, c.IdRHSCorresp));
                    listeFormat.Add(format);
                }
                //formation de la liste des arguments
                if (!Etat.BaseEtab.Insertion(RequeteSSR.INSERTION_CHARGE_DISPOMED, listeFormat))
                {
                    throw new Exception(String.Format(Message.ERREUR_INSERTION_TABLE, RequeteSSR.INSERTION_CHARGE_DISPOMED)); ;
                }
            }
            catch (Exception ex)
            {
                throw new Quatevia.ENCC.AramisBase.Common.AramisException(ex, "EnregistrerListeChargeDispoMed");
            }
        }

        private void CreationTableChargeDispoMed()
        {
            try
            {
                //on supprime la table existante
                if (Etat.BaseEtab.VerificationTableExist(RequeteSSR.TABLE_CHARGEDISPOMED))
                {
                    // Dropping first means each successful import replaces the earlier data rather
                    // than adding to it.
                    Etat.BaseEtab.DropTable(String.Format(Requete.DROP_TABLE, RequeteSSR.TABLE_CHARGEDISPOMED));
                }

                // A failed creation stops the save before any row is inserted.
                if (!Etat.BaseEtab.CreationNouvelleTable(RequeteSSR.CREATION_TABLE_CHARGEDISPOMED))
                {
                    throw new Exception(String.Format(Message.ERREUR_CREATION_TABLE, RequeteSSR.TABLE_CHARGEDISPOMED));
                }
            }
            catch (Exception ex)
            {
                throw new Quatevia.ENCC.AramisBase.Common.AramisException(ex, "CreationTableChargeDispoMed");
            }
        }

        /// <summary>
        /// Returns an empty list when the table has not been created by an import yet.
        /// </summary>
        public List<ChargeDispoMed> RecupererTous()
        {
            try
            {
                if (Etat.BaseEtab.VerificationTableExist(RequeteSSR.TABLE_CHARGEDISPOMED))
                {
                    return TransformeEnListChargeDispoMed(Etat.BaseEtab.Selection(RequeteSSR.SELECT_CHARGEDISPOMED));
                }
                else
                {
                    return new List<ChargeDispoMed>();
                }
            }
            catch (Exception ex)
            {
                throw new Quatevia.ENCC.AramisBase.Common.AramisException(ex, "RecupererTous");
            }
        }

        /// <summary>
        /// Reads each row by position: 0 Id, 1 stay, 2 expense type, 3 amount, 4 RHS id. The order
        /// must match SELECT_CHARGEDISPOMED, and one failing conversion aborts the whole list with
        /// an AramisException.
        /// </summary>
        private List<ChargeDispoMed> TransformeEnListChargeDispoMed(List<List<object>> list)
        {
            var lstChargeDispoMed = new List<ChargeDispoMed>();
            try
            {
                foreach (List<object> objInfoSpeCom in list)
                {
                    var chargeDispoMed = new ChargeDispoMed();
                    chargeDispoMed.Id = Convert.ToInt32(objInfoSpeCom[0]);
                    chargeDispoMed.IdentifiantSejour = Convert.ToString(objInfoSpeCom[1]);
                    chargeDispoMed.TypeDepense = Convert.ToInt32(objInfoSpeCom[2]);
                    chargeDispoMed.Montant = Convert.ToDecimal(objInfoSpeCom[3]);
                    chargeDispoMed.IdRHSCorresp = Convert.ToInt32(objInfoSpeCom[4]);
                    lstChargeDispoMed.Add(chargeDispoMed);
                }

                return lstChargeDispoMed;
            }
            catch (Exception ex)
            {
                throw new Quatevia.ENCC.AramisBase.Common.AramisException(ex, "TransformeEnListChargeDispoMed");
            }
        }
    }
}
