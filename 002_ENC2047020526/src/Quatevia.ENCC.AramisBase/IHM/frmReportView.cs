using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using System.Xml.Xsl;

namespace Quatevia.ENCC.AramisBase.IHM
{
    /// <summary>
    /// Rapport d'un contrôle : écrit en HTML à partir du DataSet et affiché sous forme de tableau
    /// </summary>
    public class frmReportView : frmBase
    {
        public enum Module
        {
            Controle,
            ImportationPMSI
        }

        #region Controles
        private System.Windows.Forms.DataGridView grdRapport;
        private System.Windows.Forms.Label lblFichiers;
        private System.Windows.Forms.Button btnFermer;
        #endregion

        public frmReportView()
        {
            InitializeComponent();
        }

        #region Accesseurs

        public Module ModuleRapport { get; set; }

        public DataSet DataSetXml { get; set; }

        public string NomDataTable { get; set; }

        public FileInfo Nomfichierhtml { get; set; }

        public FileInfo NomfichierCSVPerso { get; set; }

        public string TitreFenetre { get; set; }

        #endregion

        #region Evenements

        private void frmReportView_Load(object sender, EventArgs e)
        {
            try
            {
                Text = TitreFenetre;
                if (Nomfichierhtml != null)
                {
                    string fichierXml = Path.ChangeExtension(Nomfichierhtml.FullName, ".xml");
                    DataSetXml.WriteXml(fichierXml);
                    if (ModuleRapport == Module.Controle)
                    {
                        XslCompiledTransform xslt = new XslCompiledTransform();
                        xslt.Load(Application.StartupPath + @"\IHM\Erreur.xslt");
                        xslt.Transform(fichierXml, Nomfichierhtml.FullName);
                    }
                }
                lblFichiers.Text = "Rapport : " + (Nomfichierhtml != null ? Nomfichierhtml.FullName : "")
                    + (NomfichierCSVPerso != null ? "\nExport CSV : " + NomfichierCSVPerso.FullName : "");
                grdRapport.DataSource = DataSetXml.Tables[NomDataTable];
                foreach (DataGridViewColumn colonne in grdRapport.Columns)
                {
                    colonne.HeaderText = DataSetXml.Tables[NomDataTable].Columns[colonne.DataPropertyName].Caption;
                }
                grdRapport.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);
            }
            catch (Exception ex)
            {
                AfficherErreur(ex);
            }
        }

        private void btnFermer_Click(object sender, EventArgs e)
        {
            Close();
        }

        #endregion

        #region Code généré par le Concepteur Windows Form

        private void InitializeComponent()
        {
            this.grdRapport = new System.Windows.Forms.DataGridView();
            this.lblFichiers = new System.Windows.Forms.Label();
            this.btnFermer = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.grdRapport)).BeginInit();
            this.SuspendLayout();
            // 
            // grdRapport
            // 
            this.grdRapport.AllowUserToAddRows = false;
            this.grdRapport.AllowUserToDeleteRows = false;
            this.grdRapport.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grdRapport.Location = new System.Drawing.Point(12, 12);
            this.grdRapport.Name = "grdRapport";
            this.grdRapport.ReadOnly = true;
            this.grdRapport.Size = new System.Drawing.Size(760, 380);
            this.grdRapport.TabIndex = 0;
            // 
            // lblFichiers
            // 
            this.lblFichiers.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblFichiers.Location = new System.Drawing.Point(12, 400);
            this.lblFichiers.Name = "lblFichiers";
            this.lblFichiers.Size = new System.Drawing.Size(670, 40);
            this.lblFichiers.TabIndex = 1;
            // 
            // btnFermer
            // 
            this.btnFermer.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnFermer.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnFermer.Location = new System.Drawing.Point(692, 405);
            this.btnFermer.Name = "btnFermer";
            this.btnFermer.Size = new System.Drawing.Size(80, 23);
            this.btnFermer.TabIndex = 2;
            this.btnFermer.Text = "&Fermer";
            this.btnFermer.UseVisualStyleBackColor = true;
            this.btnFermer.Click += new System.EventHandler(this.btnFermer_Click);
            // 
            // frmReportView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnFermer;
            this.ClientSize = new System.Drawing.Size(784, 441);
            this.Controls.Add(this.grdRapport);
            this.Controls.Add(this.lblFichiers);
            this.Controls.Add(this.btnFermer);
            this.Name = "frmReportView";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Load += new System.EventHandler(this.frmReportView_Load);
            ((System.ComponentModel.ISupportInitialize)(this.grdRapport)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
