namespace Quatevia.ENCC.Aramis
{
    /// <summary>
    /// Textes des écrans ARAMIS SSR
    /// </summary>
    internal static class Message
    {
        public static string TITRE_ERREUR_UMSAC { get { return "Rapport d'erreurs du fichier de correspondance UM-SAC"; } }

        public static string ERREUR_BLOQUANTE { get { return "Erreur Bloquante"; } }

        public static string UM_SAC_OK { get { return "La correspondance UM-SAC a été enregistrée."; } }

        /// <summary>
        /// L'archive {0} est exportée dans le répertoire : {1}
        /// </summary>
        public static string EXPORT_OK { get { return "L'archive {0} a été exportée dans le répertoire :{1}"; } }
    }
}
