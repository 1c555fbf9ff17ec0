namespace Quatevia.ENCC.AramisBase.SERVICE {
    /// <summary>
    ///   Une classe de ressource fortement typée destinée, entre autres, à la consultation des chaînes localisées.
    /// </summary>
    // Cette classe a été générée automatiquement par la classe StronglyTypedResourceBuilder
    // à l'aide d'un outil, tel que ResGen ou Visual Studio.
    // Pour ajouter ou supprimer un membre, modifiez votre fichier .ResX, puis réexécutez ResGen
    // avec l'option /str ou régénérez votre projet VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Message {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Message() {
        }
        
        /// <summary>
        ///   Renvoie l'instance de ResourceManager mise en cache utilisée par cette classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Quatevia.ENCC.AramisBase.SERVICE.Message", typeof(Message).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Remplace la propriété CurrentUICulture du thread actuel pour toutes
        ///   les recherches de ressources à l'aide de cette classe de ressource fortement typée.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à L&apos;archive PMSI est introuvable.
        /// </summary>
        public static string ARCHIVE_INTROUVABLE {
            get {
                return ResourceManager.GetString("ARCHIVE_INTROUVABLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à  de fichier exporté. .
        /// </summary>
        public static string AUCUN_FICHIER {
            get {
                return ResourceManager.GetString("AUCUN_FICHIER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à La signature du fichier est nulle.
        /// </summary>
        public static string ERR_SIGNATURE_NULL {
            get {
                return ResourceManager.GetString("ERR_SIGNATURE_NULL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Validation impossible, les erreurs bloquantes doivent être toutes corrigées. Revenez à la page précédente {0} pour consulter les erreur bloquantes..
        /// </summary>
        public static string ERREUR_BLOQUANTE {
            get {
                return ResourceManager.GetString("ERREUR_BLOQUANTE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Erreur lors de la création d&apos;une table : .
        /// </summary>
        public static string ERREUR_CREATION_TABLE {
            get {
                return ResourceManager.GetString("ERREUR_CREATION_TABLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Erreur lors de la suppression d&apos;une table : .
        /// </summary>
        public static string ERREUR_DROP_TABLE {
            get {
                return ResourceManager.GetString("ERREUR_DROP_TABLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Le fichier que vous voulez importer est introuvable. .
        /// </summary>
        public static string ERREUR_FICHIER_IMPORT_INTROUVABLE {
            get {
                return ResourceManager.GetString("ERREUR_FICHIER_IMPORT_INTROUVABLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Identification de l&apos;enregistrement impossible - Veuillez corriger l&apos;enregistrement :
        ///.
        /// </summary>
        public static string ERREUR_IDENTIFICATION_INTROUVABLE {
            get {
                return ResourceManager.GetString("ERREUR_IDENTIFICATION_INTROUVABLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Erreur lors de l&apos;insertion dans la table. .
        /// </summary>
        public static string ERREUR_INSERTION_TABLE {
            get {
                return ResourceManager.GetString("ERREUR_INSERTION_TABLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à L&apos;UMSA &quot; .
        /// </summary>
        public static string ERREUR_INSERTION_UMSA {
            get {
                return ResourceManager.GetString("ERREUR_INSERTION_UMSA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Erreur Suppression Etape. .
        /// </summary>
        public static string ERREUR_SUPP_ETAPE {
            get {
                return ResourceManager.GetString("ERREUR_SUPP_ETAPE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Erreur Suppression liste fichier. .
        /// </summary>
        public static string ERREUR_SUPP_FICHIER {
            get {
                return ResourceManager.GetString("ERREUR_SUPP_FICHIER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Erreur Suppression identification. .
        /// </summary>
        public static string ERREUR_SUPP_IDENT {
            get {
                return ResourceManager.GetString("ERREUR_SUPP_IDENT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Problème UMSA. .
        /// </summary>
        public static string ERREUR_UMSA {
            get {
                return ResourceManager.GetString("ERREUR_UMSA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Erreur Update Etape. .
        /// </summary>
        public static string ERREUR_UPDATE_ETAPE {
            get {
                return ResourceManager.GetString("ERREUR_UPDATE_ETAPE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Erreur Update identification. .
        /// </summary>
        public static string ERREUR_UPDATE_IDENT {
            get {
                return ResourceManager.GetString("ERREUR_UPDATE_IDENT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Erreur Update RHS. .
        /// </summary>
        public static string ERREUR_UPDATE_RHS {
            get {
                return ResourceManager.GetString("ERREUR_UPDATE_RHS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Valider et transmettre sur EPMS.
        /// </summary>
        public static string EXPORT_EPOP {
            get {
                return ResourceManager.GetString("EXPORT_EPOP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à La sauvegarde des paramètres a échouée.
        /// </summary>
        public static string EXPORT_PARAM_KO {
            get {
                return ResourceManager.GetString("EXPORT_PARAM_KO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Les paramètres ont bien été sauvegardés.
        /// </summary>
        public static string EXPORT_PARAM_OK {
            get {
                return ResourceManager.GetString("EXPORT_PARAM_OK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à L&apos;import des paramètres a échoué.
        /// </summary>
        public static string IMPORT_PARAM_KO {
            get {
                return ResourceManager.GetString("IMPORT_PARAM_KO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à L&apos;import des paramètres s&apos;est bien déroulé.
        /// </summary>
        public static string IMPORT_PARAM_OK {
            get {
                return ResourceManager.GetString("IMPORT_PARAM_OK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Impossible de dézipper le fichier sélectionné.
        /// </summary>
        public static string IMPOSSIBLE_DEZIPPER {
            get {
                return ResourceManager.GetString("IMPOSSIBLE_DEZIPPER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à  pour obtenir plus de détails sur les erreurs.
        /// </summary>
        public static string LIEN_RAPPORT_ERREUR {
            get {
                return ResourceManager.GetString("LIEN_RAPPORT_ERREUR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Vous n&apos;avez pas les droits suffisants, veuillez contacter votre correspondant informatique pour obtenir plus d&apos;informations. .
        /// </summary>
        public static string NOT_AUTHORISATION {
            get {
                return ResourceManager.GetString("NOT_AUTHORISATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Les paramètres ont bien été enregistrés.
        /// </summary>
        public static string PARAM_ENREGISTRER_OK {
            get {
                return ResourceManager.GetString("PARAM_ENREGISTRER_OK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Le répertoire &apos;{0}&apos; a bien été créé.
        /// </summary>
        public static string PARAM_REP_OK {
            get {
                return ResourceManager.GetString("PARAM_REP_OK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Vous ne pouvez pas effectuer de transmissions du RHS SSR au sein du module HAD. Effectuez ces transmissions depuis le module SSR..
        /// </summary>
        public static string TRANSMISSION_INDISPO_HAD {
            get {
                return ResourceManager.GetString("TRANSMISSION_INDISPO_HAD", resourceCulture);
            }
        }
    }
}
