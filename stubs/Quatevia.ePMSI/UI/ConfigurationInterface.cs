// Replacement of the Quatevia.ePMSI library: control editing the platform connection settings.
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

namespace Quatevia.ePMSI.UI
{
    public class ConfigurationInterface : UserControl
    {
        #region Controles
        private System.Windows.Forms.Label lblUrl;
        private System.Windows.Forms.TextBox txtUrl;
        private System.Windows.Forms.Button btParcourir;
        private System.Windows.Forms.Label lblUser;
        private System.Windows.Forms.TextBox txtUser;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.CheckBox chkProxy;
        private System.Windows.Forms.Label lblProxyHost;
        private System.Windows.Forms.TextBox txtProxyHost;
        private System.Windows.Forms.Label lblProxyPort;
        private System.Windows.Forms.TextBox txtProxyPort;
        #endregion

        private EPOPClientConfiguration _configuration;

        #region Constructeur
        public ConfigurationInterface()
        {
            InitializeComponent();
        }
        #endregion

        #region Proprietes
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public EPOPClientConfiguration Configuration
        {
            get { return _configuration; }
            set
            {
                _configuration = value;
                if (_configuration != null)
                {
                    ConfigurationToScreen();
                }
            }
        }
        #endregion

        #region Methodes
        /// <summary>
        /// Recopie la saisie dans Configuration
        /// </summary>
        public void ConfigurationFromScreen()
        {
            int port = 0;
            if (txtProxyPort.Text.Trim() != "" && !int.TryParse(txtProxyPort.Text.Trim(), out port))
            {
                throw new FormatException("Le port du proxy doit être un nombre.");
            }
            if (_configuration == null)
            {
                _configuration = new EPOPClientConfiguration();
            }
            _configuration.EpmsiURL = txtUrl.Text.Trim();
            _configuration.EpmsiUser = txtUser.Text.Trim();
            _configuration.EpmsiPassword = txtPassword.Text;
            _configuration.DirectConnect = true;
            _configuration.UseProxy = chkProxy.Checked;
            _configuration.ProxyHost = txtProxyHost.Text.Trim();
            _configuration.ProxyPort = port;
        }

        /// <summary>
        /// Enregistre Configuration dans le fichier de configuration
        /// </summary>
        public void ConfigurationToFile()
        {
            if (_configuration == null)
            {
                ConfigurationFromScreen();
            }
            _configuration.SaveToFile();
        }

        private void ConfigurationToScreen()
        {
            txtUrl.Text = _configuration.EpmsiURL;
            txtUser.Text = _configuration.EpmsiUser;
            txtPassword.Text = _configuration.EpmsiPassword;
            chkProxy.Checked = _configuration.UseProxy;
            txtProxyHost.Text = _configuration.ProxyHost;
            txtProxyPort.Text = _configuration.ProxyPort > 0 ? _configuration.ProxyPort.ToString() : "";
            chkProxy_CheckedChanged(null, EventArgs.Empty);
        }
        #endregion

        #region Evenements
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (_configuration == null && !DesignMode)
            {
                EPOPClientConfiguration configuration = new EPOPClientConfiguration();
                configuration.LoadFromFile();
                Configuration = configuration;
            }
        }

        private void btParcourir_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dialogue = new FolderBrowserDialog())
            {
                dialogue.Description = "Sélectionnez le dossier de la plateforme";
                if (Directory.Exists(Plateforme.Chemin(txtUrl.Text)))
                {
                    dialogue.SelectedPath = Plateforme.Chemin(txtUrl.Text);
                }
                if (dialogue.ShowDialog(this) == DialogResult.OK)
                {
                    txtUrl.Text = dialogue.SelectedPath;
                }
            }
        }

        private void chkProxy_CheckedChanged(object sender, EventArgs e)
        {
            txtProxyHost.Enabled = chkProxy.Checked;
            txtProxyPort.Enabled = chkProxy.Checked;
        }
        #endregion

        #region Code généré par le Concepteur Windows Form
        private void InitializeComponent()
        {
            this.lblUrl = new System.Windows.Forms.Label();
            this.txtUrl = new System.Windows.Forms.TextBox();
            this.btParcourir = new System.Windows.Forms.Button();
            this.lblUser = new System.Windows.Forms.Label();
            this.txtUser = new System.Windows.Forms.TextBox();
            this.lblPassword = new System.Windows.Forms.Label();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.chkProxy = new System.Windows.Forms.CheckBox();
            this.lblProxyHost = new System.Windows.Forms.Label();
            this.txtProxyHost = new System.Windows.Forms.TextBox();
            this.lblProxyPort = new System.Windows.Forms.Label();
            this.txtProxyPort = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // lblUrl
            // 
            this.lblUrl.AutoSize = true;
            this.lblUrl.Location = new System.Drawing.Point(3, 8);
            this.lblUrl.Name = "lblUrl";
            this.lblUrl.TabIndex = 0;
            this.lblUrl.Text = "Plateforme (dossier) :";
            // 
            // txtUrl
            // 
            this.txtUrl.Location = new System.Drawing.Point(140, 5);
            this.txtUrl.Name = "txtUrl";
            this.txtUrl.Size = new System.Drawing.Size(300, 21);
            this.txtUrl.TabIndex = 1;
            // 
            // btParcourir
            // 
            this.btParcourir.Location = new System.Drawing.Point(446, 4);
            this.btParcourir.Name = "btParcourir";
            this.btParcourir.Size = new System.Drawing.Size(30, 23);
            this.btParcourir.TabIndex = 2;
            this.btParcourir.Text = "...";
            this.btParcourir.UseVisualStyleBackColor = true;
            this.btParcourir.Click += new System.EventHandler(this.btParcourir_Click);
            // 
            // lblUser
            // 
            this.lblUser.AutoSize = true;
            this.lblUser.Location = new System.Drawing.Point(3, 40);
            this.lblUser.Name = "lblUser";
            this.lblUser.TabIndex = 3;
            this.lblUser.Text = "Identifiant :";
            // 
            // txtUser
            // 
            this.txtUser.Location = new System.Drawing.Point(140, 37);
            this.txtUser.Name = "txtUser";
            this.txtUser.Size = new System.Drawing.Size(200, 21);
            this.txtUser.TabIndex = 4;
            // 
            // lblPassword
            // 
            this.lblPassword.AutoSize = true;
            this.lblPassword.Location = new System.Drawing.Point(3, 72);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.TabIndex = 5;
            this.lblPassword.Text = "Mot de passe :";
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new System.Drawing.Point(140, 69);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.Size = new System.Drawing.Size(200, 21);
            this.txtPassword.TabIndex = 6;
            this.txtPassword.UseSystemPasswordChar = true;
            // 
            // chkProxy
            // 
            this.chkProxy.AutoSize = true;
            this.chkProxy.Location = new System.Drawing.Point(6, 106);
            this.chkProxy.Name = "chkProxy";
            this.chkProxy.TabIndex = 7;
            this.chkProxy.Text = "Utiliser un proxy";
            this.chkProxy.UseVisualStyleBackColor = true;
            this.chkProxy.CheckedChanged += new System.EventHandler(this.chkProxy_CheckedChanged);
            // 
            // lblProxyHost
            // 
            this.lblProxyHost.AutoSize = true;
            this.lblProxyHost.Location = new System.Drawing.Point(3, 140);
            this.lblProxyHost.Name = "lblProxyHost";
            this.lblProxyHost.TabIndex = 8;
            this.lblProxyHost.Text = "Adresse du proxy :";
            // 
            // txtProxyHost
            // 
            this.txtProxyHost.Enabled = false;
            this.txtProxyHost.Location = new System.Drawing.Point(140, 137);
            this.txtProxyHost.Name = "txtProxyHost";
            this.txtProxyHost.Size = new System.Drawing.Size(200, 21);
            this.txtProxyHost.TabIndex = 9;
            // 
            // lblProxyPort
            // 
            this.lblProxyPort.AutoSize = true;
            this.lblProxyPort.Location = new System.Drawing.Point(350, 140);
            this.lblProxyPort.Name = "lblProxyPort";
            this.lblProxyPort.TabIndex = 10;
            this.lblProxyPort.Text = "Port :";
            // 
            // txtProxyPort
            // 
            this.txtProxyPort.Enabled = false;
            this.txtProxyPort.Location = new System.Drawing.Point(396, 137);
            this.txtProxyPort.Name = "txtProxyPort";
            this.txtProxyPort.Size = new System.Drawing.Size(80, 21);
            this.txtProxyPort.TabIndex = 11;
            // 
            // ConfigurationInterface
            // 
            this.Controls.Add(this.lblUrl);
            this.Controls.Add(this.txtUrl);
            this.Controls.Add(this.btParcourir);
            this.Controls.Add(this.lblUser);
            this.Controls.Add(this.txtUser);
            this.Controls.Add(this.lblPassword);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.chkProxy);
            this.Controls.Add(this.lblProxyHost);
            this.Controls.Add(this.txtProxyHost);
            this.Controls.Add(this.lblProxyPort);
            this.Controls.Add(this.txtProxyPort);
            this.Name = "ConfigurationInterface";
            this.Size = new System.Drawing.Size(480, 170);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
