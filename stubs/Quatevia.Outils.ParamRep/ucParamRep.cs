// Replacement of the Quatevia.Outils.ParamRep library: control choosing and saving the working folder.
using System;
using System.IO;
using System.Windows.Forms;
using Quatevia.Outils.ParamRep.Properties;

namespace Quatevia.Outils.ParamRep
{
    public class ucParamRep : UserControl
    {
        #region Controles
        private System.Windows.Forms.Label lblRepertoire;
        private System.Windows.Forms.TextBox txtRepertoire;
        private System.Windows.Forms.Button btParcourir;
        private System.Windows.Forms.Button btValider;
        #endregion

        #region Constructeur
        public ucParamRep()
        {
            InitializeComponent();
        }
        #endregion

        #region Evenements
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            txtRepertoire.Text = String.IsNullOrEmpty(Settings.Default.RepertoireTravail) ? ParamRepertoire.RepertoireDefaut : Settings.Default.RepertoireTravail;
        }

        private void btParcourir_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dialogue = new FolderBrowserDialog())
            {
                dialogue.Description = "Sélectionnez le répertoire de données";
                if (Directory.Exists(Chemin(txtRepertoire.Text)))
                {
                    dialogue.SelectedPath = Chemin(txtRepertoire.Text);
                }
                if (dialogue.ShowDialog(this) == DialogResult.OK)
                {
                    txtRepertoire.Text = dialogue.SelectedPath;
                }
            }
        }

        private void btValider_Click(object sender, EventArgs e)
        {
            try
            {
                string repertoire = txtRepertoire.Text.Trim();
                if (repertoire == String.Empty)
                {
                    MessageBox.Show("Vous devez indiquer un répertoire de données.", "Répertoire de données", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                if (!repertoire.EndsWith("\\") && !repertoire.EndsWith("/"))
                {
                    repertoire += "\\";
                }
                Directory.CreateDirectory(Chemin(repertoire));
                if (!String.IsNullOrEmpty(ParamRepertoire.FichierVerifPresence)
                    && !File.Exists(Chemin(repertoire.TrimEnd('\\', '/') + "\\" + ParamRepertoire.FichierVerifPresence.TrimStart('\\', '/')))
                    && MessageBox.Show("Le répertoire choisi ne contient pas de données. Elles y seront créées.\nContinuer ?", "Répertoire de données", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
                {
                    return;
                }
                ParamRepertoire.SaveParamRepertoire(repertoire, "", "");
                txtRepertoire.Text = repertoire;
                if (ParamRepertoire.MethodeDelegEnregistrer != null)
                {
                    ParamRepertoire.MethodeDelegEnregistrer();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Répertoire de données", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private static string Chemin(string chemin)
        {
            return Path.DirectorySeparatorChar == '\\' ? chemin : chemin.Replace('\\', Path.DirectorySeparatorChar);
        }
        #endregion

        #region Code généré par le Concepteur Windows Form
        private void InitializeComponent()
        {
            this.lblRepertoire = new System.Windows.Forms.Label();
            this.txtRepertoire = new System.Windows.Forms.TextBox();
            this.btParcourir = new System.Windows.Forms.Button();
            this.btValider = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblRepertoire
            // 
            this.lblRepertoire.AutoSize = true;
            this.lblRepertoire.Location = new System.Drawing.Point(3, 8);
            this.lblRepertoire.Name = "lblRepertoire";
            this.lblRepertoire.Size = new System.Drawing.Size(150, 15);
            this.lblRepertoire.TabIndex = 0;
            this.lblRepertoire.Text = "Répertoire de données :";
            // 
            // txtRepertoire
            // 
            this.txtRepertoire.Location = new System.Drawing.Point(6, 30);
            this.txtRepertoire.Name = "txtRepertoire";
            this.txtRepertoire.Size = new System.Drawing.Size(600, 21);
            this.txtRepertoire.TabIndex = 1;
            // 
            // btParcourir
            // 
            this.btParcourir.Location = new System.Drawing.Point(612, 29);
            this.btParcourir.Name = "btParcourir";
            this.btParcourir.Size = new System.Drawing.Size(110, 23);
            this.btParcourir.TabIndex = 2;
            this.btParcourir.Text = "Parcourir...";
            this.btParcourir.UseVisualStyleBackColor = true;
            this.btParcourir.Click += new System.EventHandler(this.btParcourir_Click);
            // 
            // btValider
            // 
            this.btValider.Location = new System.Drawing.Point(612, 62);
            this.btValider.Name = "btValider";
            this.btValider.Size = new System.Drawing.Size(110, 23);
            this.btValider.TabIndex = 3;
            this.btValider.Text = "Valider";
            this.btValider.UseVisualStyleBackColor = true;
            this.btValider.Click += new System.EventHandler(this.btValider_Click);
            // 
            // ucParamRep
            // 
            this.Controls.Add(this.lblRepertoire);
            this.Controls.Add(this.txtRepertoire);
            this.Controls.Add(this.btParcourir);
            this.Controls.Add(this.btValider);
            this.Name = "ucParamRep";
            this.Size = new System.Drawing.Size(736, 99);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
