/*
 * Shows one import row for each expected input file and sends each import to the control service
 * for that file. The constructor walks the initial import list, skips file 1 and any file whose
 * status is neither dgfoqn nor the current establishment's, and stacks a ucImportFichier for each
 * remaining file in the scrolling panel. Each row's import callback runs the matching control and
 * stores the HTML and CSV report names on the row. Its cancel callback re-evaluates the file step
 * through GererEtapeApresControles.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Quatevia.ENCC.Aramis.Service;
using Quatevia.ENCC.AramisBase.COMMON;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.IHM;
using Quatevia.ENCC.AramisBase.SERVICE;

namespace Quatevia.ENCC.Aramis
{
    /// <summary>
    /// Fichiers d'entrée 0 et 2 à 13 : un import par fichier attendu pour le statut de l'établissement
    /// </summary>
    public class ucFichiersEntree : ucBase
    {
        #region Variables
        private FichierImportSrv _srvFicImport = new FichierImportSrv();
        private EtapeSrv _srvEtape = new EtapeSrv();
        private string _repTrav;
        #endregion

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel pnlFichiers;

        #region Constructeur
        public ucFichiersEntree()
        {
            InitializeComponent();

            // The working folder is read once here, so a later change to the current
            // establishment's path does not reach this control.
            _repTrav = Etat.EtabEnCours.CheminFichiers;
            // Rows are stacked from y = 3 with a 6-pixel gap, so rows 40 pixels high sit at 3, 49
            // and 95.
            int y = 3;
            foreach (FichierImport fichier in _srvFicImport.ListeFichierImportInitial())
            {
                // Keeps only files shared by both statuses (dgfoqn) or matching the
                // establishment's status. File 1 is always skipped.
                if (fichier.Id == 1 || (fichier.StatutFichier != Statut.dgfoqn && fichier.StatutFichier != Etat.EtabEnCours.Statut))
                {
                    continue;
                }
                ucImportFichier ifFichier = new ucImportFichier();
                ifFichier.TitreFichier = fichier.TitreFichier;
                ifFichier.FichierObligatoire = fichier.AImporter;
                // The row gets the stored record fetched by Id rather than the list item, and that
                // record's saved path fills the text box.
                ifFichier.FicImport = _srvFicImport.RecupererFichierImportParId(fichier.Id);
                ifFichier.CheminTextBox = ifFichier.FicImport.CheminFichier;
                ifFichier.EtapeEnCours = EnumEtape.F_FICHIER;
                ifFichier.TitreRapport = "Rapport " + fichier.TitreFichier;
                // The lambda captures this row, so each row's import works on its own file and
                // path.
                ifFichier.MethodeImport = () => ImporterFichier(ifFichier);
                ifFichier.MethodeAnnulerFichier = GererEtapeApresControles;
                ifFichier.Location = new Point(3, y);
                y += ifFichier.Height + 6;
                pnlFichiers.Controls.Add(ifFichier);
            }
        }
        #endregion

        #region Méthodes files
        private void ImporterFichier(ucImportFichier ifFichier)
        {
            int id = ifFichier.FicImport.Id;
            string chemin = ifFichier.CheminTextBox;
            switch (id)
            {
                // Files 7 and 8 use the same service and differ only in the status passed to it.
                // An Id missing from this switch leaves DsControle unchanged.
                case 0: ifFichier.DsControle = new F00_CorrespSejourSrv().ControleFichierIdentificationSejour(chemin); break;
                case 2: ifFichier.DsControle = new F02_ChargeMatMedSrv().ControleFichier(chemin); break;
                case 3: ifFichier.DsControle = new F03_ChargeSpePharmaSrv().ControleFichier(chemin); break;
                case 4: ifFichier.DsControle = new F04_ChargeDispoMedSrv().ControleFichier(chemin); break;
                case 7: ifFichier.DsControle = new F07_8_ChargeActLibSrv().ControleFichier(chemin, Statut.OQNSSR); break;
                case 8: ifFichier.DsControle = new F07_8_ChargeActLibSrv().ControleFichier(chemin, Statut.DGFSSR); break;
                case 9: ifFichier.DsControle = new F09_ConsoSIIPSSACSrv().ControleFichier(chemin); break;
                case 10: ifFichier.DsControle = new F10_ConsoUOSAMTPSrv().ControleFichier(chemin); break;
                case 11: ifFichier.DsControle = new F11_ConsoMSAMTPMetierSrv().ControleFichier(chemin); break;
                case 12: ifFichier.DsControle = new F12_AppareilRoulantSrv().ControleFichier(chemin); break;
                case 13: ifFichier.DsControle = new F13_ConsoProtheseSrv().ControleFichier(chemin); break;
            }

            // Report names come from the first FICHIER row. A detail name x.txt gives x.html in
            // the working folder and x_SYNTH.csv next to it.
            string nomFichierDetail = ((dsControle.FICHIERRow)ifFichier.DsControle.FICHIER.Rows[0]).NomFichier;
            ifFichier.NomFichierHtml = new FileInfo(_repTrav + Path.ChangeExtension(nomFichierDetail, ".html"));
            string nomFichierExportCSV = ifFichier.NomFichierHtml.FullName.Replace(".html", "_SYNTH.csv");
            new ControlerSrv().GenererCSVStandard(ifFichier.DsControle, nomFichierExportCSV);
            ifFichier.NomFichierExportCSV = new FileInfo(nomFichierExportCSV);

            // Only an import of file 0 re-checks the step here. Other files leave the step state
            // as it was.
            if (id == 0)
            {
                GererEtapeApresControles();
            }
        }

        /// <summary>
        /// Etat de l'étape des fichiers après un import ou un effacement
        /// </summary>
        private void GererEtapeApresControles()
        {
            // When every import checks out, the step is validated. Otherwise it is stored as
            // ImportEnregFichiersEntreePasOk with false.
            if (_srvFicImport.VerifImportToutOk())
            {
                _srvEtape.ValiderEtape(EnumEtape.ImportEnregFichiersEntreeOk);
            }
            else
            {
                _srvEtape.MAJEtape(new Etape(EnumEtape.ImportEnregFichiersEntreePasOk, false));
            }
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
            this.pnlFichiers = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // pnlFichiers
            // 
            this.pnlFichiers.AutoScroll = true;
            this.pnlFichiers.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlFichiers.Location = new System.Drawing.Point(0, 0);
            this.pnlFichiers.Name = "pnlFichiers";
            this.pnlFichiers.Size = new System.Drawing.Size(750, 600);
            this.pnlFichiers.TabIndex = 0;
            // 
            // ucFichiersEntree
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlFichiers);
            this.Name = "ucFichiersEntree";
            this.Size = new System.Drawing.Size(750, 600);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
