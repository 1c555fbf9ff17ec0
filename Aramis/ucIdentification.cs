/*
 * Screen for choosing, creating and loading the current establishment. Load fills the year choices
 * and calls Afficher, which rereads the saved establishments, copies Etat.EtabEnCours into the
 * form, lists its SA and refreshes the title and menu. Selecting or saving goes through
 * RendreCourant, which stores the establishment and makes it current. Importing the ARCAnH file
 * saves the establishment again and revalidates the identification step.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Quatevia.ENCC.AramisBase.Common;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.IHM;
using Quatevia.ENCC.AramisBase.SERVICE;

namespace Quatevia.ENCC.Aramis
{
    /// <summary>
    /// Identification de l'établissement : choix ou création de l'établissement en cours et import de son fichier ARCAnH
    /// </summary>
    public class ucIdentification : ucBase
    {
        /// <summary>
        /// Index i of cbxStatut maps to _statuts[i], so "DGF (public)" is dgf and "OQN (privé)" is
        /// oqn. _identSejours follows the same rule for the three items of cbxIdentSej, so item
        /// order and array order must stay matched.
        /// </summary>
        private static readonly Statut[] _statuts = { Statut.dgf, Statut.oqn };
        private static readonly TypeIdentSejour[] _identSejours = { TypeIdentSejour.NumSejourSSR, TypeIdentSejour.NumAdmin, TypeIdentSejour.NumInterneAramis };

        private EtablissementSrv _srvEtab = new EtablissementSrv();
        private EtapeSrv _srvEtape = new EtapeSrv();
        /// <summary>
        /// Kept parallel to the items of cbxEtablissements: combo index i is _etablissements[i],
        /// and Afficher rebuilds both together.
        /// </summary>
        private List<Etablissement> _etablissements = new List<Etablissement>();

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblTitre;
        private System.Windows.Forms.Label lblEtablissements;
        private System.Windows.Forms.ComboBox cbxEtablissements;
        private System.Windows.Forms.Button btnSelectionner;
        private System.Windows.Forms.GroupBox gbEtablissement;
        private System.Windows.Forms.Label lblFiness;
        private System.Windows.Forms.TextBox txtFiness;
        private System.Windows.Forms.Label lblRaisonSociale;
        private System.Windows.Forms.TextBox txtRaisonSociale;
        private System.Windows.Forms.Label lblStatut;
        private System.Windows.Forms.ComboBox cbxStatut;
        private System.Windows.Forms.Label lblIdentSej;
        private System.Windows.Forms.ComboBox cbxIdentSej;
        private System.Windows.Forms.Label lblAnnee;
        private System.Windows.Forms.ComboBox cbxAnnee;
        private System.Windows.Forms.Button btnEnregistrer;
        private System.Windows.Forms.GroupBox gbArcanh;
        private System.Windows.Forms.TextBox txtFichierArcanh;
        private System.Windows.Forms.Button btnParcourir;
        private System.Windows.Forms.Button btnImporter;
        private System.Windows.Forms.ListBox lstSA;
        private System.Windows.Forms.OpenFileDialog ofdArcanh;

        #region Gestion des évènements
        public ucIdentification()
        {
            this.InitializeComponent();
        }

        private void ucIdentification_Load(object sender, EventArgs e)
        {
            try
            {
                cbxAnnee.Items.Clear();
                // Index 0 is the working year and index 1 is the next year. btnEnregistrer turns
                // the index back into a year by adding it to ANNEE_EN_COURS.
                cbxAnnee.Items.Add(Etat.ANNEE_EN_COURS.ToString());
                cbxAnnee.Items.Add((Etat.ANNEE_EN_COURS + 1) + " (période de test)");
                Afficher();
            }
            catch (Exception ex) { AfficherErreur(ex); }
        }

        private void btnSelectionner_Click(object sender, EventArgs e)
        {
            try
            {
                if (cbxEtablissements.SelectedIndex >= 0)
                {
                    RendreCourant(_etablissements[cbxEtablissements.SelectedIndex]);
                }
            }
            catch (Exception ex) { AfficherErreur(ex); }
        }

        private void btnEnregistrer_Click(object sender, EventArgs e)
        {
            try
            {
                // The FINESS is trimmed and upper-cased before the check and before the lookup of
                // existing records.
                string finess = txtFiness.Text.Trim().ToUpper();
                if (!EtablissementSrv.VerifFiness(finess))
                {
                    throw new AramisInfoException("Le FINESS « " + finess + " » n'est pas valide : il doit compter 9 caractères et se terminer par sa clé de contrôle.", "FINESS invalide");
                }
                // With ANNEE_EN_COURS at 7 and the second item chosen, annee is "8". Afficher
                // always selects index 0 or 1.
                string annee = Convert.ToString(Etat.ANNEE_EN_COURS + cbxAnnee.SelectedIndex);
                Etablissement etab = new Etablissement();
                // A saved record with the same FINESS and year is reused and then overwritten from
                // the form. If several records match, the last one wins.
                foreach (Etablissement existant in _srvEtab.RecupererLesEtablissement())
                {
                    if (existant.FINESS == finess && existant.Annee == annee)
                    {
                        etab = existant;
                    }
                }
                etab.Annee = annee;
                etab.FINESS = finess;
                etab.RaisonSociale = txtRaisonSociale.Text.Trim();
                // Afficher sets both indexes to at least 0, so these array lookups stay in range.
                etab.Statut = _statuts[cbxStatut.SelectedIndex];
                etab.IdentSej = _identSejours[cbxIdentSej.SelectedIndex];
                RendreCourant(etab);
            }
            catch (Exception ex) { AfficherErreur(ex); }
        }

        private void btnParcourir_Click(object sender, EventArgs e)
        {
            if (ofdArcanh.ShowDialog() == DialogResult.OK)
            {
                txtFichierArcanh.Text = ofdArcanh.FileName;
            }
        }

        private void btnImporter_Click(object sender, EventArgs e)
        {
            // The wait cursor is put back in finally, even when a step throws.
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                // Order: import, save EtabEnCours, devalidate and then validate A_IDENT_ETAB, and
                // redraw last so the form and menu show the new state. An exception at any call
                // skips the remaining steps.
                new ImporterSrv().ImportArcanH(txtFichierArcanh.Text.Trim());
                _srvEtab.Enregistrer(Etat.EtabEnCours);
                _srvEtape.DevaliderEtapeImportPMSIOUArcanh(EnumEtape.A_IDENT_ETAB);
                _srvEtape.ValiderEtape(EnumEtape.A_IDENT_ETAB);
                Afficher();
            }
            catch (Exception ex) { AfficherErreur(ex); }
            finally { Cursor.Current = Cursors.Default; }
        }
        #endregion

        #region Méthodes privées
        /// <summary>
        /// Enregistre l'établissement comme établissement en cours et ouvre sa base ;
        /// tant que son fichier ARCAnH n'est pas importé les étapes suivantes restent fermées
        /// </summary>
        private void RendreCourant(Etablissement etab)
        {
            _srvEtab.Enregistrer(etab, true);
            Etat.EtabEnCours = etab;
            if (string.IsNullOrEmpty(etab.FichierParam))
            {
                _srvEtape.DevaliderEtapeImportPMSIOUArcanh(EnumEtape.A_IDENT_ETAB);
            }
            Afficher();
        }

        /// <summary>
        /// Affiche les établissements enregistrés, l'établissement en cours et ses SA ; met à jour le titre et le menu
        /// </summary>
        private void Afficher()
        {
            Etablissement etab = Etat.EtabEnCours;
            // An empty FINESS means no establishment is current: the ARCAnH buttons stay disabled
            // and the SA list stays empty.
            bool avecEtab = !string.IsNullOrEmpty(etab.FINESS);

            _etablissements = new List<Etablissement>(_srvEtab.RecupererLesEtablissement());
            cbxEtablissements.Items.Clear();
            foreach (Etablissement item in _etablissements)
            {
                cbxEtablissements.Items.Add(item.FINESS + " - " + item.RaisonSociale + " - " + item.Annee);
                // Items.Clear resets the selection to -1, so if nothing matches on FINESS and
                // year, no establishment is selected.
                if (avecEtab && item.FINESS == etab.FINESS && item.Annee == etab.Annee)
                {
                    cbxEtablissements.SelectedIndex = cbxEtablissements.Items.Count - 1;
                }
            }

            txtFiness.Text = etab.FINESS;
            txtRaisonSociale.Text = etab.RaisonSociale;
            // IndexOf returns -1 for a value missing from the array, and Math.Max turns that into
            // the first item.
            cbxStatut.SelectedIndex = Math.Max(0, Array.IndexOf(_statuts, etab.Statut));
            cbxIdentSej.SelectedIndex = Math.Max(0, Array.IndexOf(_identSejours, etab.IdentSej));
            // Any year other than ANNEE_EN_COURS + 1 selects index 0, including years outside the
            // two choices.
            cbxAnnee.SelectedIndex = etab.Annee == Convert.ToString(Etat.ANNEE_EN_COURS + 1) ? 1 : 0;
            txtFichierArcanh.Text = etab.FichierParam;
            btnImporter.Enabled = avecEtab;
            btnParcourir.Enabled = avecEtab;

            lstSA.Items.Clear();
            if (avecEtab)
            {
                foreach (SA sa in new SaSrv().RecupererTouteSA())
                {
                    lstSA.Items.Add(sa.Numero + "  " + sa.Nom + "  (" + sa.Type + ")");
                }
            }
            // The path box turns light green only when an establishment is set and its
            // A_IDENT_ETAB step is valid.
            bool valide = avecEtab && _srvEtape.RecupererEtape(EnumEtape.A_IDENT_ETAB).Valide;
            txtFichierArcanh.BackColor = valide ? System.Drawing.Color.FromArgb(192, 255, 192) : System.Drawing.Color.White;

            // The title is refreshed only when FormulairePrincipal is a frmAramisBase. The menu is
            // refreshed in every case.
            frmAramisBase formulaire = FormulairePrincipal as frmAramisBase;
            if (formulaire != null)
            {
                formulaire.MAJ_InfoTitre();
            }
            TreeViewMenu.GetInstance().GererAffichageMenu();
        }
        #endregion

        #region Code généré par le Concepteur de composants
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblTitre = new System.Windows.Forms.Label();
            this.lblEtablissements = new System.Windows.Forms.Label();
            this.cbxEtablissements = new System.Windows.Forms.ComboBox();
            this.btnSelectionner = new System.Windows.Forms.Button();
            this.gbEtablissement = new System.Windows.Forms.GroupBox();
            this.lblFiness = new System.Windows.Forms.Label();
            this.txtFiness = new System.Windows.Forms.TextBox();
            this.lblRaisonSociale = new System.Windows.Forms.Label();
            this.txtRaisonSociale = new System.Windows.Forms.TextBox();
            this.lblStatut = new System.Windows.Forms.Label();
            this.cbxStatut = new System.Windows.Forms.ComboBox();
            this.lblIdentSej = new System.Windows.Forms.Label();
            this.cbxIdentSej = new System.Windows.Forms.ComboBox();
            this.lblAnnee = new System.Windows.Forms.Label();
            this.cbxAnnee = new System.Windows.Forms.ComboBox();
            this.btnEnregistrer = new System.Windows.Forms.Button();
            this.gbArcanh = new System.Windows.Forms.GroupBox();
            this.txtFichierArcanh = new System.Windows.Forms.TextBox();
            this.btnParcourir = new System.Windows.Forms.Button();
            this.btnImporter = new System.Windows.Forms.Button();
            this.lstSA = new System.Windows.Forms.ListBox();
            this.ofdArcanh = new System.Windows.Forms.OpenFileDialog();
            this.gbEtablissement.SuspendLayout();
            this.gbArcanh.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblTitre
            // 
            this.lblTitre.AutoSize = true;
            this.lblTitre.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.lblTitre.Location = new System.Drawing.Point(8, 8);
            this.lblTitre.Name = "lblTitre";
            this.lblTitre.Text = "Identification de l'établissement";
            // 
            // lblEtablissements
            // 
            this.lblEtablissements.AutoSize = true;
            this.lblEtablissements.Location = new System.Drawing.Point(8, 40);
            this.lblEtablissements.Name = "lblEtablissements";
            this.lblEtablissements.Text = "Etablissements enregistrés :";
            // 
            // cbxEtablissements
            // 
            this.cbxEtablissements.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxEtablissements.Location = new System.Drawing.Point(8, 58);
            this.cbxEtablissements.Name = "cbxEtablissements";
            this.cbxEtablissements.Size = new System.Drawing.Size(280, 21);
            this.cbxEtablissements.TabIndex = 0;
            // 
            // btnSelectionner
            // 
            this.btnSelectionner.Location = new System.Drawing.Point(294, 57);
            this.btnSelectionner.Name = "btnSelectionner";
            this.btnSelectionner.Size = new System.Drawing.Size(90, 23);
            this.btnSelectionner.TabIndex = 1;
            this.btnSelectionner.Text = "&Sélectionner";
            this.btnSelectionner.UseVisualStyleBackColor = true;
            this.btnSelectionner.Click += new System.EventHandler(this.btnSelectionner_Click);
            // 
            // gbEtablissement
            // 
            this.gbEtablissement.Controls.Add(this.lblFiness);
            this.gbEtablissement.Controls.Add(this.txtFiness);
            this.gbEtablissement.Controls.Add(this.lblRaisonSociale);
            this.gbEtablissement.Controls.Add(this.txtRaisonSociale);
            this.gbEtablissement.Controls.Add(this.lblStatut);
            this.gbEtablissement.Controls.Add(this.cbxStatut);
            this.gbEtablissement.Controls.Add(this.lblIdentSej);
            this.gbEtablissement.Controls.Add(this.cbxIdentSej);
            this.gbEtablissement.Controls.Add(this.lblAnnee);
            this.gbEtablissement.Controls.Add(this.cbxAnnee);
            this.gbEtablissement.Controls.Add(this.btnEnregistrer);
            this.gbEtablissement.Location = new System.Drawing.Point(8, 92);
            this.gbEtablissement.Name = "gbEtablissement";
            this.gbEtablissement.Size = new System.Drawing.Size(376, 180);
            this.gbEtablissement.TabIndex = 2;
            this.gbEtablissement.TabStop = false;
            this.gbEtablissement.Text = "Etablissement";
            // 
            // lblFiness
            // 
            this.lblFiness.AutoSize = true;
            this.lblFiness.Location = new System.Drawing.Point(8, 24);
            this.lblFiness.Name = "lblFiness";
            this.lblFiness.Text = "FINESS";
            // 
            // txtFiness
            // 
            this.txtFiness.Location = new System.Drawing.Point(120, 21);
            this.txtFiness.MaxLength = 9;
            this.txtFiness.Name = "txtFiness";
            this.txtFiness.Size = new System.Drawing.Size(100, 20);
            this.txtFiness.TabIndex = 0;
            // 
            // lblRaisonSociale
            // 
            this.lblRaisonSociale.AutoSize = true;
            this.lblRaisonSociale.Location = new System.Drawing.Point(8, 51);
            this.lblRaisonSociale.Name = "lblRaisonSociale";
            this.lblRaisonSociale.Text = "Raison sociale";
            // 
            // txtRaisonSociale
            // 
            this.txtRaisonSociale.Location = new System.Drawing.Point(120, 48);
            this.txtRaisonSociale.Name = "txtRaisonSociale";
            this.txtRaisonSociale.Size = new System.Drawing.Size(246, 20);
            this.txtRaisonSociale.TabIndex = 1;
            // 
            // lblStatut
            // 
            this.lblStatut.AutoSize = true;
            this.lblStatut.Location = new System.Drawing.Point(8, 78);
            this.lblStatut.Name = "lblStatut";
            this.lblStatut.Text = "Statut";
            // 
            // cbxStatut
            // 
            this.cbxStatut.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxStatut.Items.AddRange(new object[] {
            "DGF (public)",
            "OQN (privé)"});
            this.cbxStatut.Location = new System.Drawing.Point(120, 75);
            this.cbxStatut.Name = "cbxStatut";
            this.cbxStatut.Size = new System.Drawing.Size(246, 21);
            this.cbxStatut.TabIndex = 2;
            // 
            // lblIdentSej
            // 
            this.lblIdentSej.AutoSize = true;
            this.lblIdentSej.Location = new System.Drawing.Point(8, 105);
            this.lblIdentSej.Name = "lblIdentSej";
            this.lblIdentSej.Text = "Numéro de séjour";
            // 
            // cbxIdentSej
            // 
            this.cbxIdentSej.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxIdentSej.Items.AddRange(new object[] {
            "Numéro de séjour SSR",
            "Numéro administratif de séjour",
            "Numéro de séjour interne"});
            this.cbxIdentSej.Location = new System.Drawing.Point(120, 102);
            this.cbxIdentSej.Name = "cbxIdentSej";
            this.cbxIdentSej.Size = new System.Drawing.Size(246, 21);
            this.cbxIdentSej.TabIndex = 3;
            // 
            // lblAnnee
            // 
            this.lblAnnee.AutoSize = true;
            this.lblAnnee.Location = new System.Drawing.Point(8, 132);
            this.lblAnnee.Name = "lblAnnee";
            this.lblAnnee.Text = "Année";
            // 
            // cbxAnnee
            // 
            this.cbxAnnee.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxAnnee.Location = new System.Drawing.Point(120, 129);
            this.cbxAnnee.Name = "cbxAnnee";
            this.cbxAnnee.Size = new System.Drawing.Size(150, 21);
            this.cbxAnnee.TabIndex = 4;
            // 
            // btnEnregistrer
            // 
            this.btnEnregistrer.Location = new System.Drawing.Point(276, 150);
            this.btnEnregistrer.Name = "btnEnregistrer";
            this.btnEnregistrer.Size = new System.Drawing.Size(90, 23);
            this.btnEnregistrer.TabIndex = 5;
            this.btnEnregistrer.Text = "&Enregistrer";
            this.btnEnregistrer.UseVisualStyleBackColor = true;
            this.btnEnregistrer.Click += new System.EventHandler(this.btnEnregistrer_Click);
            // 
            // gbArcanh
            // 
            this.gbArcanh.Controls.Add(this.txtFichierArcanh);
            this.gbArcanh.Controls.Add(this.btnParcourir);
            this.gbArcanh.Controls.Add(this.btnImporter);
            this.gbArcanh.Controls.Add(this.lstSA);
            this.gbArcanh.Location = new System.Drawing.Point(8, 280);
            this.gbArcanh.Name = "gbArcanh";
            this.gbArcanh.Size = new System.Drawing.Size(376, 190);
            this.gbArcanh.TabIndex = 3;
            this.gbArcanh.TabStop = false;
            this.gbArcanh.Text = "Fichier ARCAnH";
            // 
            // txtFichierArcanh
            // 
            this.txtFichierArcanh.Location = new System.Drawing.Point(8, 21);
            this.txtFichierArcanh.Name = "txtFichierArcanh";
            this.txtFichierArcanh.Size = new System.Drawing.Size(324, 20);
            this.txtFichierArcanh.TabIndex = 0;
            // 
            // btnParcourir
            // 
            this.btnParcourir.Location = new System.Drawing.Point(336, 20);
            this.btnParcourir.Name = "btnParcourir";
            this.btnParcourir.Size = new System.Drawing.Size(30, 23);
            this.btnParcourir.TabIndex = 1;
            this.btnParcourir.Text = "...";
            this.btnParcourir.UseVisualStyleBackColor = true;
            this.btnParcourir.Click += new System.EventHandler(this.btnParcourir_Click);
            // 
            // btnImporter
            // 
            this.btnImporter.Location = new System.Drawing.Point(276, 47);
            this.btnImporter.Name = "btnImporter";
            this.btnImporter.Size = new System.Drawing.Size(90, 23);
            this.btnImporter.TabIndex = 2;
            this.btnImporter.Text = "&Importer";
            this.btnImporter.UseVisualStyleBackColor = true;
            this.btnImporter.Click += new System.EventHandler(this.btnImporter_Click);
            // 
            // lstSA
            // 
            this.lstSA.Location = new System.Drawing.Point(8, 76);
            this.lstSA.Name = "lstSA";
            this.lstSA.Size = new System.Drawing.Size(358, 108);
            this.lstSA.TabIndex = 3;
            // 
            // ofdArcanh
            // 
            this.ofdArcanh.Filter = "Fichier ARCAnH (*.zip)|*.zip|Tous les fichiers (*.*)|*.*";
            this.ofdArcanh.Title = "Fichier ARCAnH de l'établissement";
            // 
            // ucIdentification
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblTitre);
            this.Controls.Add(this.lblEtablissements);
            this.Controls.Add(this.cbxEtablissements);
            this.Controls.Add(this.btnSelectionner);
            this.Controls.Add(this.gbEtablissement);
            this.Controls.Add(this.gbArcanh);
            this.Name = "ucIdentification";
            this.Size = new System.Drawing.Size(392, 478);
            this.Load += new System.EventHandler(this.ucIdentification_Load);
            this.gbEtablissement.ResumeLayout(false);
            this.gbEtablissement.PerformLayout();
            this.gbArcanh.ResumeLayout(false);
            this.gbArcanh.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
