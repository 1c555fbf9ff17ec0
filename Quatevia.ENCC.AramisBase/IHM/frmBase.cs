/*
 * Gives forms shared error helpers: TraiterErreur rethrows AramisException and AramisInfoException
 * as they are and wraps any other exception in an AramisException with a context, while
 * AfficherErreur shows an exception's message in a dialog. frmAramisBase derives from it and
 * passes caught exceptions to AfficherErreur.
 */
using System.Windows.Forms;

using log4net;
using log4net.Config;
using System;
using Quatevia.ENCC.AramisBase.COMMON;
using Quatevia.ENCC.AramisBase.Common;

namespace Quatevia.ENCC.AramisBase.IHM
{
	public class frmBase : Form
	{
        public void TraiterErreur(Exception ex)
        {
            // The check is on the exact type, so a subclass of either exception type is wrapped
            // again.
            if (ex.GetType() == typeof(AramisException) || ex.GetType() == typeof(AramisInfoException))
            {
                throw ex;
            }

            // The context joins the form's Name with the name of the method that threw.
            string context = this.Name + "." + ex.TargetSite.Name;
            throw new AramisException(ex, context);
        }

        public void TraiterErreur(Exception ex, string context)
        {
            if (ex.GetType() == typeof(AramisException) || ex.GetType() == typeof(AramisInfoException))
            {
                throw ex;
            }

            throw new AramisException(ex, context);
        }

        public void TraiterErreur(AramisException ex)
        {
            throw ex;
        }

        public void TraiterErreur(AramisInfoException ex)
        {
            throw ex;
        }

        public void AfficherErreur(Exception ex)
        {
            string context = this.Name + "." + ex.TargetSite.Name;
            // A non-empty TitreFenetre replaces that context as the dialog title.
            if (ex.GetType() == typeof(AramisInfoException) && ((AramisInfoException)ex).TitreFenetre!="")
            {
                context = ((AramisInfoException)ex).TitreFenetre;
            }

            AfficherErreur(ex,context);
        }

        public void AfficherErreur(Exception ex, string titre)
        {
            // Info exceptions show an information dialog; every other exception shows an error
            // dialog.
            if (ex.GetType() == typeof(AramisInfoException ))
            {
                MessageEnc.MessageInfo(titre, ex.Message);
            }
            else
            {
                MessageEnc.MessageError(titre, ex.Message);
            }
        }
	}
}
