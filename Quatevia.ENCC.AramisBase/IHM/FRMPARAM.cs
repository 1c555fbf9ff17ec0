/*
 * Settings form for the platform connection configuration; accounts whose upper-cased Windows name
 * starts with the tested prefix can also pick the PMSI environment and run a database maintenance
 * import. The constructor reads the stored environment through the shared ParamSrv instance and
 * checks the matching radio button, and the close button writes the checked choice back through
 * the same instance. The maintenance button unpacks a chosen archive into a working folder. It
 * runs its req_etab script against each establishment database, attached in turn to the main base,
 * then runs req_main on the main base and exits the application.
 */
using System;
using System.Windows.Forms;
using Quatevia.ePMSI.UI;
using System.Security.Principal;
using Quatevia.ENCC.AramisBase.SERVICE;
using System.IO;
namespace Quatevia.ENCC.AramisBase.IHM
{
    public class frmParam : frmBase
    {
        #region Controles
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox gbEpop;
        private System.Windows.Forms.Button btEnregistrer;
        private ePMSI.UI.ConfigurationInterface Config;
        private System.Windows.Forms.GroupBox gbRepertoire;
        private Quatevia.Outils.ParamRep.ucParamRep ucParamRep1; 
        private System.Windows.Forms.Button btFermer;
        private GroupBox gbParamEnvPMSI;
        private RadioButton rbEnvirDEVEL;
        private RadioButton rbEnvirVALID;
        private RadioButton rbEnvirPROD;
        private Button btnMaintencanceBDD;
        #endregion

        /// <summary>
        /// Shared by the constructor, which reads the environment, and btFermer_Click, which writes
        /// it, so the value makes its round trip through one service object.
        /// </summary>
        private ParamSrv _paramsrv = new ParamSrv();

        #region constructor
        public frmParam()
        {
            InitializeComponent();
            // The name is upper-cased before the prefix test, so the account name matches in any
            // letter case.
            System.Security.Principal.WindowsIdentity _monutilisateur = System.Security.Principal.WindowsIdentity.GetCurrent();
            // Dans le paramétrage, si l'utilisateur est un ADMIN QUATEVIA les paramètres d'environnement sont visibles
            if (!(_monutilisateur.Name.ToUpper().StartsWith("QUATEVIA")))
            {
                // Other users get PROD forced on, so closing the form always stores the empty
                // string, the PROD case, even though the group is hidden.
                rbEnvirPROD.Checked = true;
                gbParamEnvPMSI.Visible =false;
                btnMaintencanceBDD.Visible = false;
            } 
            else
            {
                gbParamEnvPMSI.Visible = true;
                // Any stored value other than DEVEL or VALID, including an empty string, falls
                // through to PROD.
                string _environnementPMSI = _paramsrv.ObtenirEnvironnementPMSI();
                if (_environnementPMSI == "DEVEL")
                {
                    rbEnvirDEVEL.Checked = true;
                }
                else if (_environnementPMSI == "VALID")
                {
                    rbEnvirVALID.Checked = true;

                }
                else
                    rbEnvirPROD.Checked = true;
            }
            // The identity is disposed here because only its name was needed.
            _monutilisateur.Dispose();
            
        }
        #endregion
    

        #region evenements
        /// <summary>
        /// PROD is saved as an empty string rather than a name; the constructor reads it back as
        /// PROD through its fallback branch.
        /// </summary>
        private void btFermer_Click(object sender, EventArgs e)
        {
            //sauve paramétrage
            if (rbEnvirDEVEL.Checked)
            {
                _paramsrv.EnregistrerEnvironnementPMSI("DEVEL");
            }
            else if (rbEnvirVALID.Checked)
            {
                _paramsrv.EnregistrerEnvironnementPMSI("VALID");

            }
            else
                _paramsrv.EnregistrerEnvironnementPMSI("");

            //fermeture
            Close();
        }

        private void btEnregistrer_Click(object sender, EventArgs e)
        {
            //enregistre la configuration saisie
            try
            {
                // The screen values are copied into the configuration object first, so the file
                // receives what was typed.
                Config.ConfigurationFromScreen();
                Config.ConfigurationToFile();
            }
            catch (Exception ex)
            {
                // A failure in either step is shown to the user under this title instead of
                // propagating.
                AfficherErreur(ex, "Paramétrage de connexion à la plateforme");
            }
        }

        private void btnMaintencanceBDD_Click(object sender, EventArgs e)
        {
            //Sélection du fichier de maintenance des base de données
            // fichier avec suffixe fix_quatevia qui contient des requetes de mise a jour a parcourir dans chaque éstablissemnt
            OpenFileDialog _opffileZipImport = new OpenFileDialog();
            _opffileZipImport.Title = "Fichier de maintenance QUATEVIA";
            _opffileZipImport.Filter = "*.fix_quatevia|*.fix_quatevia";
            if (_opffileZipImport.ShowDialog(this) == DialogResult.OK)
            {
                string _fichierdezipper = _opffileZipImport.FileName;
                // dézip 
                string _repecible = Etat.CheminTravail + @"Maintenance\";
                // The working folder is deleted and recreated, so files left by an earlier import
                // cannot mix with this archive's contents.
                if (Directory.Exists(_repecible))
                {
                    // efface tous les fichiers de travail si existent
                    Directory.Delete(_repecible, true);
                }
                Directory.CreateDirectory(_repecible);
                Quatevia.Outils.ZipLib.QuateviaZipNetLib _atihzipnet = new Quatevia.Outils.ZipLib.QuateviaZipNetLib();
                _atihzipnet.OutputFolder = _repecible;
                _atihzipnet.ZipFileName = _fichierdezipper;
                _atihzipnet.Password = "<ZIP_PASSWORD>";
                _atihzipnet.Unzip();

                // parcours tous les établissements en local pour exécuter les fichiers
                // les fichiers req_etab contiennent des requetes SQL à exécuter sur chaque établissement (parcourt des établissements de l'utilisateur)
                // les fichiers req_main contiennent des requetes SQL à exécuter sur la base générale
                string _fichierainclureetab = _repecible + "req_etab";
                StreamReader _str2 = null;
                try
                {
                    // A missing req_etab file is not an error; the per-establishment pass is
                    // simply skipped.
                    if (File.Exists(_fichierainclureetab))
                    {
                        _str2 = new StreamReader(_fichierainclureetab);
                        // The whole script is read once and reused for every establishment.
                        string _stream = _str2.ReadToEnd();
                        EtablissementSrv _etabsrv = new EtablissementSrv();
                        foreach (var _etab in _etabsrv.RecupererLesEtablissement())
                        {
                            // The parts are joined as they are, so CheminEtablissement must end
                            // with a separator: C:\E1\ with FINESS 123 gives
                            // C:\E1\BD\Data_123.sq3.
                            string fichierpmsi = _etab.CheminEtablissement + @"BD"
                                + @"\Data_" + _etab.FINESS + ".sq3";

                            // Establishments without a database file are skipped silently.
                            if (File.Exists(fichierpmsi))
                            {
                                string _attachEtab;
                                // Single quotes in the path are doubled so it stays a valid SQL
                                // string literal; on Windows the separator replacement leaves the
                                // path unchanged.
                                _attachEtab = "attach '" + fichierpmsi.Replace('\\', Path.DirectorySeparatorChar).Replace("'", "''") + "' as B2; ";

                                // The script runs with the establishment base attached under the
                                // alias B2 so its statements can reach B2 tables, and the detach
                                // frees the alias for the next establishment.
                                Etat.BaseMain.ExecuterRequete(_attachEtab + _stream + "; detach B2;");
                            }
                        }

                    }
                }
                finally
                {
                    // The reader is closed even if a request throws; such an exception still
                    // propagates and skips req_main and the exit.
                    if (_str2 != null)
                        _str2.Close();
                }

                string _fichierainclure = _repecible + "req_main";
                // Reset so the second finally block closes only a reader opened for req_main.
                _str2 = null;
                try
                {
                    if (File.Exists(_fichierainclure))
                    {
                        _str2 = new StreamReader(_fichierainclure);
                        string _stream = _str2.ReadToEnd();
                        // req_main runs only after every establishment has been processed.
                        Etat.BaseMain.ExecuterRequete(_stream);
                    }
                }
                finally
                {
                    if (_str2 != null)
                        _str2.Close();
                }


                MessageBox.Show("Le fichier de maintenance a été traité. L'application doir se fermer pour finaliser la mise à jour.");
                Application.Exit();
            }
            // Reached both on cancel and after a completed import.
            _opffileZipImport.Dispose();
        }
        #endregion

        #region code genere
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Code généré par le Concepteur Windows Form

        /// <summary>
        /// Méthode requise pour la prise en charge du concepteur - ne modifiez pas
        /// le contenu de cette méthode avec l'éditeur de code.
        /// </summary>
        private void InitializeComponent()
        {
            this.gbEpop = new System.Windows.Forms.GroupBox();
            this.btEnregistrer = new System.Windows.Forms.Button();
            this.Config = new Quatevia.ePMSI.UI.ConfigurationInterface();
            this.gbRepertoire = new System.Windows.Forms.GroupBox();
            this.ucParamRep1 = new Quatevia.Outils.ParamRep.ucParamRep();
            this.btFermer = new System.Windows.Forms.Button();
            this.gbParamEnvPMSI = new System.Windows.Forms.GroupBox();
            this.rbEnvirDEVEL = new System.Windows.Forms.RadioButton();
            this.rbEnvirVALID = new System.Windows.Forms.RadioButton();
            this.rbEnvirPROD = new System.Windows.Forms.RadioButton();
            this.btnMaintencanceBDD = new System.Windows.Forms.Button();
            this.gbEpop.SuspendLayout();
            this.gbRepertoire.SuspendLayout();
            this.gbParamEnvPMSI.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbEpop
            // 
            this.gbEpop.Controls.Add(this.btEnregistrer);
            this.gbEpop.Controls.Add(this.Config);
            this.gbEpop.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.gbEpop.Location = new System.Drawing.Point(7, 157);
            this.gbEpop.Name = "gbEpop";
            this.gbEpop.Size = new System.Drawing.Size(499, 298);
            this.gbEpop.TabIndex = 4;
            this.gbEpop.TabStop = false;
            this.gbEpop.Text = " Paramètres de connexion à la plateforme ";
            // 
            // btEnregistrer
            // 
            this.btEnregistrer.Location = new System.Drawing.Point(405, 254);
            this.btEnregistrer.Name = "btEnregistrer";
            this.btEnregistrer.Size = new System.Drawing.Size(88, 23);
            this.btEnregistrer.TabIndex = 3;
            this.btEnregistrer.Text = "&Enregistrer";
            this.btEnregistrer.UseVisualStyleBackColor = true;
            this.btEnregistrer.Click += new System.EventHandler(this.btEnregistrer_Click);
            // 
            // Config
            // 
            this.Config.BackColor = System.Drawing.Color.Transparent;
            this.Config.Configuration = null;
            this.Config.Location = new System.Drawing.Point(6, 16);
            this.Config.Name = "Config";
            this.Config.Size = new System.Drawing.Size(644, 261);
            this.Config.TabIndex = 0;
            // 
            // gbRepertoire
            // 
            this.gbRepertoire.Controls.Add(this.ucParamRep1);
            this.gbRepertoire.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.gbRepertoire.Location = new System.Drawing.Point(7, 12);
            this.gbRepertoire.Name = "gbRepertoire";
            this.gbRepertoire.Size = new System.Drawing.Size(755, 125);
            this.gbRepertoire.TabIndex = 6;
            this.gbRepertoire.TabStop = false;
            this.gbRepertoire.Text = "Paramétrage du repertoire de données";
            // 
            // ucParamRep1
            // 
            this.ucParamRep1.BackColor = System.Drawing.Color.Transparent;
            this.ucParamRep1.Location = new System.Drawing.Point(6, 19);
            this.ucParamRep1.Name = "ucParamRep1";
            this.ucParamRep1.Size = new System.Drawing.Size(736, 99);
            this.ucParamRep1.TabIndex = 6;
            // 
            // btFermer
            // 
            this.btFermer.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.btFermer.ForeColor = System.Drawing.Color.MidnightBlue;
            this.btFermer.Location = new System.Drawing.Point(306, 475);
            this.btFermer.Name = "btFermer";
            this.btFermer.Size = new System.Drawing.Size(120, 22);
            this.btFermer.TabIndex = 7;
            this.btFermer.Text = "Fermer";
            this.btFermer.UseVisualStyleBackColor = true;
            this.btFermer.Click += new System.EventHandler(this.btFermer_Click);
            // 
            // gbParamEnvPMSI
            // 
            this.gbParamEnvPMSI.Controls.Add(this.rbEnvirDEVEL);
            this.gbParamEnvPMSI.Controls.Add(this.rbEnvirVALID);
            this.gbParamEnvPMSI.Controls.Add(this.rbEnvirPROD);
            this.gbParamEnvPMSI.Location = new System.Drawing.Point(536, 157);
            this.gbParamEnvPMSI.Name = "gbParamEnvPMSI";
            this.gbParamEnvPMSI.Size = new System.Drawing.Size(198, 105);
            this.gbParamEnvPMSI.TabIndex = 8;
            this.gbParamEnvPMSI.TabStop = false;
            this.gbParamEnvPMSI.Text = "Environnement PMSI (visible si QUATEVIA)";
            // 
            // rbEnvirDEVEL
            // 
            this.rbEnvirDEVEL.AutoSize = true;
            this.rbEnvirDEVEL.Location = new System.Drawing.Point(34, 72);
            this.rbEnvirDEVEL.Name = "rbEnvirDEVEL";
            this.rbEnvirDEVEL.Size = new System.Drawing.Size(60, 17);
            this.rbEnvirDEVEL.TabIndex = 2;
            this.rbEnvirDEVEL.TabStop = true;
            this.rbEnvirDEVEL.Text = "DEVEL";
            this.rbEnvirDEVEL.UseVisualStyleBackColor = true;
            // 
            // rbEnvirVALID
            // 
            this.rbEnvirVALID.AutoSize = true;
            this.rbEnvirVALID.Location = new System.Drawing.Point(34, 49);
            this.rbEnvirVALID.Name = "rbEnvirVALID";
            this.rbEnvirVALID.Size = new System.Drawing.Size(56, 17);
            this.rbEnvirVALID.TabIndex = 1;
            this.rbEnvirVALID.TabStop = true;
            this.rbEnvirVALID.Text = "VALID";
            this.rbEnvirVALID.UseVisualStyleBackColor = true;
            // 
            // rbEnvirPROD
            // 
            this.rbEnvirPROD.AutoSize = true;
            this.rbEnvirPROD.Location = new System.Drawing.Point(34, 26);
            this.rbEnvirPROD.Name = "rbEnvirPROD";
            this.rbEnvirPROD.Size = new System.Drawing.Size(56, 17);
            this.rbEnvirPROD.TabIndex = 0;
            this.rbEnvirPROD.TabStop = true;
            this.rbEnvirPROD.Text = "PROD";
            this.rbEnvirPROD.UseVisualStyleBackColor = true;
            // 
            // btnMaintencanceBDD
            // 
            this.btnMaintencanceBDD.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.btnMaintencanceBDD.ForeColor = System.Drawing.Color.MidnightBlue;
            this.btnMaintencanceBDD.Location = new System.Drawing.Point(597, 268);
            this.btnMaintencanceBDD.Name = "btnMaintencanceBDD";
            this.btnMaintencanceBDD.Size = new System.Drawing.Size(137, 55);
            this.btnMaintencanceBDD.TabIndex = 9;
            this.btnMaintencanceBDD.Text = "Import fichier maintencance  TEST";
            this.btnMaintencanceBDD.UseVisualStyleBackColor = true;
            this.btnMaintencanceBDD.Click += new System.EventHandler(this.btnMaintencanceBDD_Click);
            // 
            // frmParam
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(774, 509);
            this.Controls.Add(this.btnMaintencanceBDD);
            this.Controls.Add(this.gbParamEnvPMSI);
            this.Controls.Add(this.btFermer);
            this.Controls.Add(this.gbRepertoire);
            this.Controls.Add(this.gbEpop);
            this.Name = "frmParam";
            this.Text = "Paramétrage de l\'application";
            this.gbEpop.ResumeLayout(false);
            this.gbRepertoire.ResumeLayout(false);
            this.gbParamEnvPMSI.ResumeLayout(false);
            this.gbParamEnvPMSI.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
        #endregion
    
    }
}
