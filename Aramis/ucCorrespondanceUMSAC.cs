/*
 * Provides the screen for the UM-SAC correspondence step. The user can map each UM to a SAC by
 * hand in a grid, or import a correspondence file through the ifUmSac importer. On load, and again
 * each time focus enters the control, the import type stored through _srvverpmsi decides which
 * mode is preselected. In manual mode, ChargerGrilleUMSA binds one SA per UM and the binding
 * handler fills the SAC drop-downs; btnEnregistrer reads the choices back, runs the controls, and
 * either shows the error report or saves the mapping. Both the manual and the file path end in
 * GererEtapeApresControles, which either validates the step or resets it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml.Xsl;
using Quatevia.ENCC.Aramis.DOMAINE;
using Quatevia.ENCC.Aramis.Service;
using Quatevia.ENCC.AramisBase.COMMON;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.IHM;
using Quatevia.ENCC.AramisBase.IHM.CommonIHM;
using Quatevia.ENCC.AramisBase.SERVICE;

namespace Quatevia.ENCC.Aramis
{
    public partial class ucCorrespondanceUMSAC : ucBase
    {

        #region Variables
        private F01_CorrespUMSACSrv _srvCorrespondanceumsac = new F01_CorrespUMSACSrv();
        private F01_ParcoursPatientSrv _srvParcoursPatient = new F01_ParcoursPatientSrv();
        private FichierImportSrv _srvFicImport = new FichierImportSrv();
        private FichierEntreeSSRSrv _srvFicEntree = new FichierEntreeSSRSrv();
        private VerPMSISRV _srvverpmsi = new VerPMSISRV();
        private EtapeSrv _srvEtape = new EtapeSrv();
        /// <summary>
        /// Step identity used for the access check in ChargerGrilleUMSA, the prerequisite message
        /// on Enter, and validation in GererEtapeApresControles.
        /// </summary>
        private EnumEtape _etapeEnCours = EnumEtape.CorrespondanceUMSAC;
        private SaSrv _srvSa = new SaSrv();
        private RHSSrv _srvRhs = new RHSSrv();
        /// <summary>
        /// Working folder of the current establishment; report names from the configuration are
        /// appended directly to it to build report paths.
        /// </summary>
        private string _repTrav;
        private int _nbErreurnonBloquant = 0;
        private int _nbErreurBloquant = 0;
        /// <summary>
        /// Holds the last control result. It is created here so that btnImprimer, which clears and
        /// refills its RAPPORTS and DATA_RAPPORT tables, works even before any save has run.
        /// </summary>
        private dsControle _dsControl = new dsControle();
        private int _nbligne = 0;
        #endregion

        #region Constructeur
        public ucCorrespondanceUMSAC()
        {
            // Must run first, because ifUmSac and the other controls configured below are created
            // inside InitializeComponent.
            InitializeComponent();

            _repTrav = Etat.EtabEnCours.CheminFichiers;
            // Initialisation du bouton import fichier
            var srvFichierImport = new FichierImportSrv();
            ifUmSac.TitreFichier = "Fichier 1 : Correspondance UM-SAC";
            // Import record with id 1; both save paths also use Idfichier = 1 when running
            // controls.
            ifUmSac.FicImport = srvFichierImport.RecupererFichierImportParId(1);
            // Cancelling the chosen file resets the step exactly as a failed import does.
            ifUmSac.MethodeAnnulerFichier = (() => GererEtapeApresControles(false));
            // Invoked by the ifUmSac control when the user launches the import.
            ifUmSac.MethodeImport = ImporterFichierUMSAC;
            ifUmSac.EtapeEnCours = _etapeEnCours;
            ifUmSac.NomFichierHtml = new FileInfo(_repTrav + ConfigurationManager.AppSettings["RAPPORT_ERREUR_UMSAC"] + ".html");
            ifUmSac.TitreRapport = Message.TITRE_ERREUR_UMSAC;
            // Moves the importer from its designer position (y = 622) up to y = 130, over the area
            // the grid uses (y = 132); the grid is hidden in file mode.
            ifUmSac.Location = new Point(ifUmSac.Location.X, 130);
        }


        #endregion

        #region Evenements
        private void ucCorrespondanceUMSAC_Load(object sender, EventArgs e)
        {
            try
            {
               
                // Le choix de l'action  à effectuer sera déterminé à parti du contenu de la table VerPMSI
                var type = _srvverpmsi.ObtenirTypeUmSac();
                
                // The patient-path option is hidden on every load, whichever type is stored.
                rdbFichierParcours.Visible = false;
                // Only the file type selects file mode; every other stored value, including Aucun
                // written after a failure, falls back to manual entry.
                if (type == VerPMSISRV.TypeImportUMSAC.FichierCorrepondanceUmSac)
                {
                    // Setting Checked raises rdbFichierCorresp_CheckedChanged, which shows ifUmSac
                    // and unchecks the other options.
                    rdbFichierCorresp.Checked = true;
                    rdbFichierParcours.Checked = false;
                    ifParcoursPatient.Enabled = false;
                    rdbSaisieManuel.Enabled = true;
                    // Displays the path recorded for import file 1 from the previous import.
                    ifUmSac.CheminTextBox = ifUmSac.FicImport.CheminFichier;
                    dataGridView1.Visible = false;
                    ifUmSac.Enabled = true;

                }
                else
                {
                    // CheckedChanged only fires when the value actually changes, so if manual mode
                    // is already checked (for example on re-entry), the explicit ChargerGrilleUMSA
                    // call below is what reloads the grid.
                    rdbSaisieManuel.Checked = true;
                    rdbFichierCorresp.Checked = false;
                    rdbFichierParcours.Checked = false;

                    ChargerGrilleUMSA();
                    btnEnregistrer.Enabled = true;
                    btnEnregistrer.Visible = true;
                    rdbSaisieManuel.Checked = true;
                    rdbFichierParcours.Checked = false;
                    rdbFichierCorresp.Checked = false;
                    ifUmSac.Enabled = false;
                }
            }
            catch (Exception erreur)
            {
                AfficherErreur(erreur);
            }

        }

        /// <summary>
        /// Comportement de l'ouverture de l'étape CorrespondanceUMSAC
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ucCorrespondanceUMSAC_Enter(object sender, EventArgs e)
        {
			string msg = String.Empty;
            string messagePopup = "Pour activer l'étape Correspondance UM-SAC, les étapes suivantes doivent être réalisées :\n";

			//on vérifie l'état des étapes précédentes
			msg = _srvEtape.GererMessageEtape(_etapeEnCours);
			// A non-empty message means prerequisite steps are not done. It is only displayed: the
			// load logic below still runs.
			if (msg != String.Empty) 
            {
                MessageEnc.MessageError("Etape indisponible",messagePopup + msg); 
			}

            // Re-runs the load on every entry, so the mode and grid reflect what is currently
            // stored.
            ucCorrespondanceUMSAC_Load(this, new EventArgs());
        }


        /// <summary>
        /// Gestion des comportements lors du DataBindingComplete, qui alimente les dropdowns de saisi du numro des SAC disponibles.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void grdCorrespondanceUmSac_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {

            try
            {
                var srvSa = new SaSrv();

                // Column indexes follow the designer order: 1 is the hidden NumeroSAC column
                // (bound to Numero), 2 is the NumSAC combo, and 3 is the hidden Nom column.
                foreach (DataGridViewRow ligne in dataGridView1.Rows)
                {
                    ((DataGridViewComboBoxCell)ligne.Cells[2]).DataSource = srvSa.RecupererSAParType(TypeSA.SAC);
                    ((DataGridViewComboBoxCell)ligne.Cells[2]).DisplayMember = "CodeNomSA";
                    // The combo value is built as Numero + "  -  " + Nom, e.g. "12" and "Cardio"
                    // give "12  -  Cardio"; btnEnregistrer later splits on the same separator.
                    // Rows without a Numero keep an empty combo.
                    if (ligne.Cells[1].Value != null)
                    {
                        ((DataGridViewComboBoxCell)ligne.Cells[2]).Value = ligne.Cells[1].Value + "  -  " + ligne.Cells[3].Value;
                    }


                }


            }
            catch (Exception exception)
            {
                AfficherErreur(exception);
            }

        }

        /// <summary>
        /// Comportement au clique sur le bouton Enregistrer
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnEnregistrer_Click(object sender, EventArgs e)
        {
            try
            {
                var listeSa = new List<SA>();
                // Only manual mode does anything here; the button is hidden in the other modes.
                if (rdbSaisieManuel.Checked)
                {
                    foreach (DataGridViewRow ligne in dataGridView1.Rows)
                    {
                        _nbligne++;
                        // DataBoundItem is the SA object from the list bound in ChargerGrilleUMSA,
                        // so the assignment below changes that object in place.
                        SA sa2 = (SA)(ligne.DataBoundItem);
                        if (((DataGridViewComboBoxCell)ligne.Cells[2]).Value != null)
                        {
                            string numsac = ((DataGridViewComboBoxCell)ligne.Cells[2]).Value.ToString();
                            // Keeps the text before the first separator, e.g. "12  -  Cardio"
                            // gives "12". If the separator is absent, IndexOf returns -1 and
                            // Substring throws, which lands in the outer catch and resets the
                            // step.
                            sa2.Numero = numsac.Substring(0, numsac.IndexOf("  -  "));

                        }


                        // Rows with no selection are still added, carrying whatever Numero they
                        // already had.
                        listeSa.Add(sa2);
                        
                    }

                    F01_CorrespUMSACSrv umsacsrv = new F01_CorrespUMSACSrv();
                    umsacsrv.Idfichier = 1;
                    umsacsrv.Nomfichier =  "SAISIE MANUELLE DES UM-SA";
                    _dsControl = new dsControle();
                    _dsControl = umsacsrv.ControleListSA(listeSa);
                    FileInfo fiRaw = new FileInfo(_repTrav + ConfigurationManager.AppSettings["RAPPORT_UMSAC"] + ".html");
                    // Derives the CSV name from the HTML name, e.g. "RAP.html" becomes
                    // "RAP_SYNTH.csv"; Replace acts on every ".html" in the full path.
                    FileInfo fi = new FileInfo(fiRaw.FullName.Replace(".html", "_SYNTH.csv"));
                    umsacsrv.GenererCSVStandard(_dsControl, fi.FullName);
                    // Counters are reset before each count so that a repeated save does not
                    // accumulate errors.
                    _nbErreurBloquant = 0;
                    _nbErreurnonBloquant = 0;
                    foreach (dsControle.ERREURRow row in _dsControl.Tables["ERREUR"].Rows)
                    {
                        if (row.Bloquant)
                        {
                            _nbErreurBloquant++;
                        }
                        else
                        {
                            _nbErreurnonBloquant++;
                        }
                    }

                    // A single blocking error is enough to invalidate the step and show the
                    // report, and nothing is saved. Non-blocking errors alone still allow the
                    // save.
                    if (_nbErreurBloquant > 0)
                    {
                        GererEtapeApresControles(false);
                        ifUmSac.LkbRapportColor = Color.Red;
                        MessageEnc.MessageError("Import", Message.ERREUR_BLOQUANTE);
                        try
                        {
                            // Writes the dataset as XML next to the HTML file, then turns it into
                            // the HTML report using Erreur.xslt from the application folder.
                            string s = (new FileInfo(fiRaw.FullName.Replace(".html", ".xml"))).FullName;
                            _dsControl.WriteXml(s);
                            XslCompiledTransform xslt = new XslCompiledTransform();
                            xslt.Load(Application.StartupPath + @"\IHM\Erreur.xslt");
                            xslt.Transform(s, fiRaw.FullName);

                            var fenetreVisu = new frmReportView
                            {
                                ModuleRapport = frmReportView.Module.Controle,
                                DataSetXml = _dsControl,
                                Nomfichierhtml = fiRaw,
                                NomfichierCSVPerso = fi,
                                NomDataTable = "ERREUR",
                                TitreFenetre = "Rapport correspondance manuelle um-sac"
                            };
                            fenetreVisu.ShowDialog();
                        }
                        catch(Exception exception)
                        {
                            AfficherErreur(exception);
                        }



                    }
                    else
                    {
                        // Stores the UM-SAC mapping taken from the edited grid objects.
                        _srvSa.MAJUmSAC(listeSa);

                        //Environ la moitié du fichier fichierImport est aussi utilisé pour la correspondance manuelle
                        //Il faut recalculer l'état des étapes pour ImportUMSAC, ReitSej, ImportRUM Etc
                        var fichier = _srvFicImport.ListeFichierImportInitial()[1];
                        fichier.CheminFichier = "";

                        fichier.AImporter = false;
                        fichier.ImportOK = true;
                        fichier.NbLignes = 0;
                        fichier.NbErreurB = 0;
                        fichier.NbErreurNB = 0;
                        _srvFicImport.EnregistrerFichierImporter(fichier);
                        // Recording the manual type makes the next Load preselect manual mode.
                        _srvverpmsi.EnregistrerTypeUmSac(VerPMSISRV.TypeImportUMSAC.SaisieManuel);

                        MessageEnc.MessageInfo("Information", Message.UM_SAC_OK);
                        GererEtapeApresControles(true);
                    }
                }
            }
            catch (Exception ex)
            {
                
                // Any exception during the save leaves the step invalidated.
                GererEtapeApresControles(false);
                AfficherErreur(ex);
            }

        }
        private void rdbSaisieManuel_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (rdbSaisieManuel.Checked)
                {
                    ChargerGrilleUMSA();
                    btnEnregistrer.Enabled = true;
                    btnEnregistrer.Visible = true;
                    btnImprimer.Visible = true;
                    // Assigning false to the other options raises their CheckedChanged handlers,
                    // whose else branches hide ifUmSac and ifParcoursPatient.
                    rdbSaisieManuel.Checked = true;
                    rdbFichierParcours.Checked = false;
                    rdbFichierCorresp.Checked = false;

                }
                else if (!rdbSaisieManuel.Checked)
                {
                    dataGridView1.Visible = false;
                    btnImprimer.Visible = false;
                    btnEnregistrer.Visible = false;
                }
            }
            catch (Exception exception)
            {
                AfficherErreur(exception);
            }
        }

        private void rdbFichierCorresp_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (rdbFichierCorresp.Checked)
                {
                    rdbFichierParcours.Checked = false;
                    rdbSaisieManuel.Checked = false;
                    ifUmSac.Visible = true;
                    // The grid itself is hidden by rdbSaisieManuel_CheckedChanged when that option
                    // becomes unchecked.
                    btnEnregistrer.Visible = false;
                    ifUmSac.Enabled = true;
                }
                else
                {
                    ifUmSac.Visible = false;
                }

            }
            catch (Exception exception)
            {
                AfficherErreur(exception);
            }
        }
        private void rdbFichierParcours_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // Shows the patient-path importer and hides the correspondence importer, the grid
                // and the save action.
                if (rdbFichierParcours.Checked)
                {
                    rdbFichierCorresp.Checked = false;
                    rdbSaisieManuel.Checked = false;
                    ifParcoursPatient.Visible = true;
                    ifParcoursPatient.Enabled = true;
                    ifUmSac.Visible = false;
                    dataGridView1.Visible = false;
                    btnEnregistrer.Enabled = false;
                }
                else
                {
                    ifParcoursPatient.Visible = false;
                }

            }
            catch (Exception exception)
            {
                AfficherErreur(exception);
            }
        }
        #endregion

        #region Methodes

        /// <summary>
        /// Chargement de la liste UM-SA dans Saisie Manuel
        /// </summary>
        private void ChargerGrilleUMSA()    
        {
            try
            {
                //Verifier l'étape en cours
                if (!_srvEtape.RecupererEtape(_etapeEnCours).Accessible) return;

      
                List<RHS> listUMSA = _srvRhs.RecupererUm();
                var listeSa = new List<SA>();
                foreach (var um in listUMSA)
                {
                    // Looks up the SA linked to this UM for the current FINESS, then copies it
                    // into a new SA that carries the UM number.
                    SA saUm = _srvSa.RecupererSAParUM(Etat.EtabEnCours.FINESS, um.NumUm, true);
                    SA sa = saUm == null ? null : new SA(saUm.Numero, saUm.Type, saUm.Nom, um.NumUm, saUm.SuiviSejourHad);

                    if (sa != null)
                    {
                        sa.Finess_UM = Etat.EtabEnCours.FINESS;
                        sa.NumUm = um.NumUm;
                        listeSa.Add(sa);
                    }
                    else
                    {
                        // A UM with no linked SA still gets a row, with an empty SA, so every UM
                        // from the RHS list appears in the grid.
                        sa = new SA();
                        sa.Finess_UM = Etat.EtabEnCours.FINESS;
                        sa.NumUm = um.NumUm;
                        listeSa.Add(sa);
                    }
                }

                // Without automatic columns, only the designer columns appear, each bound through
                // its DataPropertyName.
                dataGridView1.AutoGenerateColumns = false;
                // Binding raises DataBindingComplete, which fills the SAC drop-downs.
                dataGridView1.DataSource = listeSa;
                dataGridView1.Visible = true;
                dataGridView1.Enabled = true;

            }
            catch (Exception ex)
            {
                // Exceptions go back to the callers, whose own catch blocks display them.
                throw ex;
            }
        }

        #endregion

        #region Méthodes files
        private void ImporterFichierUMSAC()
        {
            try
            {
                // The file type is stored before any control runs; a failure later overwrites it
                // with Aucun through GererEtapeApresControles(false).
                _srvverpmsi.EnregistrerTypeUmSac(VerPMSISRV.TypeImportUMSAC.FichierCorrepondanceUmSac);
                _srvCorrespondanceumsac.Idfichier = 1;
                _srvCorrespondanceumsac.Nomfichier = ifUmSac.CheminTextBox;
                
                // The control result is stored on the importer so that it can show the report, and
                // the service fills ListSA, which is saved below on success.
                ifUmSac.DsControle = _srvCorrespondanceumsac.ControleFichierUMSAC(ifUmSac.CheminTextBox);
                string nomFichierExportCSV = ifUmSac.NomFichierHtml.FullName.Replace(".html", "_SYNTH.csv");
                _srvCorrespondanceumsac.GenererCSVStandard(ifUmSac.DsControle, nomFichierExportCSV);
                ifUmSac.NomFichierExportCSV = new FileInfo(nomFichierExportCSV);

                // Only blocking errors (NbErreurB) stop the import; non-blocking ones still let
                // the mapping be saved.
                if (ifUmSac.DsControle.FichierEnControl.NbErreurB > 0)
                {
                    GererEtapeApresControles(false);
                }
                else
                {

                    _srvSa.MAJUmSAC(_srvCorrespondanceumsac.ListSA);
                    GererEtapeApresControles(true);

                }
            }
            catch (Exception erreur)
            {
                GererEtapeApresControles(false);
                TraiterErreur(erreur);
            }
        }


        

        /// <summary>
        /// Gérer l'état des étapes après input des fichiers 
        /// </summary>
        /// <remarks></remarks>
        private void GererEtapeApresControles(bool EtapeValide)
        {
            try
            {

                //Gérer l'état des sejours
                if (EtapeValide)
                {
                    // Reloads the sojourn identification mode from the stored establishment record
                    // before validating the step.
                    Etat.EtabEnCours.IdentSej = new EtablissementSrv().RecupererEtabEnCours().IdentSej;
                    _srvEtape.ValiderEtape(_etapeEnCours);
                }
                else
                {
                    // Clearing the type makes the next Load fall back to manual mode.
                    _srvverpmsi.EnregistrerTypeUmSac(VerPMSISRV.TypeImportUMSAC.Aucun);
                    // The sojourn identification falls back to FINUM while no correspondence is
                    // valid.
                    Etat.EtabEnCours.IdentSej = TypeIdentSejour.FINUM;
                    _srvEtape.MAJEtape(new Etape(_etapeEnCours, true, false));
                    // ReconstitutionParcours is validated on this failure branch.
                    _srvEtape.ValiderEtape(EnumEtape.ReconstitutionParcours); 
                }

            }
            catch (Exception ex)
            {
                TraiterErreur(ex);
            }
        }

        private void btnImprimer_Click(object sender, EventArgs e)
        {
            Rapport r = new Rapport();
            r.NumRapport = "R001";
            r.Description = "Correspondance UM-SAC dans le cas d'une affectation manuelle";
            DataTable data = new DataTable();
            data.Columns.Add("UM");
            data.Columns.Add("SAC");
            FileInfo fcsv = new FileInfo(_repTrav + @"\" + ConfigurationManager.AppSettings["RAPPORT_UMSAC"] + ".csv");
            // The writer is opened before the loop, and the finally block flushes and closes it
            // even when a row fails; after a failure, no report is shown.
            System.IO.StreamWriter sw = new System.IO.StreamWriter(fcsv.FullName);
            try
            {
                foreach (DataGridViewRow row in dataGridView1.Rows)
                {
                    SA sa = (SA)row.DataBoundItem;
                    data.Rows.Add(new object[] { sa.NumUm, sa.Numero });
                    // Writes one "UM;SAC" line per grid row, e.g. "1001;12"; a row without a SAC
                    // gives "1001;".
                    sw.WriteLine(sa.NumUm + ";" + sa.Numero);

                }
            }
            catch (Exception ex)
            {
                AfficherErreur(ex);
                return;
            }
            finally
            {
                sw.Flush();
                sw.Close();

            }
            r.DonneesRapport = data;
            ControlerSrv ctrlSrv = new ControlerSrv();
            // Earlier report rows are cleared first, so the viewer shows only this report, even
            // though _dsControl may still hold a previous control result.
            _dsControl.Tables["RAPPORTS"].Clear();
            _dsControl.Tables["DATA_RAPPORT"].Clear();
            ctrlSrv.AjouterRapportDsControl(ref _dsControl, r);

            var fenetreVisu = new frmReportView
            {
                ModuleRapport = frmReportView.Module.Controle,
                DataSetXml = _dsControl,
                Nomfichierhtml = new FileInfo(_repTrav + ConfigurationManager.AppSettings["RAPPORT_UMSAC"] + ".html"),
                NomfichierCSVPerso = fcsv,
                NomDataTable = "DATA_RAPPORT",
                TitreFenetre = "Correspondance UM-SAC dans le cas d'une affectation manuelle"
            };
            // Opened without a modal dialog, unlike the error report in btnEnregistrer, so the
            // screen stays usable while it is open.
            fenetreVisu.Show();
        }

        #endregion
    }
}
