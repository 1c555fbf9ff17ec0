// Replacement of the Quatevia.ePMSI library: connection settings, saved as key=value lines in the user's application data folder.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Quatevia.ePMSI
{
    public class EPOPClientConfiguration
    {
        #region Fichier
        /// <summary>
        /// Fichier de configuration (%APPDATA%\Quatevia\ePMSI\EPOPClient.config)
        /// </summary>
        public static string CheminFichier { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Quatevia", "ePMSI", "EPOPClient.config");
        #endregion

        #region Proprietes
        /// <summary>
        /// Dossier de la plateforme (chemin ou URL file://)
        /// </summary>
        public string EpmsiURL { get; set; } = "";
        public string EpmsiUser { get; set; } = "";
        public string EpmsiPassword { get; set; } = "";
        public bool DirectConnect { get; set; } = true;
        public string EpopServerIP { get; set; } = "";
        public int EpopServerPort { get; set; }
        public bool EncryptTransmission { get; set; }
        public bool UseProxy { get; set; }
        public string ProxyHost { get; set; } = "";
        public int ProxyPort { get; set; }
        public bool UseProxyAutentification { get; set; }
        public string ProxyUser { get; set; } = "";
        public string ProxyPassword { get; set; } = "";
        #endregion

        #region Methodes
        /// <summary>
        /// Charge la configuration enregistrée (valeurs par défaut si le fichier n'existe pas)
        /// </summary>
        public void LoadFromFile()
        {
            string fichier = Plateforme.Chemin(CheminFichier);
            if (!File.Exists(fichier))
            {
                return;
            }
            foreach (string ligne in File.ReadAllLines(fichier))
            {
                int position = ligne.IndexOf('=');
                PropertyInfo propriete = position > 0 ? GetType().GetProperty(ligne.Substring(0, position).Trim()) : null;
                if (propriete == null || !propriete.CanWrite)
                {
                    continue;
                }
                try
                {
                    propriete.SetValue(this, Convert.ChangeType(ligne.Substring(position + 1), propriete.PropertyType, CultureInfo.InvariantCulture));
                }
                catch (FormatException)
                {
                }
            }
        }

        /// <summary>
        /// Enregistre la configuration dans le fichier
        /// </summary>
        public void SaveToFile()
        {
            string fichier = Plateforme.Chemin(CheminFichier);
            Directory.CreateDirectory(Path.GetDirectoryName(fichier));
            File.WriteAllLines(fichier, GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Select(p => p.Name + "=" + Convert.ToString(p.GetValue(this), CultureInfo.InvariantCulture)));
        }
        #endregion
    }
}
