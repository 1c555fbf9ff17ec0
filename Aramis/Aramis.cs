using System.IO;
using System.Windows.Forms;
using Quatevia.ENCC.AramisBase.IHM;
using Quatevia.ENCC.AramisBase.SERVICE;
using Quatevia.ENCC.Aramis.Service;

namespace Quatevia.ENCC.Aramis
{
    /// <summary>
    /// Fenêtre principale d'ARAMIS SSR
    /// </summary>
    public class Aramis : frmAramisBase
    {
        /// <summary>
        /// The menu is read from Menu.xml next to the executable. File.ReadAllText throws if the
        /// file is absent, so the window is never built.
        /// </summary>
        public Aramis()
            : base(File.ReadAllText(Path.Combine(Application.StartupPath, "Menu.xml")))
        {
            ucBase.FormulairePrincipal = this;
            // Reference tables load whenever Etat raises EventInit, not in this constructor.
            Etat.EventInit += ChargerReferentiels;
        }

        /// <summary>
        /// Chargement des référentiels (UCD, CCAM, CSARR et modulateurs) dans la base principale
        /// </summary>
        private void ChargerReferentiels()
        {
            new UCDSrv().Enregistrer();
            new CCAMSrv().Enregistrer();
            new CSARRSrv().Enregistrer();
            new CSARRCodeABCSrv().Enregistrer();
            new CSARRCollectifSrv().Enregistrer();
            new CSARRModulateurSrv().Enregistrer();
        }
    }
}
