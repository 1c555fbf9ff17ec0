// Replacement of the Quatevia.Outils.ParamRep library: user settings holding the working and backup folders.
using System;
using System.Configuration;

namespace Quatevia.Outils.ParamRep.Properties
{
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public sealed partial class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [DefaultSettingValue("")]
        public string RepertoireTravail
        {
            get { return ((string)(this["RepertoireTravail"])); }
            set { this["RepertoireTravail"] = value; }
        }

        [UserScopedSetting()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [DefaultSettingValue("")]
        public string RepertoireSauvegarde
        {
            get { return ((string)(this["RepertoireSauvegarde"])); }
            set { this["RepertoireSauvegarde"] = value; }
        }

        /// <summary>
        /// Valeur de la version précédente (null si le fournisseur de paramètres ne la connaît pas)
        /// </summary>
        public new object GetPreviousVersion(string propertyName)
        {
            try
            {
                return base.GetPreviousVersion(propertyName);
            }
            catch (NotImplementedException)
            {
                return null;
            }
        }
    }
}
