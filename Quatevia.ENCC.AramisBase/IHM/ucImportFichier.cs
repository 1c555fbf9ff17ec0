/*
 * One file's import panel. The user picks a path, and Import runs the caller-supplied action,
 * reloads the file record by its id and redraws the status. It opens the error report
 * automatically when the control results show blocking errors. Clear cancels the imported file
 * through the service for the current step, empties the path and results, and runs the caller's
 * cancel action. The title, mandatory flag, file record and results setters each redraw the panel
 * through MAJAffichage. Results appear only if the import action sets DsControle, which is cleared
 * just before the action runs.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.SERVICE;

namespace Quatevia.ENCC.AramisBase.IHM
{
    /// <summary>
    /// Import d'un fichier : chemin, import, effacement, état du fichier et rapport des contrôles
    /// </summary>
    public class ucImportFichier : UserControl
    {
        #region Controles
        private System.Windows.Forms.Label lblTitre;
        private System.Windows.Forms.TextBox txtChemin;
        private System.Windows.Forms.Button btnParcourir;
        private System.Windows.Forms.Button btnImporter;
        private System.Windows.Forms.Button btnEffacer;
        private System.Windows.Forms.Label lblEtat;
        private System.Windows.Forms.LinkLabel lkbRapport;
        private System.Windows.Forms.OpenFileDialog ofdFichier;
        #endregion

        #region Variables
        private string _titreFichier;
        private bool _fichierObligatoire;
        /// <summary>
        /// The current file record. Its Id is the key for both reloading and cancelling, so without
        /// a record neither the reload nor the service call takes place.
        /// </summary>
        private FichierImport _ficImport;
        private dsControle _dsControle;
        #endregion

        public ucImportFichier()
        {
            InitializeComponent();
        }

        #region Accesseurs

        public string TitreFichier
        {
            get { return _titreFichier; }
            set { _titreFichier = value; MAJAffichage(); }
        }

        public bool FichierObligatoire
        {
            get { return _fichierObligatoire; }
            set { _fichierObligatoire = value; MAJAffichage(); }
        }

        public string CheminTextBox
        {
            get { return txtChemin.Text; }
            set { txtChemin.Text = value; }
        }

        public bool BtEnregistrerVisible
        {
            get { return btnImporter.Visible; }
            set { btnImporter.Visible = value; }
        }

        /// <summary>
        /// Fichier importé, dont l'état est affiché
        /// </summary>
        public FichierImport FicImport
        {
            get { return _ficImport; }
            set { _ficImport = value; MAJAffichage(); }
        }

        /// <summary>
        /// Résultat des contrôles du dernier import
        /// </summary>
        public dsControle DsControle
        {
            get { return _dsControle; }
            set { _dsControle = value; MAJAffichage(); }
        }

        /// <summary>
        /// Passed to the service together with the file id when the imported file is cancelled.
        /// </summary>
        public EnumEtape EtapeEnCours { get; set; }

        /// <summary>
        /// Called with no arguments, so it must read CheminTextBox itself and set DsControle for a
        /// report to appear.
        /// </summary>
        public Action MethodeImport { get; set; }

        public Action MethodeAnnulerFichier { get; set; }

        /// <summary>
        /// Handed to the report form as the HTML path, which the form reads on load. It must be set
        /// before the report opens.
        /// </summary>
        public FileInfo NomFichierHtml { get; set; }

        /// <summary>
        /// When set, the report's CSV button opens this file instead of building one from the
        /// results.
        /// </summary>
        public FileInfo NomFichierExportCSV { get; set; }

        public string TitreRapport { get; set; }

        public Color LkbRapportColor
        {
            get { return lkbRapport.LinkColor; }
            set { lkbRapport.LinkColor = value; }
        }

        #endregion

        #region Evenements

        private void btnParcourir_Click(object sender, EventArgs e)
        {
            if (ofdFichier.ShowDialog() == DialogResult.OK)
            {
                txtChemin.Text = ofdFichier.FileName;
            }
        }

        private void btnImporter_Click(object sender, EventArgs e)
        {
            try
            {
                Cursor = Cursors.WaitCursor;
                // Cleared first so that a previous import's results never survive a run that
                // produces none.
                DsControle = null;
                if (MethodeImport != null)
                {
                    MethodeImport();
                }
                // Reloads only when a record is already bound; otherwise the status line keeps its
                // current text.
                RechargerFichier();
                // Blocking means the results' file row has NbErreurB above 0. For example, 2
                // blocking errors turn the link red and open the report at once, while 0 keeps it
                // blue.
                bool bloquant = _dsControle != null && _dsControle.FichierEnControl.NbErreurB > 0;
                LkbRapportColor = bloquant ? Color.Red : Color.Blue;
                if (bloquant)
                {
                    OuvrirRapport();
                }
            }
            catch (Exception ex)
            {
                ucBase.FormulairePrincipal.AfficherErreur(ex);
            }
            finally
            {
                // Runs even when the import throws, so the wait cursor never stays on.
                Cursor = Cursors.Default;
            }
        }

        private void btnEffacer_Click(object sender, EventArgs e)
        {
            try
            {
                // With no bound record nothing is cancelled in the service, but the path, the
                // results and the caller's action are still handled.
                if (_ficImport != null)
                {
                    new FichierImportSrv().AnnulerFichierImporte(_ficImport.Id, EtapeEnCours);
                }
                txtChemin.Text = "";
                DsControle = null;
                if (MethodeAnnulerFichier != null)
                {
                    MethodeAnnulerFichier();
                }
                // Reloads the record so the status reflects the cancellation.
                RechargerFichier();
            }
            catch (Exception ex)
            {
                ucBase.FormulairePrincipal.AfficherErreur(ex);
            }
        }

        private void lkbRapport_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            OuvrirRapport();
        }

        #endregion

        #region Methodes

        private void RechargerFichier()
        {
            if (_ficImport != null)
            {
                FicImport = new FichierImportSrv().RecupererFichierImportParId(_ficImport.Id);
            }
        }

        private void OuvrirRapport()
        {
            // The report always uses the Controle module and table ERREUR, which selects
            // Erreur.xslt. The using block disposes the dialog once it closes.
            using (frmReportView rapport = new frmReportView
            {
                ModuleRapport = frmReportView.Module.Controle,
                DataSetXml = _dsControle,
                Nomfichierhtml = NomFichierHtml,
                NomfichierCSVPerso = NomFichierExportCSV,
                NomDataTable = "ERREUR",
                TitreFenetre = TitreRapport
            })
            {
                rapport.ShowDialog();
            }
        }

        private void MAJAffichage()
        {
            // For example, title 'Fichier 1' with the mandatory flag set displays 'Fichier 1
            // (obligatoire)'.
            lblTitre.Text = _titreFichier + (_fichierObligatoire ? " (obligatoire)" : "");
            lkbRapport.Visible = _dsControle != null;
            // Shows 'Non importé' when there is no record, or when the record has neither a path
            // nor a successful import. A record with a path but ImportOK false reads 'Non valide'
            // followed by its counts.
            if (_ficImport == null || (string.IsNullOrEmpty(_ficImport.CheminFichier) && !_ficImport.ImportOK))
            {
                lblEtat.Text = "Non importé";
            }
            else
            {
                // For example, a successful import with 120 lines, 0 blocking and 3 non-blocking
                // errors reads 'Importé : 120 ligne(s), 0 erreur(s) bloquante(s), 3 erreur(s) non
                // bloquante(s)'.
                lblEtat.Text = (_ficImport.ImportOK ? "Importé" : "Non valide") + " : " + _ficImport.NbLignes + " ligne(s), "
                    + _ficImport.NbErreurB + " erreur(s) bloquante(s), " + _ficImport.NbErreurNB + " erreur(s) non bloquante(s)";
            }
            // Green only for a successful import; a missing or unsuccessful record is shown in
            // red.
            lblEtat.ForeColor = _ficImport != null && _ficImport.ImportOK ? Color.DarkGreen : Color.DarkRed;
        }

        #endregion

        #region Code généré par le Concepteur de composants

        private void InitializeComponent()
        {
            this.lblTitre = new System.Windows.Forms.Label();
            this.txtChemin = new System.Windows.Forms.TextBox();
            this.btnParcourir = new System.Windows.Forms.Button();
            this.btnImporter = new System.Windows.Forms.Button();
            this.btnEffacer = new System.Windows.Forms.Button();
            this.lblEtat = new System.Windows.Forms.Label();
            this.lkbRapport = new System.Windows.Forms.LinkLabel();
            this.ofdFichier = new System.Windows.Forms.OpenFileDialog();
            this.SuspendLayout();
            // 
            // lblTitre
            // 
            this.lblTitre.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold);
            this.lblTitre.Location = new System.Drawing.Point(3, 3);
            this.lblTitre.Name = "lblTitre";
            this.lblTitre.Size = new System.Drawing.Size(600, 18);
            this.lblTitre.TabIndex = 0;
            // 
            // txtChemin
            // 
            this.txtChemin.Location = new System.Drawing.Point(6, 26);
            this.txtChemin.Name = "txtChemin";
            this.txtChemin.Size = new System.Drawing.Size(400, 20);
            this.txtChemin.TabIndex = 1;
            // 
            // btnParcourir
            // 
            this.btnParcourir.Location = new System.Drawing.Point(412, 24);
            this.btnParcourir.Name = "btnParcourir";
            this.btnParcourir.Size = new System.Drawing.Size(30, 23);
            this.btnParcourir.TabIndex = 2;
            this.btnParcourir.Text = "...";
            this.btnParcourir.UseVisualStyleBackColor = true;
            this.btnParcourir.Click += new System.EventHandler(this.btnParcourir_Click);
            // 
            // btnImporter
            // 
            this.btnImporter.Location = new System.Drawing.Point(448, 24);
            this.btnImporter.Name = "btnImporter";
            this.btnImporter.Size = new System.Drawing.Size(80, 23);
            this.btnImporter.TabIndex = 3;
            this.btnImporter.Text = "&Importer";
            this.btnImporter.UseVisualStyleBackColor = true;
            this.btnImporter.Click += new System.EventHandler(this.btnImporter_Click);
            // 
            // btnEffacer
            // 
            this.btnEffacer.Location = new System.Drawing.Point(534, 24);
            this.btnEffacer.Name = "btnEffacer";
            this.btnEffacer.Size = new System.Drawing.Size(80, 23);
            this.btnEffacer.TabIndex = 4;
            this.btnEffacer.Text = "Effa&cer";
            this.btnEffacer.UseVisualStyleBackColor = true;
            this.btnEffacer.Click += new System.EventHandler(this.btnEffacer_Click);
            // 
            // lblEtat
            // 
            this.lblEtat.Location = new System.Drawing.Point(3, 55);
            this.lblEtat.Name = "lblEtat";
            this.lblEtat.Size = new System.Drawing.Size(440, 30);
            this.lblEtat.TabIndex = 5;
            this.lblEtat.Text = "Non importé";
            // 
            // lkbRapport
            // 
            this.lkbRapport.Location = new System.Drawing.Point(448, 55);
            this.lkbRapport.Name = "lkbRapport";
            this.lkbRapport.Size = new System.Drawing.Size(166, 18);
            this.lkbRapport.TabIndex = 6;
            this.lkbRapport.TabStop = true;
            this.lkbRapport.Text = "Rapport des erreurs";
            this.lkbRapport.Visible = false;
            this.lkbRapport.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lkbRapport_LinkClicked);
            // 
            // ofdFichier
            // 
            this.ofdFichier.Filter = "Fichiers texte (*.txt;*.csv)|*.txt;*.csv|Tous les fichiers (*.*)|*.*";
            // 
            // ucImportFichier
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.lblTitre);
            this.Controls.Add(this.txtChemin);
            this.Controls.Add(this.btnParcourir);
            this.Controls.Add(this.btnImporter);
            this.Controls.Add(this.btnEffacer);
            this.Controls.Add(this.lblEtat);
            this.Controls.Add(this.lkbRapport);
            this.Name = "ucImportFichier";
            this.Size = new System.Drawing.Size(726, 92);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
