/*
 * Thin wrappers over Windows Forms message boxes. Each shows a title and message with a fixed
 * button set and icon.
 */
using System.Windows.Forms;

namespace Quatevia.ENCC.AramisBase.COMMON
{
    /// <summary>
    /// Boîtes de message de l'application.
    /// </summary>
    public static class MessageEnc
    {
        public static bool MessageAsk(string titre, string message)
        {
            // Returns true only when the dialog result is Yes.
            return MessageBox.Show(message, titre, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }

        public static void MessageError(string titre, string message)
        {
            MessageBox.Show(message, titre, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static void MessageInfo(string titre, string message)
        {
            MessageBox.Show(message, titre, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
