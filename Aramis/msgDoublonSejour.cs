/*
 * Dialog that lists séjours whose administrative number maps to several SSR séjour numbers. On
 * Load it writes a fixed explanation, adds the affected file names when there are any, and fills
 * the list with the Erreur text of each ERREUR row in CtrlRHS. Load reads both properties only
 * once, so the caller must set them before showing the form.
 */
using System;
using System.Collections.Generic;
using Quatevia.ENCC.AramisBase.IHM;
using Quatevia.ENCC.AramisBase.SERVICE;

namespace Quatevia.ENCC.Aramis
{
    /// <summary>
    /// Séjours dont le numéro administratif porte plusieurs numéros de séjour SSR
    /// </summary>
    public class msgDoublonSejour : frmBase
    {
        #region Controles
        private System.Windows.Forms.Label lblMessage;
        private System.Windows.Forms.ListBox lstSejours;
        private System.Windows.Forms.Button btnOK;
        #endregion

        public msgDoublonSejour()
        {
            InitializeComponent();
        }

        #region Accesseurs
        public dsControle CtrlRHS { get; set; }
        public List<string> ListFichierImpact { get; set; }
        #endregion

        #region Gestion des évènements
        private void msgDoublonSejour_Load(object sender, EventArgs e)
        {
            lblMessage.Text = "Des numéros de séjour administratifs sont associés à plusieurs numéros de séjour SSR.\n"
                + "Ces séjours ne pourront pas être identifiés par leur numéro administratif.";
            // A null or empty list leaves out the file line, while two files give "Fichiers
            // concernés : a, b".
            if (ListFichierImpact != null && ListFichierImpact.Count > 0)
            {
                lblMessage.Text += "\nFichiers concernés : " + string.Join(", ", ListFichierImpact);
            }
            // A null CtrlRHS leaves the list empty instead of throwing.
            lstSejours.Items.Clear();
            if (CtrlRHS != null)
            {
                foreach (dsControle.ERREURRow ligne in CtrlRHS.ERREUR.Rows)
                {
                    lstSejours.Items.Add(ligne.Erreur);
                }
            }
        }
        #endregion

        #region Code généré par le Concepteur Windows Form
        private void InitializeComponent()
        {
            this.lblMessage = new System.Windows.Forms.Label();
            this.lstSejours = new System.Windows.Forms.ListBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblMessage
            // 
            this.lblMessage.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lblMessage.Location = new System.Drawing.Point(12, 12);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(500, 60);
            this.lblMessage.TabIndex = 0;
            // 
            // lstSejours
            // 
            this.lstSejours.FormattingEnabled = true;
            this.lstSejours.Location = new System.Drawing.Point(12, 78);
            this.lstSejours.Name = "lstSejours";
            this.lstSejours.Size = new System.Drawing.Size(500, 160);
            this.lstSejours.TabIndex = 1;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(437, 248);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // msgDoublonSejour
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(524, 283);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.lstSejours);
            this.Controls.Add(this.lblMessage);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "msgDoublonSejour";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Unicité des séjours";
            this.Load += new System.EventHandler(this.msgDoublonSejour_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
