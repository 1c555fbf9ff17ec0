/*
 * Dialog for blocking RHS errors. The caller sets the two flags and the error file, Load builds
 * the message from them once, and the link opens that file through frmReportView.
 */
using System;
using System.IO;
using Quatevia.ENCC.AramisBase.IHM;

namespace Quatevia.ENCC.Aramis
{
    /// <summary>
    /// Erreurs bloquantes des RHS importés : UM non renseignée, journées de présence
    /// </summary>
    public class msgErreurRHS : frmBase
    {
        #region Controles
        private System.Windows.Forms.Label lblMessage;
        private System.Windows.Forms.LinkLabel lnkFichierErreur;
        private System.Windows.Forms.Button btnOK;
        #endregion

        public msgErreurRHS()
        {
            InitializeComponent();
        }

        #region Accesseurs
        public FileInfo FichierErreurRHS { get; set; }
        public bool ErreurUMVide { get; set; }
        public bool ErreurJourPresence { get; set; }
        #endregion

        #region Gestion des évènements
        private void msgErreurRHS_Load(object sender, EventArgs e)
        {
            // Each true flag adds its own bullet line. When both flags are false, only the header
            // and the closing instruction are shown.
            lblMessage.Text = "Les RHS de l'archive PMSI comportent des erreurs bloquantes :\n\n"
                + (ErreurUMVide ? "- numéro d'UM non renseigné ;\n" : "")
                + (ErreurJourPresence ? "- au moins une journée de présence n'est pas à 0 ou 1 ;\n" : "")
                + "\nL'import des données PMSI n'est pas validé. Corrigez les RHS puis importez à nouveau l'archive PMSI.";
            // The link is visible only when a file was given and exists at load time, so the click
            // handler runs only when FichierErreurRHS was non-null then.
            lnkFichierErreur.Visible = FichierErreurRHS != null && FichierErreurRHS.Exists;
        }

        private void lnkFichierErreur_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            // Opens the file by its full path, which is the same file that was checked in Load.
            frmReportView.OuvrirFichier(FichierErreurRHS.FullName);
        }
        #endregion

        #region Code généré par le Concepteur Windows Form
        private void InitializeComponent()
        {
            this.lblMessage = new System.Windows.Forms.Label();
            this.lnkFichierErreur = new System.Windows.Forms.LinkLabel();
            this.btnOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblMessage
            // 
            this.lblMessage.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lblMessage.Location = new System.Drawing.Point(12, 12);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(460, 110);
            this.lblMessage.TabIndex = 0;
            // 
            // lnkFichierErreur
            // 
            this.lnkFichierErreur.AutoSize = true;
            this.lnkFichierErreur.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lnkFichierErreur.LinkColor = System.Drawing.Color.Red;
            this.lnkFichierErreur.Location = new System.Drawing.Point(12, 130);
            this.lnkFichierErreur.Name = "lnkFichierErreur";
            this.lnkFichierErreur.Size = new System.Drawing.Size(150, 15);
            this.lnkFichierErreur.TabIndex = 1;
            this.lnkFichierErreur.TabStop = true;
            this.lnkFichierErreur.Text = "Liste des RHS en erreur";
            this.lnkFichierErreur.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkFichierErreur_LinkClicked);
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(397, 155);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // msgErreurRHS
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(484, 190);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.lnkFichierErreur);
            this.Controls.Add(this.lblMessage);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "msgErreurRHS";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Erreurs dans les RHS";
            this.Load += new System.EventHandler(this.msgErreurRHS_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
