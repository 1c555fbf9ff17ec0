/*
 * Runs the import of PMSI archives for the current establishment from a user control. On load and
 * on entry it fills the period list, preselects the period stored on Etat.EtabEnCours and shows
 * the report links whose files exist. btnImporter_Click checks the ePMSI connection and access
 * code, gets the archive, unzips its two parts into a freshly emptied working folder and locates
 * the RHS and LEG files. It then checks and records the RHS data, looks for duplicate stays and
 * builds the LEG report. The import step is validated only when every control passes; any failure
 * clears it through GererEtapeApresControles.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Quatevia.ENCC.Aramis.DOMAINE;
using Quatevia.ENCC.Aramis.Service;
using Quatevia.ENCC.AramisBase.COMMON;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.IHM;
using Quatevia.ENCC.AramisBase.SERVICE;
using System.Collections.Generic;
using Quatevia.Outils.ZipLib;
using Quatevia.ENCC.AramisBase;
using Quatevia.ENCC.AramisBase.Common;
using System.Configuration;
using System.Linq;
using System.Diagnostics;

namespace Quatevia.ENCC.Aramis
{
	public class ucImportationEPmsi : ucBase
	{
		/// <summary>
		/// Working root of the current establishment, read once in the constructor; the PMSI
		/// extraction folder is built under it.
		/// </summary>
		private string _repTrav;
		/// <summary>
		/// Full paths of the RHS and LEG files found in the extraction folder; both are reset to
		/// null before each search.
		/// </summary>
		private string _nomfichierrhs = null;
		private string _nomfichierLEG = null;
		private RHSSrv _RHSSrv = new RHSSrv();
		/// <summary>
		/// LEG control dataset from the latest import, reused by AfficherAnomaliesLEG to fill the
		/// report window.
		/// </summary>
		dsLEG _ctrlLEG;
		LEGSrv _legSrv;
		EtapeSrv _srvEtape = new EtapeSrv();
		SejourDoublonSrv _srvSejDoublon = new SejourDoublonSrv();
		ImporterSrv _srvImporter = new ImporterSrv();

		/// <summary>
		/// Designer container released in Dispose.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label lblPeriode;
		private System.Windows.Forms.ComboBox cbxPeriode;
		private System.Windows.Forms.Label lblEmplacementFichierSauvegarde;
		private System.Windows.Forms.TextBox txtEmplacementSauvegarde;
		private System.Windows.Forms.Button btnCheminSauvegarde;
		private System.Windows.Forms.Button btnImporter;
		private System.Windows.Forms.FolderBrowserDialog fbdSauvegarde;
		private System.Windows.Forms.Label lblTitre;
		private System.Windows.Forms.Label lblCodeAcces;
		private System.Windows.Forms.TextBox txtCodeAcces;
		private System.Windows.Forms.LinkLabel lkRapportLEG;
		private System.Windows.Forms.LinkLabel lnkRapportUnicite;
		private System.Windows.Forms.LinkLabel lnkParamEpop;
		private System.Windows.Forms.Label lblNomArchivePMSI;
		private System.Windows.Forms.Label lblPeriodeTest;
		private System.Windows.Forms.GroupBox gbInfoPMSI;
		private System.Windows.Forms.Button btnClear;
		private System.Windows.Forms.LinkLabel lnkRapportUMVide;

		#region Gestion des évènements
		/// <summary>
		/// CheminEtablissement is copied here, so a later change of the current establishment is
		/// not seen by this instance.
		/// </summary>
		public ucImportationEPmsi()
		{
			this.InitializeComponent();
			_repTrav = Etat.EtabEnCours.CheminEtablissement;
		}

		private void ucImportationEPmsi_Load(object sender, EventArgs e)
		{
			// The environment suffix is appended to the title only when the service returns a
			// non-empty value.
			string environnement = new ParamSrv().ObtenirEnvironnementPMSI();
			lblTitre.Text = "Import des données PMSI " + Etat.EtabEnCours.Annee + (String.IsNullOrEmpty(environnement) ? "" : " - " + environnement);
			Cursor.Current = Cursors.WaitCursor;
			try
			{
				// With no stored import folder, a default under the roaming AppData folder is
				// chosen by establishment status: MCO uses the GENRHA path, any other status the
				// AGRAF_SSR path.
				if (string.IsNullOrEmpty(Etat.EtabEnCours.RepImportPMSI))
				{
					var appData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData); //C:\Users\Utilisateur\AppData\Roaming
					if (Etat.EtabEnCours.Statut == Statut.MCO)
					{
						txtEmplacementSauvegarde.Text = appData + @"\ATIH\GENRHA\sauvegarde";
					}
					else
					{
						txtEmplacementSauvegarde.Text = appData + @"\ATIH\AGRAF_SSR\sauvegarde";
					}
				}
				else
				{
					txtEmplacementSauvegarde.Text = Etat.EtabEnCours.RepImportPMSI;
				}

				cbxPeriode.Items.Clear();
				// Annee is a string, so the running year is converted before comparing; the
				// current year gets M12, M00 and a test period, any other year only a test period
				// for the following year.
				if (Etat.EtabEnCours.Annee == Convert.ToString(Etat.ANNEE_EN_COURS))
				{
					cbxPeriode.Items.Add(new Periode("M12 " + Etat.ANNEE_EN_COURS + " validé ARS ", 12, Etat.ANNEE_EN_COURS, false));
					cbxPeriode.Items.Add(new Periode("M00 " + Etat.ANNEE_EN_COURS, 0, Etat.ANNEE_EN_COURS, false));
					cbxPeriode.Items.Add(new Periode("Période de test " + Etat.ANNEE_EN_COURS, 0, Etat.ANNEE_EN_COURS, true));
				}
				else
				{
					cbxPeriode.Items.Add(new Periode("Période de test " + (Etat.ANNEE_EN_COURS + 1), 0, Etat.ANNEE_EN_COURS + 1, true));
				}

				// Reselects the stored period: in test mode only year and test flag must match,
				// otherwise year, month and a false test flag.
				for (int f = 0; f < cbxPeriode.Items.Count; f++)
				{
					Periode periode = (Periode)cbxPeriode.Items[f];
					if (Etat.EtabEnCours.PeriodeModeTest == true)
					{
						if (periode.Annee == Etat.EtabEnCours.PeriodeAnnee && periode.ModeTest == true)
						{
							cbxPeriode.SelectedItem = cbxPeriode.Items[f];
							break;
						}
					}
					else if (periode.Annee == Etat.EtabEnCours.PeriodeAnnee && periode.Mois == Etat.EtabEnCours.PeriodeMois && periode.ModeTest == false)
					{
						cbxPeriode.SelectedItem = cbxPeriode.Items[f];
						break;
					}
				}

				// Falls back to the first entry when nothing matched, so the import always has a
				// selected period.
				if (cbxPeriode.SelectedIndex == -1)
				{
					cbxPeriode.SelectedIndex = 0;
				}

				// Each report link is shown only when its file already exists on disk from an
				// earlier run.
				lnkRapportUnicite.Visible = File.Exists(_srvSejDoublon.CheminFichierCSV);
				lnkRapportUMVide.Visible = _RHSSrv.FichierRHSAvecErreur.Exists;

				// A light green background marks a validated import step; white means it is not
				// validated.
				if (_srvEtape.RecupererEtape(EnumEtape.ImportPmsi).Valide)
				{
					txtEmplacementSauvegarde.BackColor = System.Drawing.Color.FromArgb(192, 255, 192);
				}
				else
				{
					txtEmplacementSauvegarde.BackColor = System.Drawing.Color.White;
				}
			}
			catch (Exception ex) { AfficherErreur(ex); }
			finally { Cursor.Current = Cursors.Default; }
		}

		private void ucImportationEPmsi_Enter(object sender, EventArgs e)
		{
			try
			{
				// A missing prerequisite step only produces a warning; the load below still runs.
				string strMessage = string.Empty;
				string strMessageProcess = "Pour activer l'étape Import PMSI, l'étape suivante doit être réalisée :\n";
				strMessage = _srvEtape.GererMessageEtape(EnumEtape.ImportPmsi);
				if (strMessage != string.Empty)
					MessageEnc.MessageError("Etape indisponible", strMessageProcess + strMessage);

				// Re-runs the load handler so the list, links and colours are refreshed each time
				// the control gains focus.
				ucImportationEPmsi_Load(this, new System.EventArgs());
			}
			catch (Exception ex) { AfficherErreur(ex); }
		}

		private void btnImporter_Click(object sender, EventArgs e)
		{
			StreamReader reader = null;
			VerPMSISRV _srv = new VerPMSISRV();
			Cursor.Current = Cursors.WaitCursor;
			try
			{
				cbxPeriode.SelectedItem = cbxPeriode.Items[cbxPeriode.SelectedIndex];
				Periode periodeLue = (Periode)cbxPeriode.Items[cbxPeriode.SelectedIndex];
				if (!periodeLue.ModeTest)
				{
					// Test periods skip the ePMSI connection; for other periods a failed
					// connection stops the import before anything on disk changes.
					if (!_srvImporter.ChargerInfoPMSI(periodeLue))
					{
						MessageEnc.MessageError("Connexion impossible au serveur ePMSI", "Impossible de se connecter au serveur ePMSI.\nVeuillez vérifier les paramétres de connexion à la plateforme via le menu Paramètres.");
						return;
					}
				}

				// The M0 access code is checked only for month 0 outside test mode, and not while
				// a debugger is attached; a signature of "KO" also skips the check.
				if (periodeLue.Mois == 0 && !periodeLue.ModeTest && !Debugger.IsAttached)
				{
					if (_srvImporter.SignatureArchivePMSI != "KO")
					{
						if (!EtablissementSrv.VerifierCodeM0(txtCodeAcces.Text, _srvImporter.SignatureArchivePMSI))
						{
							MessageEnc.MessageError("Code M0 erroné", Message.ERREUR_CODE_ACCES_M0);
							return;
						}
					}
				}

				// periodeLue is passed by ref, so the period written to Etat afterwards is
				// whatever the service leaves in it.
				string fichierImporte = _srvImporter.RecupereFichierValiderEPmsi(Etat.EtabEnCours.FINESS, ref periodeLue, txtEmplacementSauvegarde.Text);
				Etat.EtabEnCours.PeriodeMois = periodeLue.Mois;
				Etat.EtabEnCours.PeriodeAnnee = periodeLue.Annee;
				Etat.EtabEnCours.PeriodeModeTest = periodeLue.ModeTest;

				// Joins the root and the REP_PMSI setting with exactly one backslash, e.g.
				// "D:\work\" and "\PMSI" give "D:\work\PMSI".
				string DossierImport = _repTrav.TrimEnd('\\') + @"\" + ConfigurationManager.AppSettings["REP_PMSI"].TrimStart('\\');
				if (Directory.Exists(DossierImport))
				{
					// The folder is emptied by deleting it recursively; an IOException, typically
					// from a file held open, is rethrown with a request to close it and retry.
					try
					{
						Directory.Delete(DossierImport, true);
					}
					catch (IOException ex)
					{
						throw new Exception(ex.Message + "\n\nVeuillez le fermer et relancer l'import.");
					}
				}
				Directory.CreateDirectory(DossierImport);

				// fichierImporte is used as a name prefix: its "in.zip" and "out.zip" archives are
				// both extracted into the same folder.
				QuateviaZipNetLib zip = new QuateviaZipNetLib();
				zip.ZipFileName = fichierImporte + "in.zip";
				zip.OutputFolder = DossierImport;
				zip.Unzip();
				zip.ZipFileName = fichierImporte + "out.zip";
				zip.OutputFolder = DossierImport;
				zip.Unzip();
				// The month is not padded: FINESS F, year A and month 0 give "F.A.0.rhs.rtt.txt"
				// and "F.A.0.leg".
				string nomfichierattenduparsys = Etat.EtabEnCours.FINESS + "." + periodeLue.Annee.ToString() + "." + periodeLue.Mois + ".rhs.rtt.txt";
				string nomfichierleg = Etat.EtabEnCours.FINESS + "." + periodeLue.Annee.ToString() + "." + periodeLue.Mois + ".leg";

				// Only the top level of the extraction folder is searched, so each expected name
				// matches at most one file.
				string[] fichiersExtraits = Directory.GetFiles(DossierImport);
				_nomfichierrhs = null;
				_nomfichierLEG = null;
				foreach (string fi in fichiersExtraits)
				{
					System.IO.FileInfo fi2 = new System.IO.FileInfo(fi);

					if (fi2.Name == nomfichierattenduparsys)
						_nomfichierrhs = fi;

					if (fi2.Name == nomfichierleg)
						_nomfichierLEG = fi;
				}

				// Both files are required; either one missing raises an information exception that
				// the catch below turns into a devalidated step.
				if (_nomfichierrhs == null)
					throw new AramisInfoException(Message.INTROUVABLE_RHS, "Information");

				if (_nomfichierLEG == null)
					throw new AramisInfoException(Message.INTROUVABLE_CTL, "Information");

				// The error detail file must not be open before the RHS data is replaced; if the
				// check throws, the handler returns without touching the step state.
				try
				{
					_srvImporter.VerifierFichierDetailErreurOuvert(_RHSSrv.FichierRHSAvecErreur.FullName);
				}
				catch (Exception ex)
				{
					AfficherErreur(ex);
					return;
				}
				// Existing RHS data is removed before the new file is recorded, so no rows from a
				// previous import remain.
				_RHSSrv.SupprimerRHS();
				_RHSSrv.Enregistrer(_nomfichierrhs);
				lnkRapportUMVide.Visible = _RHSSrv.FichierRHSAvecErreur.Exists;
				// Empty unit numbers or presence-day errors devalidate the step and show the
				// detail dialog; the folder and signature are not saved.
				if (_RHSSrv.ErreurUMVide || _RHSSrv.ErreurJourPresence)
				{
					txtEmplacementSauvegarde.BackColor = System.Drawing.Color.White;
					GererEtapeApresControles(false);

					//on ouvre la popup
					msgErreurRHS frmMsgErreurRHS = new msgErreurRHS();
					frmMsgErreurRHS.FichierErreurRHS = _RHSSrv.FichierRHSAvecErreur;
					frmMsgErreurRHS.ErreurUMVide = _RHSSrv.ErreurUMVide;
					frmMsgErreurRHS.ErreurJourPresence = _RHSSrv.ErreurJourPresence;
					Cursor.Current = Cursors.Default;
					frmMsgErreurRHS.ShowDialog();
				}
				else
				{
					Etat.EtabEnCours.RepImportPMSI = txtEmplacementSauvegarde.Text;
					// Test imports store an empty signature; other periods store the archive
					// signature loaded earlier.
					if (Etat.EtabEnCours.PeriodeModeTest == true)
					{
						Etat.EtabEnCours.SignaturePmsi = String.Empty;
					}
					else
					{
						Etat.EtabEnCours.SignaturePmsi = _srvImporter.SignatureArchivePMSI;
					}
					_srv.EnregistrerSignatureArchive(Etat.EtabEnCours.SignaturePmsi);

					EtablissementSrv _etabsrv = new EtablissementSrv();
					_etabsrv.Enregistrer(Etat.EtabEnCours);

					//création de la table UM SA
					SaSrv sers = new SaSrv();
					sers.CreationTableUmSA();

					//Anomalie NB_RHS_ERRFORMAT et NB_RHS_HORSPERIODE
					int nbErreurs = 0;
					// Error counters are recorded only when InfoPMSI exists and contains the
					// matching key.
					if (_srvImporter.InfoPMSI != null)
					{
						if (_srvImporter.InfoPMSI.Contains("NB_RHS_ERRFORMAT"))
						{
							nbErreurs += Convert.ToInt32(_srvImporter.InfoPMSI["NB_RHS_ERRFORMAT"]);
							_srv.EnregistrerNbRhsErrFormat(nbErreurs);
						}
						if (_srvImporter.InfoPMSI.Contains("NB_RHS_HORSPERIODE"))
						{
							nbErreurs = Convert.ToInt32(_srvImporter.InfoPMSI["NB_RHS_HORSPERIODE"]);
							_srv.EnregistrerNbRhsHorsPeriode(nbErreurs);
						}
					}

					dsControle ctrlRHS = _srvSejDoublon.ControleDoublonSejour(_nomfichierrhs);
					lnkRapportUnicite.Visible = File.Exists(_srvSejDoublon.CheminFichierCSV);
					// The cursor is reset around the modal duplicate dialog and set back to
					// waiting for the steps that follow.
					if (_srvSejDoublon.ListeSejDoublon.Count > 0)
					{
						msgDoublonSejour frmDoublon = new msgDoublonSejour();
						frmDoublon.CtrlRHS = ctrlRHS;
						frmDoublon.ListFichierImpact = new List<string>();
						Cursor.Current = Cursors.Default;
						frmDoublon.ShowDialog();
						Cursor.Current = Cursors.WaitCursor;
					}

					// Contrôle et génération du fichier rapport LEG
					_legSrv = new LEGSrv(periodeLue);
					// LEG anomalies are not blocking: the import succeeds either way, and the
					// report opens only when errors exist.
					_ctrlLEG = _legSrv.GenererRapportErreurLEG(_nomfichierLEG);
					if (_legSrv.ErreurExiste)
					{
						MessageEnc.MessageInfo("Import des données PMSI", Message.IMPORT_OK + "\n\nDes anomalies non bloquantes ont été détectées");
						AfficherAnomaliesLEG();
					}
					else
					{
						MessageEnc.MessageInfo("Import des données PMSI", Message.IMPORT_OK);
					}

					// The step is validated here, then re-read so the background colour reflects
					// its stored state.
					GererEtapeApresControles(true);
					if (_srvEtape.RecupererEtape(EnumEtape.ImportPmsi).Valide)
					{
						txtEmplacementSauvegarde.BackColor = System.Drawing.Color.FromArgb(192, 255, 192);
					}
					else
					{
						txtEmplacementSauvegarde.BackColor = System.Drawing.Color.White;
					}
				}
			}
			catch (Exception ex)
			{
				txtEmplacementSauvegarde.BackColor = System.Drawing.Color.White;
				GererEtapeApresControles(false);
				AfficherErreur(ex);
			}
			finally
			{
				if (reader != null) { reader.Close(); }
				Cursor.Current = Cursors.Default;
			}
		}

		/// <summary>
		/// Affichage des erreurs du rapport LEG
		/// </summary>
		private void AfficherAnomaliesLEG()
		{
			// Builds a new LEGSrv from the currently selected period to find the report file,
			// while the data comes from _ctrlLEG of the latest import.
			Cursor.Current = Cursors.WaitCursor;
			try
			{
				Periode periodeLue = (Periode)cbxPeriode.Items[cbxPeriode.SelectedIndex];
				_legSrv = new LEGSrv(periodeLue);
				FileInfo infoFicRapport = _legSrv.NomFichierRapport;
				if ((infoFicRapport != null) && (infoFicRapport.Exists))
				{
					frmReportView frmReportView = new frmReportView()
					{
						ModuleRapport = frmReportView.Module.ImportationPMSI,
						Nomfichierhtml = infoFicRapport,
						DataSetXml = _ctrlLEG,
						NomDataTable = "ERREUR_LEG",
						TitreFenetre = Message.TITRE_ERREUR_LEG
					};
					frmReportView.ShowDialog();
				}
				else
				{
					MessageEnc.MessageInfo("Information", "Pas de « Synthèse des erreurs » à afficher pour la période sélectionée.");
				}
			}
			catch (Exception ex) { TraiterErreur(ex); }
			finally { Cursor.Current = Cursors.Default; }
		}

		private void btnCheminSauvegarde_Click(object sender, EventArgs e)
		{
			try
			{
				// Opens the browser on the current path; the text box changes only when the user
				// confirms.
				fbdSauvegarde.SelectedPath = txtEmplacementSauvegarde.Text;
				if (fbdSauvegarde.ShowDialog(this) == DialogResult.OK)
				{
					txtEmplacementSauvegarde.Text = fbdSauvegarde.SelectedPath;
				}
			}
			catch (Exception ex) { AfficherErreur(ex); }
		}

		private void cbxPeriode_SelectedIndexChanged(object sender, EventArgs e)
		{
			Cursor.Current = Cursors.WaitCursor;
			try
			{
				cbxPeriode.SelectedItem = cbxPeriode.Items[cbxPeriode.SelectedIndex];
				Periode periodeLue = (Periode)cbxPeriode.Items[cbxPeriode.SelectedIndex];

				// The access code field exists only for month 0 outside test mode; hiding it also
				// clears any typed code.
				if (periodeLue.Mois == 0 && !periodeLue.ModeTest)
				{
					lblCodeAcces.Visible = true;
					txtCodeAcces.Visible = true;
				}
				else
				{
					lblCodeAcces.Visible = false;
					txtCodeAcces.Text = "";
					txtCodeAcces.Visible = false;
				}

				// Archive information is refreshed only once the GenererFicSansPmsi step is valid;
				// non-test periods query ePMSI each time the selection changes.
				if (_srvEtape.RecupererEtape(EnumEtape.GenererFicSansPmsi).Valide)
				{
					if (periodeLue.ModeTest == false)
					{
						if (!_srvImporter.ChargerInfoPMSI(periodeLue))
						{
							lblNomArchivePMSI.Text = "Nom de la dernière archive PMSI transmise pour la période : " + Environment.NewLine + "Problème de connexion à la plate-forme e-PMSI, veuillez réessayer plus tard";
						}
						else
						{
							string nomArchive = _srvImporter.NomArchivePMSI;
							// "KO" from the service is shown as no archive transmitted for the
							// period.
							if (nomArchive != "KO")
							{
								lblNomArchivePMSI.Text = "Nom de la dernière archive PMSI transmise pour la période : « " + nomArchive + ".*.zip »";
							}
							else
							{
								lblNomArchivePMSI.Text = "Nom de la dernière archive PMSI transmise pour la période : Aucune";
							}
						}
						lblNomArchivePMSI.Visible = true;
						lblPeriodeTest.Visible = false;
					}
					else
					{
						lblNomArchivePMSI.Visible = false;
						lblPeriodeTest.Visible = true;
						lblPeriodeTest.Text = "La période de test permet d'importer une archive PMSI sans l'avoir transmise sur la plateforme.\r\n" +
											  "Les fichiers constituant l'archive doivent être isolés dans un répertoire avant d'être importés.\r\r\n" +
											  "Vous avez choisi une période de test, vous ne pourrez pas transmettre vos données sur la plateforme.";
					}
				}
			}
			catch (Exception ex) { AfficherErreur(ex); }
			finally { Cursor.Current = Cursors.Default; }
		}

		private void lkbRapport_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			AfficherAnomaliesLEG();
		}

		private void lnkRapportUnicite_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			if (File.Exists(_srvSejDoublon.CheminFichierCSV))
			{
				frmReportView.OuvrirFichier(_srvSejDoublon.CheminFichierCSV);
			}
		}

		private void lnkRapportUMVide_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			if (_RHSSrv.FichierRHSAvecErreur.Exists)
			{
				frmReportView.OuvrirFichier(_RHSSrv.FichierRHSAvecErreur.FullName);
			}
		}

		/// <summary>
		/// Assumes the hosting form is of type Aramis; another parent type would make this cast
		/// throw.
		/// </summary>
		private void lnkParamEpop_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			((Aramis)this.ParentForm).OuvrirParametrage();
		}

		/// <summary>
		/// Clears the chosen folder, devalidates the import step and asks the menu to redraw with
		/// the new step state.
		/// </summary>
		private void btnClear_Click(object sender, EventArgs e)
		{
			try
			{
				txtEmplacementSauvegarde.BackColor = System.Drawing.Color.White;
				txtEmplacementSauvegarde.Text = string.Empty;

				GererEtapeApresControles(false);
				TreeViewMenu.GetInstance().GererAffichageMenu();
			}
			catch (Exception ex) { AfficherErreur(ex); }
		}

		/// <summary>
		/// Shared step bookkeeping after an import or a clear. The RHS cache is dropped in both
		/// cases so readers reload it. When valid, the step is devalidated then validated again;
		/// otherwise the stored folder is emptied, the step devalidated and the establishment
		/// saved. Errors here go to TraiterErreur instead of reaching the caller.
		/// </summary>
		private void GererEtapeApresControles(bool EtapeValide)
		{
			try
			{
				FichierEntreeSSRSrv.ListeTousRHS_Dico = null; //on force le rechargement des RHS
				if (EtapeValide)
				{
					_srvEtape.DevaliderEtapeImportPMSIOUArcanh(EnumEtape.ImportPmsi);
					_srvEtape.ValiderEtape(EnumEtape.ImportPmsi);
				}
				else
				{
					Etat.EtabEnCours.RepImportPMSI = string.Empty;
					_srvEtape.DevaliderEtapeImportPMSIOUArcanh(EnumEtape.ImportPmsi);
					EtablissementSrv _etabsrv = new EtablissementSrv();
					_etabsrv.Enregistrer(Etat.EtabEnCours);
				}
			}
			catch (Exception ex)
			{
				TraiterErreur(ex);
			}
		}
		#endregion

		#region Code généré par le Concepteur de composants
		/// <summary>
		/// Releases the designer components before the base control cleanup.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout of the control; it also wires the Load, Enter, selection-change, button
		/// and link handlers that drive the whole import flow.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucImportationEPmsi));
			this.lblPeriode = new System.Windows.Forms.Label();
			this.cbxPeriode = new System.Windows.Forms.ComboBox();
			this.lblEmplacementFichierSauvegarde = new System.Windows.Forms.Label();
			this.txtEmplacementSauvegarde = new System.Windows.Forms.TextBox();
			this.btnCheminSauvegarde = new System.Windows.Forms.Button();
			this.btnImporter = new System.Windows.Forms.Button();
			this.fbdSauvegarde = new System.Windows.Forms.FolderBrowserDialog();
			this.lblTitre = new System.Windows.Forms.Label();
			this.lblCodeAcces = new System.Windows.Forms.Label();
			this.txtCodeAcces = new System.Windows.Forms.TextBox();
			this.lkRapportLEG = new System.Windows.Forms.LinkLabel();
			this.lnkRapportUnicite = new System.Windows.Forms.LinkLabel();
			this.lnkParamEpop = new System.Windows.Forms.LinkLabel();
			this.lblNomArchivePMSI = new System.Windows.Forms.Label();
			this.lblPeriodeTest = new System.Windows.Forms.Label();
			this.gbInfoPMSI = new System.Windows.Forms.GroupBox();
			this.btnClear = new System.Windows.Forms.Button();
			this.lnkRapportUMVide = new System.Windows.Forms.LinkLabel();
			this.gbInfoPMSI.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblPeriode
			// 
			this.lblPeriode.AutoSize = true;
			this.lblPeriode.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.lblPeriode.Location = new System.Drawing.Point(1, 45);
			this.lblPeriode.Name = "lblPeriode";
			this.lblPeriode.Size = new System.Drawing.Size(131, 15);
			this.lblPeriode.TabIndex = 0;
			this.lblPeriode.Text = "Période de traitement :";
			// 
			// cbxPeriode
			// 
			this.cbxPeriode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbxPeriode.FormattingEnabled = true;
			this.cbxPeriode.Location = new System.Drawing.Point(136, 43);
			this.cbxPeriode.Name = "cbxPeriode";
			this.cbxPeriode.Size = new System.Drawing.Size(190, 21);
			this.cbxPeriode.TabIndex = 1;
			this.cbxPeriode.SelectedIndexChanged += new System.EventHandler(this.cbxPeriode_SelectedIndexChanged);
			// 
			// lblEmplacementFichierSauvegarde
			// 
			this.lblEmplacementFichierSauvegarde.AutoSize = true;
			this.lblEmplacementFichierSauvegarde.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblEmplacementFichierSauvegarde.Location = new System.Drawing.Point(3, 241);
			this.lblEmplacementFichierSauvegarde.Name = "lblEmplacementFichierSauvegarde";
			this.lblEmplacementFichierSauvegarde.Size = new System.Drawing.Size(299, 15);
			this.lblEmplacementFichierSauvegarde.TabIndex = 2;
			this.lblEmplacementFichierSauvegarde.Text = "Emplacement des fichiers GENRHA et AGRAF_SSR  :";
			// 
			// txtEmplacementSauvegarde
			// 
			this.txtEmplacementSauvegarde.Location = new System.Drawing.Point(6, 260);
			this.txtEmplacementSauvegarde.Name = "txtEmplacementSauvegarde";
			this.txtEmplacementSauvegarde.Size = new System.Drawing.Size(644, 20);
			this.txtEmplacementSauvegarde.TabIndex = 3;
			// 
			// btnCheminSauvegarde
			// 
			this.btnCheminSauvegarde.Image = ((System.Drawing.Image)(resources.GetObject("btnCheminSauvegarde.Image")));
			this.btnCheminSauvegarde.Location = new System.Drawing.Point(656, 244);
			this.btnCheminSauvegarde.Name = "btnCheminSauvegarde";
			this.btnCheminSauvegarde.Size = new System.Drawing.Size(38, 36);
			this.btnCheminSauvegarde.TabIndex = 4;
			this.btnCheminSauvegarde.UseVisualStyleBackColor = true;
			this.btnCheminSauvegarde.Click += new System.EventHandler(this.btnCheminSauvegarde_Click);
			// 
			// btnImporter
			// 
			this.btnImporter.Location = new System.Drawing.Point(655, 282);
			this.btnImporter.Name = "btnImporter";
			this.btnImporter.Size = new System.Drawing.Size(79, 23);
			this.btnImporter.TabIndex = 5;
			this.btnImporter.Text = "Enregistrer";
			this.btnImporter.UseVisualStyleBackColor = true;
			this.btnImporter.Click += new System.EventHandler(this.btnImporter_Click);
			// 
			// lblTitre
			// 
			this.lblTitre.AutoSize = true;
			this.lblTitre.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblTitre.ForeColor = System.Drawing.SystemColors.HotTrack;
			this.lblTitre.Location = new System.Drawing.Point(0, 0);
			this.lblTitre.Name = "lblTitre";
			this.lblTitre.Size = new System.Drawing.Size(257, 20);
			this.lblTitre.TabIndex = 49;
			this.lblTitre.Text = "Import des données PMSI";
			// 
			// lblCodeAcces
			// 
			this.lblCodeAcces.AutoSize = true;
			this.lblCodeAcces.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblCodeAcces.Location = new System.Drawing.Point(336, 45);
			this.lblCodeAcces.Name = "lblCodeAcces";
			this.lblCodeAcces.Size = new System.Drawing.Size(87, 15);
			this.lblCodeAcces.TabIndex = 50;
			this.lblCodeAcces.Text = "Code d'accès :";
			// 
			// txtCodeAcces
			// 
			this.txtCodeAcces.Location = new System.Drawing.Point(427, 43);
			this.txtCodeAcces.MaxLength = 32;
			this.txtCodeAcces.Name = "txtCodeAcces";
			this.txtCodeAcces.Size = new System.Drawing.Size(189, 20);
			this.txtCodeAcces.TabIndex = 51;
			// 
			// lkRapportLEG
			// 
			this.lkRapportLEG.ActiveLinkColor = System.Drawing.Color.Blue;
			this.lkRapportLEG.AutoSize = true;
			this.lkRapportLEG.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.lkRapportLEG.LinkColor = System.Drawing.Color.Blue;
			this.lkRapportLEG.Location = new System.Drawing.Point(3, 283);
			this.lkRapportLEG.Name = "lkRapportLEG";
			this.lkRapportLEG.Size = new System.Drawing.Size(299, 15);
			this.lkRapportLEG.TabIndex = 52;
			this.lkRapportLEG.TabStop = true;
			this.lkRapportLEG.Text = "Synthèse des erreurs du non respect des règles PMSI";
			this.lkRapportLEG.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lkbRapport_LinkClicked);
			// 
			// lnkRapportUnicite
			// 
			this.lnkRapportUnicite.ActiveLinkColor = System.Drawing.Color.Blue;
			this.lnkRapportUnicite.AutoSize = true;
			this.lnkRapportUnicite.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.lnkRapportUnicite.LinkColor = System.Drawing.Color.Red;
			this.lnkRapportUnicite.Location = new System.Drawing.Point(4, 302);
			this.lnkRapportUnicite.Name = "lnkRapportUnicite";
			this.lnkRapportUnicite.Size = new System.Drawing.Size(232, 15);
			this.lnkRapportUnicite.TabIndex = 53;
			this.lnkRapportUnicite.TabStop = true;
			this.lnkRapportUnicite.Text = "Liste des séjours avec problème d'unicité";
			this.lnkRapportUnicite.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkRapportUnicite_LinkClicked);
			// 
			// lnkParamEpop
			// 
			this.lnkParamEpop.AutoSize = true;
			this.lnkParamEpop.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.lnkParamEpop.Location = new System.Drawing.Point(5, 195);
			this.lnkParamEpop.Name = "lnkParamEpop";
			this.lnkParamEpop.Size = new System.Drawing.Size(211, 15);
			this.lnkParamEpop.TabIndex = 55;
			this.lnkParamEpop.TabStop = true;
			this.lnkParamEpop.Text = "Paramètres de connexion à la plateforme...";
			this.lnkParamEpop.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkParamEpop_LinkClicked);
			// 
			// lblNomArchivePMSI
			// 
			this.lblNomArchivePMSI.AutoSize = true;
			this.lblNomArchivePMSI.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.lblNomArchivePMSI.Location = new System.Drawing.Point(7, 20);
			this.lblNomArchivePMSI.Name = "lblNomArchivePMSI";
			this.lblNomArchivePMSI.Size = new System.Drawing.Size(337, 15);
			this.lblNomArchivePMSI.TabIndex = 56;
			this.lblNomArchivePMSI.Text = "Nom de la dernière archive PMSI transmise pour la période :";
			// 
			// lblPeriodeTest
			// 
			this.lblPeriodeTest.AutoSize = true;
			this.lblPeriodeTest.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.lblPeriodeTest.ForeColor = System.Drawing.Color.Red;
			this.lblPeriodeTest.Location = new System.Drawing.Point(7, 20);
			this.lblPeriodeTest.Name = "lblPeriodeTest";
			this.lblPeriodeTest.Size = new System.Drawing.Size(0, 15);
			this.lblPeriodeTest.TabIndex = 57;
			// 
			// gbInfoPMSI
			// 
			this.gbInfoPMSI.Controls.Add(this.lblNomArchivePMSI);
			this.gbInfoPMSI.Controls.Add(this.lblPeriodeTest);
			this.gbInfoPMSI.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.gbInfoPMSI.Location = new System.Drawing.Point(4, 83);
			this.gbInfoPMSI.Name = "gbInfoPMSI";
			this.gbInfoPMSI.Size = new System.Drawing.Size(729, 112);
			this.gbInfoPMSI.TabIndex = 58;
			this.gbInfoPMSI.TabStop = false;
			this.gbInfoPMSI.Text = "Information :";
			// 
			// btnClear
			// 
			this.btnClear.Image = ((System.Drawing.Image)(resources.GetObject("btnClear.Image")));
			this.btnClear.Location = new System.Drawing.Point(695, 244);
			this.btnClear.Name = "btnClear";
			this.btnClear.Size = new System.Drawing.Size(38, 36);
			this.btnClear.TabIndex = 59;
			this.btnClear.UseVisualStyleBackColor = true;
			this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
			// 
			// lnkRapportUMVide
			// 
			this.lnkRapportUMVide.ActiveLinkColor = System.Drawing.Color.Blue;
			this.lnkRapportUMVide.AutoSize = true;
			this.lnkRapportUMVide.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.lnkRapportUMVide.LinkColor = System.Drawing.Color.Red;
			this.lnkRapportUMVide.Location = new System.Drawing.Point(4, 323);
			this.lnkRapportUMVide.Name = "lnkRapportUMVide";
			this.lnkRapportUMVide.Size = new System.Drawing.Size(257, 15);
			this.lnkRapportUMVide.TabIndex = 60;
			this.lnkRapportUMVide.TabStop = true;
			this.lnkRapportUMVide.Text = "Liste des séjours avec n° d'UM non renseigné";
			this.lnkRapportUMVide.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkRapportUMVide_LinkClicked);
			// 
			// ucImportationEPmsi
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.lnkRapportUMVide);
			this.Controls.Add(this.btnClear);
			this.Controls.Add(this.lnkParamEpop);
			this.Controls.Add(this.lnkRapportUnicite);
			this.Controls.Add(this.lkRapportLEG);
			this.Controls.Add(this.txtCodeAcces);
			this.Controls.Add(this.lblCodeAcces);
			this.Controls.Add(this.lblTitre);
			this.Controls.Add(this.btnImporter);
			this.Controls.Add(this.btnCheminSauvegarde);
			this.Controls.Add(this.txtEmplacementSauvegarde);
			this.Controls.Add(this.lblEmplacementFichierSauvegarde);
			this.Controls.Add(this.cbxPeriode);
			this.Controls.Add(this.lblPeriode);
			this.Controls.Add(this.gbInfoPMSI);
			this.Name = "ucImportationEPmsi";
			this.Size = new System.Drawing.Size(742, 366);
			this.Load += new System.EventHandler(this.ucImportationEPmsi_Load);
			this.Enter += new System.EventHandler(this.ucImportationEPmsi_Enter);
			this.gbInfoPMSI.ResumeLayout(false);
			this.gbInfoPMSI.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
