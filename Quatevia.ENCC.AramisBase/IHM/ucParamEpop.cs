/*
 * Hosts the platform connection settings editor with a save button. Saving first takes the values
 * from the screen into the editor's configuration, then writes that configuration to file, and
 * confirms to the user. Any failure in these steps goes to the main form's error display.
 */
using System;
using System.Windows.Forms;
using Quatevia.ENCC.AramisBase.COMMON;
using Quatevia.ePMSI.UI;

namespace Quatevia.ENCC.AramisBase.IHM
{
    /// <summary>
    /// Paramètres de connexion à la plateforme, modifiables sur place
    /// </summary>
    public class ucParamEpop : UserControl
    {
        #region Controles
        private Quatevia.ePMSI.UI.ConfigurationInterface ciParamEpop;
        private System.Windows.Forms.Button btEnregistrer;
        #endregion

        public ucParamEpop()
        {
            InitializeComponent();
        }

        #region Evenements
        private void btEnregistrer_Click(object sender, EventArgs e)
        {
            try
            {
                ciParamEpop.ConfigurationFromScreen();
                ciParamEpop.ConfigurationToFile();
                MessageEnc.MessageInfo("Paramètres de connexion", "Les paramètres de connexion à la plateforme sont enregistrés.");
            }
            catch (Exception ex)
            {
                ucBase.FormulairePrincipal.AfficherErreur(ex);
            }
        }
        #endregion

        #region Code généré par le Concepteur Windows Form
        private void InitializeComponent()
        {
            this.ciParamEpop = new Quatevia.ePMSI.UI.ConfigurationInterface();
            this.btEnregistrer = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // ciParamEpop
            // 
            this.ciParamEpop.Location = new System.Drawing.Point(3, 3);
            this.ciParamEpop.Name = "ciParamEpop";
            this.ciParamEpop.Size = new System.Drawing.Size(480, 170);
            this.ciParamEpop.TabIndex = 0;
            // 
            // btEnregistrer
            // 
            this.btEnregistrer.Location = new System.Drawing.Point(388, 180);
            this.btEnregistrer.Name = "btEnregistrer";
            this.btEnregistrer.Size = new System.Drawing.Size(95, 23);
            this.btEnregistrer.TabIndex = 1;
            this.btEnregistrer.Text = "&Enregistrer";
            this.btEnregistrer.UseVisualStyleBackColor = true;
            this.btEnregistrer.Click += new System.EventHandler(this.btEnregistrer_Click);
            // 
            // ucParamEpop
            // 
            this.Controls.Add(this.ciParamEpop);
            this.Controls.Add(this.btEnregistrer);
            this.Name = "ucParamEpop";
            this.Size = new System.Drawing.Size(509, 299);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
