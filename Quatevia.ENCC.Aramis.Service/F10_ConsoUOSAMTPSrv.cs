/*
 * Validates a semicolon-delimited file of UO consumption per SAMT against the SSR SA list.
 * ControleFichier checks each line, records faults in _dsControl, and keeps valid entries in
 * _lstConsoUOSAMTP while summing UO per SA number. After reading, it adds a warning for each SA
 * that never appeared in the file. Only when no line was rejected does it store the entries
 * through Enregistrer, which recreates the table before one insert, and add the R010 report.
 * RecupererTous and TransformeEnListConsouosamtp read the stored rows back by column position.
 */
using System;
using System.Collections.Generic;
using Quatevia.ENCC.AramisBase.SERVICE;
using Quatevia.ENCC.AramisBase.DAO;
using Quatevia.ENCC.AramisBase.DOMAINE;
using System.Data;
using Quatevia.ENCC.AramisBase.Common;
using Quatevia.ENCC.Aramis.DOMAINE;
using System.IO;
using Quatevia.ENCC.Aramis.Common;
using System.Configuration;

namespace Quatevia.ENCC.Aramis.Service
{
    public class F10_ConsoUOSAMTPSrv : FichierEntreeSSRSrv
    {
        /// <summary>
        /// Exposes the valid entries from the latest ControleFichier call.
        /// </summary>
        public List<ConsoUOSAMTP> ListConsoUOSAMTP
        {
            get { return _lstConsoUOSAMTP; }
        }

        #region Public
        /// <summary>
        /// Contrôle du fichier consouosamtp.txt
        /// </summary>
        /// <param name="nomfichier">chemin d'Accès du fichier</param>
        public dsControle ControleFichier(string nomfichier)
        {
            // initialisation du lecteur sur fichier
            StreamReader sr = null;
            // Set by any rejected line or a cancelled import. It gates saving and the report; the
            // missing-SA warnings do not set it.
            bool flagErreur = false;
            _dsControl = new dsControle();
            // File number 10 is passed to FichierImport, and the error report name comes from the
            // RAPPORT_CONSO_UOSAMTP setting.
            _dsControl.FichierEnControl = new FichierImport(10, nomfichier);
            _lstConsoUOSAMTP = new List<ConsoUOSAMTP>();

            string nomFichierErreur = ConfigurationManager.AppSettings["RAPPORT_CONSO_UOSAMTP"] + ".csv";
            base.VerifierFichierDetailErreurOuvert(_nomRepFichiers + nomFichierErreur);

            try
            {
                String ligneCourante = null;
                int numligne = 0;
                bool flagRejet = false;

                sr = new StreamReader(nomfichier);

                SaSrv saSrv = new SaSrv();
                RHSSrv rhsSrv = new RHSSrv();
                // The SSR SA list drives three steps: validating SAMT numbers, detecting SAs
                // absent from the file, and filling report labels. lstSaAppres collects every
                // non-empty SAMT number read, including numbers that are unknown or that appear on
                // rejected lines.
                List<SA> lstSaTxt = saSrv.RecupererSAParType(TypeSA.SSR);
                List<string> lstSaAppres = new List<string>();

                // One counter per distinct SA number, starting at zero. A repeated number is added
                // only once, and every SA appears in the report even when it has no UO.
                Dictionary<string, int> dicUO = new Dictionary<string, int>();
                foreach (SA sa in lstSaTxt)
                {
                    if(!dicUO.ContainsKey(sa.Numero))
                        dicUO.Add(sa.Numero, 0);
                }

                // Field positions, matching the four-field count checked below.
                int champIdSej = 0;
                int champNbUO = 1;
                int champNumSamt = 2;
                int champCodeActe = 3;

                base.Nbligne = 0;

                while ((ligneCourante = sr.ReadLine()) != null)
                {
                    base.Nbligne++;
                    numligne++;
                    flagRejet = false;

                    // Blank or whitespace-only lines are skipped and never reported.
                    if (!string.IsNullOrEmpty(ligneCourante.Trim()))
                    {
                        ConsoUOSAMTP consoUOSAMTP = new ConsoUOSAMTP();

                        // Controle d'appartenance au delimiteur
                        if (!base.controledelimiteur(ligneCourante))
                        {
                            base.AjouterErreurDsControl(ref _dsControl, "CG001", AramisBase.SERVICE.Controle.LIB_CG001, ligneCourante, true, numligne);
                            flagRejet = true;
                        }
                        else if (!base.controleNombreChamp(ligneCourante, 4))
                        {
                            base.AjouterErreurDsControl(ref _dsControl, "CG002", AramisBase.SERVICE.Controle.LIB_CG002, ligneCourante, true, numligne);
                            flagRejet = true;
                        }

                        // After the structure checks pass, every field is checked, so one line can
                        // add several errors.
                        if (!flagRejet)
                        {
                            string[] tabChamp = ligneCourante.Split(new char[] { ';' });
                            Utils.TransformationParametre(ref tabChamp, ref ligneCourante);

                              //Cg006-Identifiant du séjour obligatoire
                            if (!base.controlChampNonNull(tabChamp[champIdSej]))
                            {
                                base.AjouterErreurDsControl(ref _dsControl, "CG006", AramisBase.SERVICE.Controle.LIB_CG006, ligneCourante, true, numligne);
                                flagRejet = true;
                            }
                            else
                            {
                                // Cg007-Identifiant du séjour non valide
                                List<RHS> lstRHS = FichierEntreeSSRSrv.ObtenirListeRHS(Etat.EtabEnCours.IdentSej, tabChamp[champIdSej]);
                                if (lstRHS.Count <= 0)
                                {
                                    base.AjouterErreurDsControl(ref _dsControl, "CG007", AramisBase.SERVICE.Controle.LIB_CG007, ligneCourante, true, numligne);
                                    flagRejet = true;
                                }
                                else
                                {
                                    consoUOSAMTP.IdentifiantSejour = tabChamp[champIdSej];
                                    consoUOSAMTP.IdRHSCorresp = lstRHS[0].Id;
                                }
                            }

                            ////F10_C08-Obligatoire
                            if (!base.controlChampNonNull(tabChamp[champNbUO]))
                            {
                                base.AjouterErreurDsControl(ref _dsControl, "F10-C08", Controle.LIB_F10_C08, ligneCourante, true, numligne);
                                flagRejet = true;
                            }
                            // F10_C08 - Integer non nul
                            else if (!base.controlInteger(tabChamp[champNbUO]))
                            {
                                base.AjouterErreurDsControl(ref _dsControl, "F10-C08", Controle.LIB_F10_C08, ligneCourante, true, numligne);
                                flagRejet = true;
                            }
                            else
                            {
                                // Zero or negative counts such as "0" or "-3" are rejected.
                                // NombreUOConso is still assigned, but a rejected entry is never
                                // stored.
                                if (Convert.ToInt32(tabChamp[champNbUO]) == 0 || Convert.ToInt32(tabChamp[champNbUO]) < 0)
                                {
                                    base.AjouterErreurDsControl(ref _dsControl, "F10-C08", Controle.LIB_F10_C08, ligneCourante, true, numligne);
                                    flagRejet = true;
                                }
                                consoUOSAMTP.NombreUOConso = Convert.ToInt32(tabChamp[champNbUO]);
                            }

                            //F10_C05-Le SAMT doit exister dans le fichier SA
                            if (base.controlChampNonNull(tabChamp[champNumSamt]))
                            {
                                // Compares exact strings against every SA number. Any rejected or
                                // unknown number is still recorded in lstSaAppres.
                                bool isSALegal = false;
                                foreach (SA sa in lstSaTxt)
                                {
                                    if (sa.Numero == tabChamp[champNumSamt])
                                    {
                                        isSALegal = true;
                                    }
                                }
                                if (!isSALegal)
                                {
                                    base.AjouterErreurDsControl(ref _dsControl, "F10-C05", Controle.LIB_F10_C05, ligneCourante, true, numligne);
                                    flagRejet = true;
                                }
                                else
                                {
                                    consoUOSAMTP.NumeroSAMT = tabChamp[champNumSamt];
                                }
                                lstSaAppres.Add(tabChamp[champNumSamt]);
                            }
                            //F10_C07-Obligatoire
                            else
                            {
                                base.AjouterErreurDsControl(ref _dsControl, "F10-C07", Controle.LIB_F10_C07, ligneCourante, true, numligne);
                                flagRejet = true;
                            }

                            //F10_C09-Plus de 4 caractères : avertissement
                            if (tabChamp[champCodeActe] != string.Empty && tabChamp[champCodeActe].Length > 4)
                            {
                                base.AjouterErreurDsControl(ref _dsControl, "F10-C09", Controle.LIB_F10_C09, ligneCourante, false, numligne);
                            }
                            consoUOSAMTP.CodeActe = tabChamp[champCodeActe];

                            // A stored entry always has a known SAMT number, which is why it is a
                            // key of dicUO. For example, lines with 3 and 5 UO for the same SAMT
                            // add up to 8.
                            if (!flagRejet)
                            {
                                _lstConsoUOSAMTP.Add(consoUOSAMTP);
                                dicUO[consoUOSAMTP.NumeroSAMT] += consoUOSAMTP.NombreUOConso;
                            }
                        }
                        
                        // Once set, the flag stays set for the rest of the file.
                        flagErreur = flagErreur || flagRejet;
                    }
                }

                // Each missing SA is reported as a warning numbered -1, -2 and so on, with the SA
                // number in place of the line text. This keeps these warnings apart from real line
                // numbers.
                int numero = 0;
                //F10_C06-Tous les SAMT doivent être présents dans le fichier
                foreach (SA sa in lstSaTxt)
                {
                    bool isSaPresent = false;
                    foreach(string s in lstSaAppres)
                    {
                        if (sa.Numero == s)
                        {
                            isSaPresent = true;
                        }
                    }
                    if (!isSaPresent)
                    {
                        numero = numero - 1;
                        base.AjouterErreurDsControl(ref _dsControl, "F10-C06", Controle.LIB_F10_C06, sa.Numero, false, numero);
                    }
                }

                // Enregistrement du fichier et rapport
                if (!flagErreur)
                {
                    // Saving and the report happen only when no line was rejected.
                    Enregistrer(_lstConsoUOSAMTP);
                    // Ajout en rapport du fichier nb d'uo par samt
                    Rapport rapport = new Rapport();
                    rapport.NumRapport = "R010";
                    rapport.Description = "Nombre d'UO par SAMT";
                    DataTable dtRapport = new DataTable();
                    dtRapport.Columns.Add("SAMT");
                    dtRapport.Columns.Add("Libellé SA");
                    dtRapport.Columns.Add("nombre d'UO");
                    // One row per SA number with its UO total. The label comes from the last SA in
                    // lstSaTxt with that number, and stays empty if none matches.
                    foreach (string numSamt in dicUO.Keys)
                    {
                        string libSA = "";
                        foreach (SA sa in lstSaTxt)
                        {
                            if (sa.Numero == numSamt)
                                libSA = sa.Nom;
                        }
                        dtRapport.Rows.Add(new object[] { numSamt, libSA, dicUO[numSamt] });
                    }
                    rapport.DonneesRapport = dtRapport;
                    base.AjouterRapportDsControl(ref _dsControl, rapport);
                }
            }
            catch (ControlerSrv.AnnulationImportException)
            {
                // A cancelled import becomes an error state instead of an exception, and the
                // finally block still runs.
                flagErreur = true;
            }
            catch (Exception e)
            {
                throw new AramisException(e, "ControleFichier");
            }
            finally
            {
                // Always runs, recording the control data before closing the reader and calling
                // ValiderEtapFichier.
                base.EnregistrerDsControl(_dsControl, flagErreur, base.Nbligne, nomFichierErreur);

                if (sr != null)
                    sr.Close();

                ValiderEtapFichier();
            }
            return _dsControl;
        }

        /// <summary>
        /// Enregistrement des consommations d'UO par SAMT
        /// </summary>
        /// <param name="lstConsoUOSAMTP"></param>
        public void Enregistrer(List<ConsoUOSAMTP> lstConsoUOSAMTP)
        {
            try
            {
                // Drops and recreates the table first, so every call replaces all earlier rows.
                CreationTableConsoUOSAMTP();

                List<Format> lstFormat = new List<Format>();

                foreach (ConsoUOSAMTP consoUOSAMTP in lstConsoUOSAMTP)
                {
                    Format format = new Format();

                    format.ChampFormat.Add(new ChampFormat("IdentifiantSejour", 0, 0, DbType.String, consoUOSAMTP.IdentifiantSejour, null));
                    format.ChampFormat.Add(new ChampFormat("NombreUO", 0, 0, DbType.Int32, consoUOSAMTP.NombreUOConso, null));
                    format.ChampFormat.Add(new ChampFormat("NumeroSAMTP", 0, 0, DbType.String, consoUOSAMTP.NumeroSAMT, null));
                    format.ChampFormat.Add(new ChampFormat("IdRHS", 0, 0, DbType.Int32, consoUOSAMTP.IdRHSCorresp, null));
                    format.ChampFormat.Add(new ChampFormat("CodeActe", 0, 0, DbType.String, consoUOSAMTP.CodeActe, null));
                    lstFormat.Add(format);
                }

                // A false return from the batched insert becomes an exception, which is then
                // wrapped with the method name.
                if (!Etat.BaseEtab.Insertion(RequeteSSR.INSERTION_CONSOSAMTP, lstFormat))
                {
                    throw new Exception(string.Format(Message.ERREUR_INSERTION_TABLE, RequeteSSR.INSERTION_CONSOSAMTP));
                }
            }

            catch (Exception e)
            {
                throw new AramisException(e, "Enregistrer");
            }
        }

        /// <summary>
        /// Création de la table consosamtp dans la base de données.
        /// </summary>
        private void CreationTableConsoUOSAMTP()
        {
            try
            {
                if (Etat.BaseEtab.VerificationTableExist(RequeteSSR.TABLE_CONSOSAMTP))
                {
                    Etat.BaseEtab.DropTable(string.Format(AramisBase.SERVICE.Requete.DROP_TABLE, RequeteSSR.TABLE_CONSOSAMTP));
                }

                if (!Etat.BaseEtab.CreationNouvelleTable(RequeteSSR.CREATION_TABLE_CONSOSAMTP))
                {
                    throw new Exception(string.Format(Message.ERREUR_CREATION_TABLE, RequeteSSR.TABLE_CONSOSAMTP));
                }
            }
            catch (Exception e)
            {
                throw new AramisException(e, "CreationTableConsoUOSAMTP");
            }
        }

        /// <summary>
        /// Returns every stored row with no filter, or an empty list when the table does not exist.
        /// </summary>
        public List<ConsoUOSAMTP> RecupererTous()
        {
            try
            {
                if (Etat.BaseEtab.VerificationTableExist(RequeteSSR.TABLE_CONSOSAMTP))
                {
                    return TransformeEnListConsouosamtp(Etat.BaseEtab.Selection(RequeteSSR.SELECT_CONSOSAMTP));
                }
                else
                {
                    return new List<ConsoUOSAMTP>();
                }
            }
            catch (Exception e)
            {
                throw new AramisException(e, "RecupererTous");
            }
        }

        /// <summary>
        /// Columns are read by position: id, stay identifier, UO count, SAMT number, RHS id and act
        /// code.
        /// </summary>
        private List<ConsoUOSAMTP> TransformeEnListConsouosamtp(List<List<object>> list)
        {
            List<ConsoUOSAMTP> lstRecupConsouosamtp = new List<ConsoUOSAMTP>();

            try
            {
                foreach (List<object> resultSet in list)
                {
                    ConsoUOSAMTP consoUOSAMTP = new ConsoUOSAMTP();
                    consoUOSAMTP.Id = Convert.ToInt32(resultSet[0]);
                    consoUOSAMTP.IdentifiantSejour = Convert.ToString(resultSet[1]);
                    consoUOSAMTP.NombreUOConso = Convert.ToInt32(resultSet[2]);
                    consoUOSAMTP.NumeroSAMT = Convert.ToString(resultSet[3]);
                    consoUOSAMTP.IdRHSCorresp = Convert.ToInt32(resultSet[4]);
                    consoUOSAMTP.CodeActe = Convert.ToString(resultSet[5]);

                    lstRecupConsouosamtp.Add(consoUOSAMTP);
                }

                return lstRecupConsouosamtp;
            }

            catch (Exception e)
            {
                throw new AramisException(e, "TransformeEnListConsouosamtp");
            }
        }

        #endregion Public

        #region Privée

        /// <summary>
        /// Replaced with a new list at the start of each ControleFichier call.
        /// </summary>
        List<ConsoUOSAMTP> _lstConsoUOSAMTP = new List<ConsoUOSAMTP>();

        #endregion Privée
    }
}
