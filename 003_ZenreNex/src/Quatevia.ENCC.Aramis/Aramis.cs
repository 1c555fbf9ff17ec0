using System.IO;
using System.Windows.Forms;
using Quatevia.ENCC.AramisBase.IHM;

namespace Quatevia.ENCC.Aramis
{
    /// <summary>
    /// Fenêtre principale d'ARAMIS SSR
    /// </summary>
    public class Aramis : frmAramisBase
    {
        public Aramis()
            : base(File.ReadAllText(Path.Combine(Application.StartupPath, "Menu.xml")))
        {
            ucBase.FormulairePrincipal = this;
        }
    }
}
