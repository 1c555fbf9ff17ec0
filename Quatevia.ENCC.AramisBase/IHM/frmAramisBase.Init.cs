using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Quatevia.ENCC.AramisBase.Common;
using Quatevia.ENCC.AramisBase.SERVICE;

namespace Quatevia.ENCC.AramisBase.IHM
{
    public partial class frmAramisBase
    {
        #region Base et signature

        /// <summary>
        /// Préparation de la base de l'établissement qui vient d'être ouvert :
        /// création du fichier et de la liste des fichiers à importer
        /// </summary>
        private void InitBaseEtab()
        {
            try
            {
                Etat.BaseEtab.CreationBase();

                FichierImportSrv srvFichier = new FichierImportSrv();
                // The import list is written only when it does not exist yet, so reopening an
                // existing base keeps its list as it stands.
                if (!srvFichier.VerifFichierImportExist())
                {
                    srvFichier.EnregistrerFichierImporter(srvFichier.ListeFichierImportInitial());
                }
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "InitBaseEtab");
            }
        }

        /// <summary>
        /// Signature de l'application pour un environnement PMSI :
        /// empreinte de l'exécutable et des assemblages Quatevia, suivie de l'environnement s'il n'est pas celui de production
        /// </summary>
        public string CalcCtlVersion(string environnementPMSI)
        {
            try
            {
                string executable = Assembly.GetEntryAssembly().Location;
                List<string> fichiers = new List<string>(Directory.GetFiles(Path.GetDirectoryName(executable), "Quatevia.*.dll"));
                // An ordinal sort keeps the file order independent of culture and of the order
                // Directory.GetFiles returns, so the same set of files always gives the same
                // signature.
                fichiers.Sort(StringComparer.Ordinal);
                // The executable always comes first, ahead of the sorted Quatevia DLLs.
                fichiers.Insert(0, executable);

                string signature = ControlIntegrite.CalculVersion(fichiers.ToArray());
                // A null or empty environment leaves the signature bare; otherwise it is followed
                // by a hyphen and the environment name.
                return string.IsNullOrEmpty(environnementPMSI) ? signature : signature + "-" + environnementPMSI;
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "CalcCtlVersion");
            }
        }

        #endregion

        #region Fermeture

        /// <summary>
        /// Application.Exit sous Mono : FormClosed n'est pas déclenché (verrou utilisateur, bases)
        /// et la boucle de message principale ne se termine pas
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            // Applies only on Mono, only when the close comes from Application.Exit, and only if
            // no handler cancelled it. Closing handlers are then raised by hand.
            if (!e.Cancel && e.CloseReason == CloseReason.ApplicationExitCall && Type.GetType("Mono.Runtime") != null)
            {
                OnFormClosed(new FormClosedEventArgs(e.CloseReason));
                // The process is ended at the next idle because the main message loop would not
                // end by itself.
                Application.Idle += (sender, args) => Environment.Exit(0);
            }
        }

        #endregion
    }
}
