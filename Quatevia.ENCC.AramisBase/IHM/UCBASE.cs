/*
 * Base user control that forwards error handling and error display to one form object held in a
 * static field, so every control reports errors through the same form. The field starts as a new
 * frmBase, and FormulairePrincipal lets it be replaced.
 */
using System;
using System.Windows.Forms;
namespace Quatevia.ENCC.AramisBase.IHM
{
    public class ucBase : System.Windows.Forms.UserControl
    {

        /// <summary>
        /// gestion des erreurs
        /// </summary>
        /// <param name="ex"></param>
        public void TraiterErreur(Exception ex)
        {
            _formulairePrincipal.TraiterErreur(ex);
        }
        public void TraiterErreur(Exception ex, string context)
        {
            _formulairePrincipal.TraiterErreur(ex, context);
        }
        public void AfficherErreur(Exception ex)
        {
            _formulairePrincipal.AfficherErreur(ex);
        }

        public void AfficherErreur(Exception ex, string titre)
        {
            _formulairePrincipal.AfficherErreur(ex, titre);
        }

        // cette propriete sert a pointer les methodes centralisées dans la form parente
        private static frmBase _formulairePrincipal = new frmBase();
        /// <summary>
        /// Because the field is static, setting this changes the target for all ucBase instances at
        /// once.
        /// </summary>
        public static frmBase FormulairePrincipal
        {
            get { return _formulairePrincipal; }
            set { _formulairePrincipal = value; }
        }

        public ucBase() : base()
            {}
    }
}
