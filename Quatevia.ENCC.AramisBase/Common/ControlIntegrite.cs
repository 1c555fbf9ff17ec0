using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Quatevia.ENCC.AramisBase.Common
{
    /// <summary>
    /// Contrôle d'intégrité d'un ensemble de fichiers.
    /// </summary>
    public static class ControlIntegrite
    {
        /// <summary>
        /// Empreinte (MD5, hexadécimal) du contenu des fichiers, dans l'ordre donné.
        /// </summary>
        public static string CalculVersion(string[] fichiers)
        {
            // The files are hashed as one continuous stream, so changing their order changes the
            // result, while moving bytes from the end of one file to the start of the next does
            // not.
            using (MD5 md5 = MD5.Create())
            {
                foreach (string fichier in fichiers)
                {
                    byte[] contenu = File.ReadAllBytes(fichier);
                    md5.TransformBlock(contenu, 0, contenu.Length, null, 0);
                }
                // Finalises the hash, which must happen before md5.Hash is read; with no files,
                // the result is the hash of empty input.
                md5.TransformFinalBlock(new byte[0], 0, 0);
                StringBuilder sb = new StringBuilder();
                // X2 gives two uppercase hex digits per byte, so the 16 bytes of MD5 give a
                // 32-character string.
                foreach (byte b in md5.Hash)
                    sb.Append(b.ToString("X2"));
                return sb.ToString();
            }
        }
    }
}
