/*
 * Welcome dialog: the constructor builds the message around the current campaign year from Etat,
 * and closing the form records the user's choice to stop showing it. Only a ticked box is saved,
 * as the value NON through ParamSrv; an unticked box writes nothing and leaves any earlier setting
 * unchanged.
 */
using System;
using System.Windows.Forms;
using Quatevia.ENCC.AramisBase.SERVICE;

namespace Quatevia.ENCC.AramisBase.IHM
{
    /// <summary>
    /// Message d'accueil affiché au démarrage de l'application
    /// </summary>
    public class frmAccueil : frmBase
    {
        #region Controles
        private System.Windows.Forms.Label lblMessage;
        private System.Windows.Forms.CheckBox chkNePlusAfficher;
        private System.Windows.Forms.Button btOK;
        #endregion

        public frmAccueil()
        {
            InitializeComponent();
            // The year is read once at construction, so the text shows the campaign year held by
            // Etat at that moment.
            lblMessage.Text = "Bienvenue dans ARAMIS, le logiciel de recueil de l'Etude Nationale de Coûts SSR (ENC SSR), campagne "
                + Etat.ANNEE_EN_COURS + ".\n\n"
                + "Les étapes de l'enquête sont présentées dans le menu de gauche : identification de l'établissement, "
                + "import des données PMSI, correspondance UM - SAC, import des fichiers de l'enquête puis transmission "
                + "des fichiers sur la plateforme.\n\n"
                + "Une étape grisée n'est pas encore accessible : les étapes qui la précèdent doivent d'abord être réalisées.\n\n"
                + "Le manuel d'utilisation est disponible dans le menu « ? ».";
        }

        #region evenements
        private void frmAccueil_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // Handled on FormClosing rather than on the OK click, so the choice is also saved
                // when the window is closed from its title bar.
                if (chkNePlusAfficher.Checked)
                {
                    new ParamSrv().EnregistrerAfficherAccueil("NON");
                }
            }
            catch (Exception ex)
            {
                // A save failure is reported to the user but does not cancel the closing.
                AfficherErreur(ex);
            }
        }
        #endregion

        #region Code généré par le Concepteur Windows Form

        private void InitializeComponent()
        {
            this.lblMessage = new System.Windows.Forms.Label();
            this.chkNePlusAfficher = new System.Windows.Forms.CheckBox();
            this.btOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblMessage
            // 
            this.lblMessage.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
            this.lblMessage.ForeColor = System.Drawing.Color.MidnightBlue;
            this.lblMessage.Location = new System.Drawing.Point(12, 12);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(460, 190);
            this.lblMessage.TabIndex = 0;
            // 
            // chkNePlusAfficher
            // 
            this.chkNePlusAfficher.AutoSize = true;
            this.chkNePlusAfficher.Location = new System.Drawing.Point(15, 220);
            this.chkNePlusAfficher.Name = "chkNePlusAfficher";
            this.chkNePlusAfficher.Size = new System.Drawing.Size(168, 17);
            this.chkNePlusAfficher.TabIndex = 1;
            this.chkNePlusAfficher.Text = "Ne plus afficher ce message";
            this.chkNePlusAfficher.UseVisualStyleBackColor = true;
            // 
            // btOK
            // 
            this.btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btOK.Location = new System.Drawing.Point(397, 216);
            this.btOK.Name = "btOK";
            this.btOK.Size = new System.Drawing.Size(75, 23);
            this.btOK.TabIndex = 2;
            this.btOK.Text = "OK";
            this.btOK.UseVisualStyleBackColor = true;
            // 
            // frmAccueil
            // 
            this.AcceptButton = this.btOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(484, 251);
            this.Controls.Add(this.btOK);
            this.Controls.Add(this.chkNePlusAfficher);
            this.Controls.Add(this.lblMessage);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmAccueil";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Bienvenue";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmAccueil_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
