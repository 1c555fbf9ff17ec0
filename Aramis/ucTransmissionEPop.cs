/*
 * Checks the prerequisites for sending data to the platform, builds the set of output files, and
 * then either uploads them or packs them into an archive in a chosen folder. Load computes the two
 * signatures and creates _transSrv from the application signature. Enter warns about unfinished
 * steps or imports and fills the summary list. Both buttons first run
 * ControlesFichiersObligatoires, build the files only when _listeFichiersEpop is null, and pass
 * that list to _transSrv. Load and Enter reset the list to null, so the first click after entering
 * the screen regenerates every file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using Quatevia.ePMSI;
using Quatevia.ENCC.AramisBase.Common;
using Quatevia.ENCC.AramisBase.COMMON;
using Quatevia.ENCC.AramisBase.DAO;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.IHM;
using Quatevia.ENCC.AramisBase.SERVICE;
using Quatevia.ENCC.Aramis.Service;


namespace Quatevia.ENCC.Aramis
{
	/// <summary>
	/// Description résumée de TransmissionEPOP.
	/// </summary>
	public class ucTransmissionEPop : ucBase
	{
        /// <summary>
        /// Created in Load from the application signature, so both button handlers depend on Load
        /// having run first.
        /// </summary>
        private TransmissionBaseSrv _transSrv;
        private System.Windows.Forms.FolderBrowserDialog fbdExport;
		private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.TextBox edSignatureEPOP;
        private System.Windows.Forms.TextBox edSignatureApp;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button btExport;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btEnvoyer;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.LinkLabel lnkParamEpop;
		private ucParamEpop ucParamEpop;
		private System.Windows.Forms.GroupBox gbListeFic;
		private System.Windows.Forms.ListView lvFicTrans;
		private System.Windows.Forms.ColumnHeader colFichier;
		private System.Windows.Forms.ColumnHeader colNumLigne;
		private System.Windows.Forms.Label lblTitre;
		/// <summary>
		/// Cache of the generated output files, where null means they have not been built yet.
		/// Enter resets it, and GenererFichiersSortie resets it again if generation fails.
		/// </summary>
		private ArrayList _listeFichiersEpop;

		EtapeSrv _srvEtape = new EtapeSrv();
		
		public ucTransmissionEPop()
		{
			InitializeComponent();
		}
		
		/// <summary>
		/// Fills the read-only signature boxes. groupBox3 is hidden, but edSignatureApp.Text is
		/// still used later by _transSrv and by the version file. Any failure, including a
		/// ParentForm that is not an Aramis form, is reported through AfficherErreur.
		/// </summary>
		private void TransmissionEPop_Load(object sender, System.EventArgs e)
		{
			try
			{
				edSignatureEPOP.Text = Basket.CalculateEpopSigning();
				edSignatureApp.Text =  ((Aramis)this.ParentForm).CalcCtlVersion(new ParamSrv().ObtenirEnvironnementPMSI());

				_transSrv = new TransmissionBaseSrv(edSignatureApp.Text);

				lnkParamEpop.Text = "Modifier les paramètres de connexion à la plateforme...";
				ucParamEpop.Visible = false;
				_listeFichiersEpop = null;
				
			}
			catch (Exception ex)
			{
				AfficherErreur(ex);
			}
		}

		/// <summary>
		/// Runs each time the control gains focus. It builds an informational message from two
		/// checks, shows it only if it is non-empty, and always reloads the summary list.
		/// </summary>
		private void TransmissionEPop_Enter(object sender, System.EventArgs e)
		{
			string msgEtape = string.Empty;
			string msgFichiers1 = string.Empty;
            string msgFichiers2 = string.Empty;
            string listeFichiers1 = string.Empty;
            string listeFichiers2 = string.Empty;
			lvFicTrans.Items.Clear();

            string ePMSI_Env = new ParamSrv().ObtenirEnvironnementPMSI();
            lblTitre.Text = ("Transmission vers la plateforme" + (String.IsNullOrEmpty(ePMSI_Env) ? "" : " - " + ePMSI_Env));

            //On vérifie que l'étape est accessible  
            msgEtape = _srvEtape.GererMessageEtape(EnumEtape.TransmissionEPop);			
			// When GererMessageEtape reports missing prior steps, the import checks in the else
			// branch are skipped, so only the step message is shown.
			if (msgEtape != string.Empty)
			{
				msgEtape = "Pour activer l'étape Transmission vers la plateforme, les étapes suivantes doivent être réalisées :\n" + msgEtape;
			}
			else
			{
				msgEtape =string.Empty;

				//On regarde si tous les fichiers ont étés importés et qu'ils ne comportent pas d'erreur bloquante
				List<FichierImport> listeFichier = new FichierImportSrv().RecupererListeFichierAImporter();
				foreach (FichierImport fichier in listeFichier)
				{
					// Matches files that are marked for import but were never imported
					// successfully and have no errors of either kind. For example, AImporter=true,
					// ImportOK=false, NbErreurB=0 and NbErreurNB=0 puts the file in the first
					// list. A file that failed with only non-blocking errors appears in neither
					// list.
					if (fichier.AImporter && !fichier.ImportOK && fichier.NbErreurB == 0 && fichier.NbErreurNB == 0)
					{
						msgFichiers1 =  "Les fichiers suivants doivent être importés :\n";
						listeFichiers1 += "- " + fichier.TitreFichier + "\n";
					}
					// This check ignores AImporter, so a failed file with blocking errors is
					// listed even if it is not marked for import.
					if (!fichier.ImportOK && fichier.NbErreurB > 0)
					{
                        msgFichiers2 = "Les fichiers suivants ne doivent comporter aucune erreur bloquante :\n";
                        listeFichiers2 += "- " + fichier.TitreFichier + "\n";
					}
				}
				if (listeFichiers1 != string.Empty)
				{
					msgEtape += msgFichiers1 + listeFichiers1;
				}
				if (listeFichiers2 != string.Empty)
				{
					// The leading newline is added even when the first list is empty.
					msgEtape += "\n" + msgFichiers2 + listeFichiers2;
				}
			}

			//On informe des étapes à réaliser s'il y a besoin
			if (msgEtape != string.Empty)
			{
				// The message is informative only: nothing is disabled, and the summary list below
				// is still loaded.
				MessageEnc.MessageInfo("Transmission plateforme indisponible", msgEtape);
			}
			// Invalidates any previously generated files so the next transmit or export rebuilds
			// them from current data.
			_listeFichiersEpop = null;
            
			//On remplie le récapitulatif des fichiers transmis
			ChargerListeFichier();
		}

		/// <summary>
		/// Contrôle s'il vous manque des fichiers à importer ou des erreurs bloquantes dans ces fichiers
		/// Cas spécifique du fichier 11
		/// </summary>
		private bool ControlesFichiersObligatoires()
		{
			string msgFichierObli = "";
			string listeFiObli = "";

            try
            {
                SaSrv SAsrv = new SaSrv();
                List<SA> listeSASpe = new List<SA>();
                List<SA> listeSASpeAppareillage = new List<SA>();
                listeSASpe = SAsrv.RecupererSAParType(TypeSA.SpecifiqueMedicoTechnique);
                List<SA> listeSAMT = new List<SA>();
                listeSAMT = SAsrv.RecupererSAParType(TypeSA.MedicoTechnique);
                // Keeps the specific entries whose Numero starts with "936611"; the loop further
                // down checks these against files 11 and 13.
                if (listeSASpe.Count > 0)
                {
                    foreach (SA itemSA in listeSASpe)
                    {
                        if (itemSA.Numero.StartsWith("936611"))
                        {
                            listeSASpeAppareillage.Add(itemSA);
                        }
                    }
                }
               
                msgFichierObli = "";
                listeFiObli = "";                

				// This warning is non-blocking: it triggers when at least one MedicoTechnique
				// entry exists while file id 10 is not ImportOK.
				if (listeSAMT.Count > 0 && !new FichierImportSrv().RecupererFichierImportParId(10).ImportOK)
                {
					listeFiObli += "Fichier 10 : il existe au moins une SAMT dans ARCANH, il est préconisé d'importer le fichier 10 Consommation d'UO des SAMT Plateaux produisant des actes pour les patients SSR";
				}
				foreach (SA itemSA in listeSASpe)
				{
                    // This is blocking. The break adds the message once, however many numbers
                    // start with "936612".
                    if (itemSA.Numero.StartsWith("936612") && !new FichierImportSrv().RecupererFichierImportParId(12).ImportOK)
                    {
						msgFichierObli +=  "Fichier 12 : Vous avez paramétré une ou plusieurs SA SPE Appareil roulant mais vous n'avez pas transmis le fichier 12 qui liste les séjours bénéficiants d'un appareil roulant\n";
						break;
					}
                }
                foreach (SA itemSA in listeSASpeAppareillage)
                {
                    // This is blocking when any kept entry is declared in neither file 11 nor file
                    // 13. The break keeps the message from repeating.
                    if (!new F11_ConsoMSAMTPMetierSrv().VerifierPresenceSASpecFic11(itemSA.Numero) && !new F13_ConsoProtheseSrv().VerifierPresenceSASpecFic13(itemSA.Numero))
                    {
                        msgFichierObli += "\nFichier 11 - 13 : Vous avez paramétré une ou plusieurs SA SPE SSR Atelier d’appareillage et de confection mais vous n’avez pas déclaré de consommations pour toutes ces SA SPE.";
                        break;
                    }
                }
                if (msgFichierObli != "")
                {
                    msgFichierObli = "La transmission est bloquée car le fichier suivant doit être importé : \n" + msgFichierObli;
                    if (listeFiObli != "")
                    {
                        listeFiObli = "\nAutres alertes mais non bloquantes :\n" + listeFiObli;
                    }
                    MessageEnc.MessageInfo("Transmission plateforme bloquée", msgFichierObli + listeFiObli);
                    return false;
                }
                else if (listeFiObli != "")
                {
                    listeFiObli += "\n\nConfirmez-vous que c'est correct afin d'effectuer la transmission ?";
                    if (!MessageEnc.MessageAsk("Transmission plateforme - demande de confirmation", listeFiObli))
                    {
                        return false;
                    }
                }
                // Reaching this line means msgFichierObli is empty, so the result here is true.
                return (msgFichierObli == "");
            }
            catch (Exception ex)
            {
                AfficherErreur(ex);
                return false;
            }            
        }

        /// <summary>
        /// The inner finally restores enabled state, focus and z-order on every exit, including the
        /// early returns. The outer catch shows the error, and the outer finally resets the cursor.
        /// </summary>
        private void btnTransmissionEPmsi_Click(object sender, System.EventArgs e)
		{
			try
			{
				string message = string.Empty;

				//On passe le cursor en attente
				Cursor.Current = Cursors.WaitCursor;
				ImporterSrv importerService = new ImporterSrv();

				try
				{
					//Si on est en mode test on ne transmet pas
					if (Etat.EtabEnCours.PeriodeModeTest == true)
					{
						message = "Vous avez choisi Période de test " + Etat.ANNEE_EN_COURS + ", la transmission sur la plateforme n'est pas autorisée sur cette période de traitement.";
						MessageEnc.MessageInfo("Transmission plateforme indisponible", message);
						return;
					}
					else
					{
						string texte = string.Empty;
						int periodeMois = Etat.EtabEnCours.PeriodeMois;
						int periodeAnnee = Etat.EtabEnCours.PeriodeAnnee;
						bool modeTest = (bool)Etat.EtabEnCours.PeriodeModeTest;

						Periode unePeriode = new Periode(texte, periodeMois, periodeAnnee, modeTest);
						// A false result is turned into an AramisInfoException, which the outer
						// catch shows to the user.
						if(!importerService.ChargerInfoPMSI(unePeriode))
						{
							throw new AramisInfoException("Problème de connexion à la plateforme, veuillez réessayer plus tard");
						}

						string ePMSI_Env = new ParamSrv().ObtenirEnvironnementPMSI();

						// Verifier que la signature de l'archive est bien la dernière enregistrée (Etab.SignaturePmsi == SignaturePmsi plateforme)
                        if (Etat.EtabEnCours.SignaturePmsi != importerService.SignatureArchivePMSI)
                        {
                            if (ePMSI_Env=="DEVEL" || ePMSI_Env=="VALID")
                            {
                                message = "Les données PMSI importées dans le logiciel ne correspondent pas à la dernière transmission sur l'environnement " + ePMSI_Env;
                                message += "\nVoulez vous continuer la transmission malgré tout?";
                                if(! MessageEnc.MessageAsk("Incohérences données PMSI", message))
                                    return;
                            }
                            else
                            {
                                message = "Veuillez réimporter vos archives PMSI à l'étape « Import des données PMSI » car celles importées dans le logiciel ne correspondent plus à celles transmises sur la plateforme.";
                                MessageEnc.MessageInfo("Transmission plateforme indisponible", message);
                                return;
                            }                                
						}

						if (ControlesFichiersObligatoires())
						{
							// Reuses files generated by an earlier click unless Enter or a failed
							// generation cleared the cache.
							if (_listeFichiersEpop == null)
							{
								GenererFichiersSortie();
							}
							// The extra OK/Cancel prompt appears only when an environment name is
							// configured.
							if (!string.IsNullOrEmpty(ePMSI_Env) && MessageBox.Show("Continuez ?", "Transmission sur " + ePMSI_Env.ToUpper(), MessageBoxButtons.OKCancel) == DialogResult.Cancel)
							{
								return;
							}
							// Only the success case gives feedback here. A false result ends
							// silently.
							if (_transSrv.EnvoyerEPMSI(_listeFichiersEpop, ePMSI_Env.ToUpper()))
							{
								MessageEnc.MessageInfo("Information", "Vous venez de transmettre vos données sur la plateforme.\nL'étape suivante consistera à commander un traitement sur la plateforme.\nPour cela, les données ARCANH doivent également avoir été transmises.");
							}
						}
					}
				}
				catch (Exception ex)
				{
					throw ex;
				}
				finally
				{
					//Restaurer les ressources systèmes
					this.Enabled = true;
					this.Focus();
					this.BringToFront();
				}

			}
			catch (Exception ex)
			{
				AfficherErreur(ex);
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
		}

		/// <summary>
		/// Unlike transmission, a test period only produces a warning, and the archive is still
		/// built. The chosen folder is stored in RepSauvegarde and persisted through
		/// EtablissementSrv.Enregistrer once the dialog is confirmed.
		/// </summary>
		private void btnExporter_Click(object sender, System.EventArgs e)
		{
			try
			{
				string message = string.Empty;
				if (ControlesFichiersObligatoires())
				{
					// Si la periode est en Test on n'exporte pas les données
					if (Etat.EtabEnCours.PeriodeModeTest == true)
					{
						message = "Vous avez choisi Période de test " + Etat.EtabEnCours.PeriodeAnnee + ", votre archive sera générée mais ne pourra pas être transmise sur la plateforme e-PMSI.";
						MessageEnc.MessageInfo("Export des données", message);
					}

					FolderBrowserDialog fbdDossier = new FolderBrowserDialog();
					fbdDossier.SelectedPath = Etat.EtabEnCours.RepSauvegarde;

					DialogResult res = fbdDossier.ShowDialog();
					if (res == DialogResult.OK)
					{
						Etat.EtabEnCours.RepSauvegarde = fbdDossier.SelectedPath;
						
						Cursor.Current = Cursors.WaitCursor;
						if (_listeFichiersEpop == null)
						{
							GenererFichiersSortie();
						}
						// The folder is opened and the establishment is saved even when
						// ExporterArchiveEpop returns false.
						if (_transSrv.ExporterArchiveEpop(_listeFichiersEpop))
						{
							MessageEnc.MessageInfo("Information", string.Format(Message.EXPORT_OK, _transSrv.FichierExportZip.Name, "\n" + _transSrv.FichierExportZip.DirectoryName));
						}
						if (Directory.Exists(_transSrv.FichierExportZip.DirectoryName))
						{
							frmReportView.OuvrirFichier(_transSrv.FichierExportZip.DirectoryName);
						}
						EtablissementSrv srvEtablissement = new EtablissementSrv();
						srvEtablissement.Enregistrer(Etat.EtabEnCours);
					}
				}
			}
			catch (Exception ex)
			{
				AfficherErreur(ex);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

        /// <summary>
        /// Toggles the connection-parameters panel and keeps the link text in step with its
        /// visibility.
        /// </summary>
        private void lnkParamEpop_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            ucParamEpop.Visible = !ucParamEpop.Visible;
            if (ucParamEpop.Visible)
            {
                lnkParamEpop.Text = "Masquer les paramètres de connexion à la plateforme...";
            }
            else
            {
                lnkParamEpop.Text = "Modifier les paramètres de connexion à la plateforme...";
            }
        }

		/// <summary>
		/// Lists each successfully imported file with Id above 1, together with its line count. The
		/// counter i counts only the rows that are added, so the 2nd, 4th and later even rows are
		/// shaded. For example, if files 2, 3 and 5 qualify, only file 3's row is light blue.
		/// </summary>
		private void ChargerListeFichier()
		{
			lvFicTrans.Items.Clear();
			FichierImportSrv srvFichierImport = new FichierImportSrv();
			List<FichierImport> listeFichierImporter = srvFichierImport.RecupererFichierImporter();

			int i =0;
			foreach(FichierImport unFich in listeFichierImporter)
			{
				if (unFich.ImportOK && unFich.Id>1)
				{
					ListViewItem item = new ListViewItem(unFich.TitreFichier);
					item.SubItems.Add(unFich.NbLignes.ToString());
					i++;
					if (i%2==0)
					{
						item.BackColor = Color.LightBlue;
					}
					lvFicTrans.Items.Add(item);
				}
			}
		}

		/// <summary>
		/// Builds every output file through FichierSortieSSRSrv and appends each result to
		/// _listeFichiersEpop. The list order follows the order of the Add calls. Any exception
		/// clears the list and is rethrown to the calling button handler.
		/// </summary>
		private void GenererFichiersSortie()
		{
			// lancer la création des fichiers txt
			try
			{
				FichierSortieSSRSrv fichierSrv = new FichierSortieSSRSrv();
                // The period prefix uses the establishment's period without padding. For example,
                // year 2024 and month 3 give FINESS + ".2024.3.", followed by an extension such as
                // "rha".
                string prefixNomFichierPr = Etat.EtabEnCours.FINESS + "." + Etat.EtabEnCours.PeriodeAnnee + "." + Etat.EtabEnCours.PeriodeMois + ".";
                // These names use ANNEE_EN_COURS rather than the selected period, and the rest of
                // each name comes from appSettings keys.
                string prefixNomFichierN = Etat.EtabEnCours.FINESS + "." + Etat.ANNEE_EN_COURS + ".";

                _listeFichiersEpop = new ArrayList();

				string cheminFichierRHA = prefixNomFichierPr + "rha";
				string cheminFichierRHASSR = prefixNomFichierPr + "sha";

				string cheminFichierRSFA = prefixNomFichierPr + "rsfa";
				string cheminFichierAno = prefixNomFichierPr + "ano";
				string cheminFichierLeg = prefixNomFichierPr + "leg";
				string cheminFichierMed = prefixNomFichierPr + "med";

				// The REP_PMSI setting is appended directly after the trailing backslash is
				// trimmed, so any separator must come from the setting itself.
				string repertoirePMSI = Etat.EtabEnCours.CheminEtablissement.TrimEnd('\\') + ConfigurationManager.AppSettings["REP_PMSI"];
				
				if (!Directory.Exists(repertoirePMSI))
				{
					Directory.CreateDirectory(repertoirePMSI);
				}
				
				//Recherche du chemin des fichiers
				string[] dir = Directory.GetFiles (repertoirePMSI);
				// Each expected name that matches an existing file, ignoring case, is replaced by
				// its full path. Names with no match stay as bare file names.
				foreach (string dirfile in dir)
				{
					FileInfo fi = new FileInfo (dirfile);
					if (fi.Name.ToLower() == cheminFichierRHA.ToLower())
					{
						cheminFichierRHA = dirfile;
					}
					if (fi.Name.ToLower() == cheminFichierRHASSR.ToLower())
					{
						cheminFichierRHASSR = dirfile;
					}
					if (fi.Name.ToLower() == cheminFichierRSFA.ToLower())
					{
						cheminFichierRSFA = dirfile;
					}
					if (fi.Name.ToLower() == cheminFichierLeg.ToLower())
					{
						cheminFichierLeg = dirfile;
					}
					if (fi.Name.ToLower() == cheminFichierAno.ToLower())
					{
						cheminFichierAno = dirfile;
					}
					if (fi.Name.ToLower() == cheminFichierMed.ToLower())
					{
						cheminFichierMed = dirfile;
					}
					
				}
				
				RHASrv rhasrv = new RHASrv();
				// RHASrv.Enregistrer receives the RHA path before the output files are generated.
				rhasrv.Enregistrer(cheminFichierRHA);

				_listeFichiersEpop.Add(fichierSrv.GenererFichierRHA(cheminFichierRHA));	//RHA
				_listeFichiersEpop.Add(fichierSrv.GenererFichierSSRHA(cheminFichierRHASSR));	//RHA SSR

				// For SSR, RSFA is generated from the scanned path, and the MED file is first
				// created or truncated to empty. Otherwise the RSFA file is emptied instead. In
				// both cases the directory is prepended by plain concatenation only when the scan
				// did not find the file.
				if (Etat.EtabEnCours.Statut == Statut.SSR)
				{
					_listeFichiersEpop.Add(fichierSrv.GenererFichierRSFA(cheminFichierRSFA));	//RSFA
					if (!cheminFichierMed.Contains(repertoirePMSI))
					{
						cheminFichierMed = repertoirePMSI + cheminFichierMed;
					}
					// Passing false for append overwrites any existing file, so the generator
					// always starts from an empty file.
					StreamWriter fichierMed = new StreamWriter(cheminFichierMed, false, System.Text.Encoding.Default);
					fichierMed.Close();
					_listeFichiersEpop.Add(fichierSrv.GenererFichierMED(cheminFichierMed));	//161
				}
				else
				{
					if (!cheminFichierRSFA.Contains(repertoirePMSI))
					{
						cheminFichierRSFA = repertoirePMSI + cheminFichierRSFA;
					}
					StreamWriter fichierRsfa = new StreamWriter(cheminFichierRSFA, false, System.Text.Encoding.Default);
					fichierRsfa.Close();
					_listeFichiersEpop.Add(fichierSrv.GenererFichierRSFA(cheminFichierRSFA));	//RSFA
					_listeFichiersEpop.Add(fichierSrv.GenererFichierMED(cheminFichierMed));	//161
				}

				_listeFichiersEpop.Add(fichierSrv.GenererFichierAno(cheminFichierAno));	//ANO
				_listeFichiersEpop.Add(fichierSrv.GenererFichierLEG(cheminFichierLeg));	//LEG
				_listeFichiersEpop.Add(fichierSrv.GenererFichierEXPORTPHASE6());

                _listeFichiersEpop.Add(fichierSrv.GenererFichierEXPORTRTC());
                
                string cheminFichierDateRhaSan = prefixNomFichierN + ConfigurationManager.AppSettings["FICHIER_DATERHA"];
                _listeFichiersEpop.Add(fichierSrv.GenererFichierDateRHA(cheminFichierDateRhaSan));

				#region fic SSR


				//Génération des noms des fichiers en fonction de l'année
				string nomSej="", nomSejDat="", nomSejNoDat="", nomSejHonoQN="",nomSejHonoDG="", nomSejSii="", nomSejUom="", nomSejMin="", nomSejRoulant="", nomSejConf="";

                FichierImportSrv fis = new FichierImportSrv();

                #region Export Fichier Sejour SSR

                fis.RecupererFichierImporter();

				//Fic2
				nomSej = prefixNomFichierN + ConfigurationManager.AppSettings["FICHIER_SEJMAT"];
				_listeFichiersEpop.Add(fichierSrv.GenererFic2_SejMat(nomSej));

				//Fic3
				nomSejDat = prefixNomFichierN + ConfigurationManager.AppSettings["FICHIER_SEJDAT"];
				_listeFichiersEpop.Add(fichierSrv.GenererFic3_SejDat(nomSejDat));

				//Fic4
				nomSejNoDat = prefixNomFichierN + ConfigurationManager.AppSettings["FICHIER_SEJNODAT"];
                _listeFichiersEpop.Add(fichierSrv.GenererFic4_SejNoDat(nomSejNoDat));

				//Fic7
				nomSejHonoQN = prefixNomFichierN + ConfigurationManager.AppSettings["FICHIER_SEJHONOQN"];
                _listeFichiersEpop.Add(fichierSrv.GenererFic7_SejHonOqn(nomSejHonoQN));

				//Fic8
				nomSejHonoDG = prefixNomFichierN + ConfigurationManager.AppSettings["FICHIER_SEJHONODG"];
				_listeFichiersEpop.Add(fichierSrv.GenererFic8_SejHonoDg(nomSejHonoDG));

				//Fic9
				nomSejSii = prefixNomFichierN + ConfigurationManager.AppSettings["FICHIER_SEJSIIPS"];
				_listeFichiersEpop.Add(fichierSrv.GenererFic9_SejSiips(nomSejSii));

				//Fic10
				nomSejUom = prefixNomFichierN + ConfigurationManager.AppSettings["FICHIER_SEJUOMT"];
				_listeFichiersEpop.Add(fichierSrv.GenererFic10_SejUoMt(nomSejUom));

				//Fic11
				nomSejMin = prefixNomFichierN + ConfigurationManager.AppSettings["FICHIER_SEJMIN"];
				_listeFichiersEpop.Add(fichierSrv.GenererFic11_SejMin(nomSejMin));

				//Fic12
				nomSejRoulant = prefixNomFichierN + ConfigurationManager.AppSettings["FICHIER_SEJROULANT"];
				_listeFichiersEpop.Add(fichierSrv.GenererFic12_SejRoulant(nomSejRoulant));

				//Fic13
				nomSejConf = prefixNomFichierN + ConfigurationManager.AppSettings["FICHIER_SEJCONF"];
				_listeFichiersEpop.Add(fichierSrv.GenererFic13_SejConf(nomSejConf));
                #endregion

                //FIC Err synthèse
                string nomFichierSynthese = prefixNomFichierN + ConfigurationManager.AppSettings["RAPPORT_ERREUR_SYNTHESE"];
				_listeFichiersEpop.Add(fichierSrv.GenererFichierErreur(nomFichierSynthese));	//Gestion Erreur

				//FIC Ver PMSI
				string nomFichierVersion = prefixNomFichierN + ConfigurationManager.AppSettings["FICHIER_VERPMSI"];
				// The version file receives the trimmed application signature computed in Load.
				_listeFichiersEpop.Add(fichierSrv.GenererFichierVerPmsi(nomFichierVersion, edSignatureApp.Text.Trim()));	//VerPMSI

				#endregion

			}
			catch (Exception ex)
			{
				// Clearing the cache prevents a partially built list from being transmitted or
				// exported later.
				_listeFichiersEpop = null;
				throw ex;
			}
			finally
			{
				//Restaurer les ressources systèmes
				Cursor.Current = Cursors.Default;
            }
		}

		/// <summary>
		/// Vide un dossier de ses fichiers
		/// </summary>
		/// <param name="sDir"></param>
		private void Clean_Dossier(string sDir)
		{
			DirectoryInfo d = new DirectoryInfo(sDir);
			FileInfo[] fis = d.GetFiles();
			try
			{
				for (int i = 0; i < fis.Length; i++)
				{
					fis[i].Delete();
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}


		#region code généré par le Concepteur Windows Form
		
		/// <summary>
		/// Variable nécessaire au concepteur.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		
		/// <summary>
		/// Libère les ressources utilisées.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Disposes the designer container only on explicit disposal, then always calls the
			// base implementation.
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Designer layout. groupBox3 (the signatures) and lnkParamEpop are hidden here, and
		/// ucParamEpop sits at almost the same place as the link. The click, Load and Enter
		/// handlers are wired here, so renaming a handler requires updating this method.
		/// </summary>
		private void InitializeComponent()
		{
			this.fbdExport = new System.Windows.Forms.FolderBrowserDialog();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.edSignatureEPOP = new System.Windows.Forms.TextBox();
			this.edSignatureApp = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.btExport = new System.Windows.Forms.Button();
			this.label2 = new System.Windows.Forms.Label();
			this.btEnvoyer = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.lnkParamEpop = new System.Windows.Forms.LinkLabel();
			this.ucParamEpop = new Quatevia.ENCC.AramisBase.IHM.ucParamEpop();
			this.gbListeFic = new System.Windows.Forms.GroupBox();
			this.lvFicTrans = new System.Windows.Forms.ListView();
			this.colFichier = new System.Windows.Forms.ColumnHeader();
			this.colNumLigne = new System.Windows.Forms.ColumnHeader();
			this.lblTitre = new System.Windows.Forms.Label();
			this.groupBox3.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.gbListeFic.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.edSignatureEPOP);
			this.groupBox3.Controls.Add(this.edSignatureApp);
			this.groupBox3.Controls.Add(this.label4);
			this.groupBox3.Controls.Add(this.label3);
			this.groupBox3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.groupBox3.Location = new System.Drawing.Point(12, 336);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(568, 80);
			this.groupBox3.TabIndex = 10;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = " Informations ";
			this.groupBox3.Visible = false;
			// 
			// edSignatureEPOP
			// 
			this.edSignatureEPOP.Location = new System.Drawing.Point(292, 50);
			this.edSignatureEPOP.Name = "edSignatureEPOP";
			this.edSignatureEPOP.ReadOnly = true;
			this.edSignatureEPOP.Size = new System.Drawing.Size(264, 21);
			this.edSignatureEPOP.TabIndex = 5;
			// 
			// edSignatureApp
			// 
			this.edSignatureApp.Location = new System.Drawing.Point(12, 50);
			this.edSignatureApp.Name = "edSignatureApp";
			this.edSignatureApp.ReadOnly = true;
			this.edSignatureApp.Size = new System.Drawing.Size(264, 21);
			this.edSignatureApp.TabIndex = 4;
			// 
			// label4
			// 
			this.label4.BackColor = System.Drawing.Color.White;
			this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((Byte)(0)));
			this.label4.ForeColor = System.Drawing.Color.MidnightBlue;
			this.label4.Location = new System.Drawing.Point(292, 20);
			this.label4.Name = "label4";
			this.label4.Padding = new System.Windows.Forms.Padding(4);
			this.label4.Size = new System.Drawing.Size(264, 24);
			this.label4.TabIndex = 3;
			this.label4.Text = "Signature de e-POP";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// label3
			// 
			this.label3.BackColor = System.Drawing.Color.White;
			this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((Byte)(0)));
			this.label3.ForeColor = System.Drawing.Color.MidnightBlue;
			this.label3.Location = new System.Drawing.Point(12, 20);
			this.label3.Name = "label3";
			this.label3.Padding = new System.Windows.Forms.Padding(4);
			this.label3.Size = new System.Drawing.Size(264, 24);
			this.label3.TabIndex = 2;
			this.label3.Text = "Signature d\'Aramis";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// btExport
			// 
			this.btExport.Location = new System.Drawing.Point(390, 99);
			this.btExport.Name = "btExport";
			this.btExport.Size = new System.Drawing.Size(75, 23);
			this.btExport.TabIndex = 4;
			this.btExport.Text = "E&xporter";
			this.btExport.UseVisualStyleBackColor = true;
			this.btExport.Click += new System.EventHandler(this.btnExporter_Click);
			// 
			// label2
			// 
			this.label2.BackColor = System.Drawing.Color.White;
			this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((Byte)(0)));
			this.label2.ForeColor = System.Drawing.Color.MidnightBlue;
			this.label2.Location = new System.Drawing.Point(292, 24);
			this.label2.Name = "label2";
			this.label2.Padding = new System.Windows.Forms.Padding(8);
			this.label2.Size = new System.Drawing.Size(264, 72);
			this.label2.TabIndex = 3;
			this.label2.Text = "Cliquez sur ce bouton pour constituer\r\nune archive à destination de la plateform" +
    "e";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// btEnvoyer
			// 
			this.btEnvoyer.Location = new System.Drawing.Point(93, 99);
			this.btEnvoyer.Name = "btEnvoyer";
			this.btEnvoyer.Size = new System.Drawing.Size(85, 23);
			this.btEnvoyer.TabIndex = 2;
			this.btEnvoyer.Text = "&Transmettre";
			this.btEnvoyer.UseVisualStyleBackColor = true;
			this.btEnvoyer.Click += new System.EventHandler(this.btnTransmissionEPmsi_Click);
			// 
			// label1
			// 
			this.label1.BackColor = System.Drawing.Color.White;
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((Byte)(0)));
			this.label1.ForeColor = System.Drawing.Color.MidnightBlue;
			this.label1.Location = new System.Drawing.Point(12, 24);
			this.label1.Name = "label1";
			this.label1.Padding = new System.Windows.Forms.Padding(8);
			this.label1.Size = new System.Drawing.Size(264, 72);
			this.label1.TabIndex = 1;
			this.label1.Text = "Cliquez sur ce bouton pour transmettre les\r\ninformations saisies dans Aramis vers" +
    " la\r\nplateforme de l\'QUATEVIA";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.btExport);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.btEnvoyer);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.groupBox1.Location = new System.Drawing.Point(12, 205);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(568, 125);
			this.groupBox1.TabIndex = 8;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Envoi vers la plateforme";
			// 
			// lnkParamEpop
			// 
			this.lnkParamEpop.AutoSize = true;
			this.lnkParamEpop.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.lnkParamEpop.Location = new System.Drawing.Point(21, 440);
			this.lnkParamEpop.Name = "lnkParamEpop";
			this.lnkParamEpop.Size = new System.Drawing.Size(252, 15);
			this.lnkParamEpop.TabIndex = 48;
			this.lnkParamEpop.TabStop = true;
			this.lnkParamEpop.Text = "Paramètres de connexion à à la plateforme...";
			this.lnkParamEpop.Visible = false;
			this.lnkParamEpop.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkParamEpop_LinkClicked);
			// 
			// ucParamEpop
			// 
			this.ucParamEpop.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.ucParamEpop.Location = new System.Drawing.Point(14, 438);
			this.ucParamEpop.Name = "ucParamEpop";
			this.ucParamEpop.Size = new System.Drawing.Size(509, 299);
			this.ucParamEpop.TabIndex = 47;
			// 
			// gbListeFic
			// 
			this.gbListeFic.Controls.Add(this.lvFicTrans);
			this.gbListeFic.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.gbListeFic.Location = new System.Drawing.Point(7, 34);
			this.gbListeFic.Name = "gbListeFic";
			this.gbListeFic.Size = new System.Drawing.Size(568, 161);
			this.gbListeFic.TabIndex = 50;
			this.gbListeFic.TabStop = false;
			this.gbListeFic.Text = "Récapitulatif des fichiers qui seront transmis :";
			// 
			// lvFicTrans
			// 
			this.lvFicTrans.AutoArrange = false;
			this.lvFicTrans.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colFichier,
            this.colNumLigne});
			this.lvFicTrans.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.lvFicTrans.FullRowSelect = true;
			this.lvFicTrans.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.lvFicTrans.Location = new System.Drawing.Point(6, 21);
			this.lvFicTrans.Name = "lvFicTrans";
			this.lvFicTrans.Size = new System.Drawing.Size(556, 129);
			this.lvFicTrans.TabIndex = 49;
			this.lvFicTrans.UseCompatibleStateImageBehavior = false;
			this.lvFicTrans.View = System.Windows.Forms.View.Details;
			// 
			// colFichier
			// 
			this.colFichier.Text = "Fichier";
			this.colFichier.Width = 376;
			// 
			// colNumLigne
			// 
			this.colNumLigne.Text = "Nb de ligne";
			this.colNumLigne.Width = 100;
			// 
			// lblTitre
			// 
			this.lblTitre.AutoSize = true;
			this.lblTitre.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((Byte)(0)));
			this.lblTitre.ForeColor = System.Drawing.SystemColors.HotTrack;
			this.lblTitre.Location = new System.Drawing.Point(0, 0);
			this.lblTitre.Name = "lblTitre";
			this.lblTitre.Size = new System.Drawing.Size(262, 20);
			this.lblTitre.TabIndex = 53;
			this.lblTitre.Text = "Transmission vers la plateforme";
			// 
			// ucTransmissionEPop
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.lblTitre);
			this.Controls.Add(this.gbListeFic);
			this.Controls.Add(this.lnkParamEpop);
			this.Controls.Add(this.ucParamEpop);
			this.Controls.Add(this.groupBox3);
			this.Controls.Add(this.groupBox1);
			this.Name = "ucTransmissionEPop";
			this.Size = new System.Drawing.Size(591, 740);
			this.Load += new System.EventHandler(this.TransmissionEPop_Load);
			this.Enter += new System.EventHandler(this.TransmissionEPop_Enter);
			this.groupBox3.ResumeLayout(false);
			this.groupBox3.PerformLayout();
			this.groupBox1.ResumeLayout(false);
			this.gbListeFic.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
    }
}
