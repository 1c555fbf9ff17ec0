namespace Quatevia.ENCC.Aramis {
    /// <summary>
    ///   Une classe de ressource fortement typée destinée, entre autres, à la consultation des chaînes localisées.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Message {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Message() {
        }
        
        /// <summary>
        ///   Renvoie l'instance de ResourceManager mise en cache utilisée par cette classe.
        /// </summary>
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Quatevia.ENCC.Aramis.Message", typeof(Message).Assembly);
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Remplace la propriété CurrentUICulture du thread actuel pour toutes
        ///   les recherches de ressources à l'aide de cette classe de ressource fortement typée.
        /// </summary>
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Le code d&apos;accès M00 saisi est erroné. ....
        /// </summary>
        public static string ERREUR_CODE_ACCES_M0 {
            get {
                return ResourceManager.GetString("ERREUR_CODE_ACCES_M0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Erreur Bloquante.
        /// </summary>
        public static string ERREUR_BLOQUANTE {
            get {
                return ResourceManager.GetString("ERREUR_BLOQUANTE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à L&apos;archive {0} a été exportée dans le répertoire :{1}.
        /// </summary>
        public static string EXPORT_OK {
            get {
                return ResourceManager.GetString("EXPORT_OK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à L&apos;import des données PMSI s&apos;est correctement déroulé..
        /// </summary>
        public static string IMPORT_OK {
            get {
                return ResourceManager.GetString("IMPORT_OK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Le fichier de contrôle LEG (*.leg) est introuvable dans l&apos;archive PMSI..
        /// </summary>
        public static string INTROUVABLE_CTL {
            get {
                return ResourceManager.GetString("INTROUVABLE_CTL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Le fichier des RHS (*.rhs.rtt.txt) est introuvable dans l&apos;archive PMSI..
        /// </summary>
        public static string INTROUVABLE_RHS {
            get {
                return ResourceManager.GetString("INTROUVABLE_RHS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Synthèse des erreurs du non respect des règles PMSI.
        /// </summary>
        public static string TITRE_ERREUR_LEG {
            get {
                return ResourceManager.GetString("TITRE_ERREUR_LEG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Rapport d&apos;erreurs de la correspondance UM-SAC.
        /// </summary>
        public static string TITRE_ERREUR_UMSAC {
            get {
                return ResourceManager.GetString("TITRE_ERREUR_UMSAC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à La correspondance UM-SAC a été enregistrée..
        /// </summary>
        public static string UM_SAC_OK {
            get {
                return ResourceManager.GetString("UM_SAC_OK", resourceCulture);
            }
        }
    }
}
