/*
 * About dialog: the constructor fills the title line with the upper-cased product name and the
 * entry assembly's version, and callers set the two signatures through the properties before
 * showing it. The signature boxes are read-only, and OK closes the form with DialogResult.OK.
 */
using System.Reflection;
using System.Windows.Forms;

namespace Quatevia.ENCC.AramisBase.IHM
{
    /// <summary>
    /// Fenêtre "A propos" : version et signatures de l'application
    /// </summary>
    public class frmAPropos : frmBase
    {
        #region Controles
        private System.Windows.Forms.Label lblApplication;
        private System.Windows.Forms.Label lblSignatureApplication;
        private System.Windows.Forms.TextBox edSignatureApplication;
        private System.Windows.Forms.Label lblSignatureEPop;
        private System.Windows.Forms.TextBox edSignatureEPop;
        private System.Windows.Forms.Button btOK;
        #endregion

        public frmAPropos()
        {
            InitializeComponent();
            lblApplication.Text = Application.ProductName.ToUpper() + " version " + Assembly.GetEntryAssembly().GetName().Version;
        }

        #region Accesseurs

        /// <summary>
        /// Signature de l'application
        /// </summary>
        public string SignatureApplication
        {
            // Both properties read and write the text boxes directly, so values set before display
            // are what the user sees.
            get { return edSignatureApplication.Text; }
            set { edSignatureApplication.Text = value; }
        }

        /// <summary>
        /// Signature du module ePOP
        /// </summary>
        public string SignatureEPop
        {
            get { return edSignatureEPop.Text; }
            set { edSignatureEPop.Text = value; }
        }

        #endregion

        #region Code généré par le Concepteur Windows Form

        private void InitializeComponent()
        {
            this.lblApplication = new System.Windows.Forms.Label();
            this.lblSignatureApplication = new System.Windows.Forms.Label();
            this.edSignatureApplication = new System.Windows.Forms.TextBox();
            this.lblSignatureEPop = new System.Windows.Forms.Label();
            this.edSignatureEPop = new System.Windows.Forms.TextBox();
            this.btOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblApplication
            // 
            this.lblApplication.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
            this.lblApplication.ForeColor = System.Drawing.Color.MidnightBlue;
            this.lblApplication.Location = new System.Drawing.Point(12, 12);
            this.lblApplication.Name = "lblApplication";
            this.lblApplication.Size = new System.Drawing.Size(400, 20);
            this.lblApplication.TabIndex = 0;
            // 
            // lblSignatureApplication
            // 
            this.lblSignatureApplication.AutoSize = true;
            this.lblSignatureApplication.Location = new System.Drawing.Point(12, 45);
            this.lblSignatureApplication.Name = "lblSignatureApplication";
            this.lblSignatureApplication.Size = new System.Drawing.Size(125, 13);
            this.lblSignatureApplication.TabIndex = 1;
            this.lblSignatureApplication.Text = "Signature de l\'application :";
            // 
            // edSignatureApplication
            // 
            this.edSignatureApplication.Location = new System.Drawing.Point(15, 61);
            this.edSignatureApplication.Name = "edSignatureApplication";
            this.edSignatureApplication.ReadOnly = true;
            this.edSignatureApplication.Size = new System.Drawing.Size(397, 20);
            this.edSignatureApplication.TabIndex = 2;
            // 
            // lblSignatureEPop
            // 
            this.lblSignatureEPop.AutoSize = true;
            this.lblSignatureEPop.Location = new System.Drawing.Point(12, 92);
            this.lblSignatureEPop.Name = "lblSignatureEPop";
            this.lblSignatureEPop.Size = new System.Drawing.Size(87, 13);
            this.lblSignatureEPop.TabIndex = 3;
            this.lblSignatureEPop.Text = "Signature ePOP :";
            // 
            // edSignatureEPop
            // 
            this.edSignatureEPop.Location = new System.Drawing.Point(15, 108);
            this.edSignatureEPop.Name = "edSignatureEPop";
            this.edSignatureEPop.ReadOnly = true;
            this.edSignatureEPop.Size = new System.Drawing.Size(397, 20);
            this.edSignatureEPop.TabIndex = 4;
            // 
            // btOK
            // 
            this.btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btOK.Location = new System.Drawing.Point(337, 142);
            this.btOK.Name = "btOK";
            this.btOK.Size = new System.Drawing.Size(75, 23);
            this.btOK.TabIndex = 5;
            this.btOK.Text = "OK";
            this.btOK.UseVisualStyleBackColor = true;
            // 
            // frmAPropos
            // 
            this.AcceptButton = this.btOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(424, 177);
            this.Controls.Add(this.btOK);
            this.Controls.Add(this.edSignatureEPop);
            this.Controls.Add(this.lblSignatureEPop);
            this.Controls.Add(this.edSignatureApplication);
            this.Controls.Add(this.lblSignatureApplication);
            this.Controls.Add(this.lblApplication);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmAPropos";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "A propos";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
