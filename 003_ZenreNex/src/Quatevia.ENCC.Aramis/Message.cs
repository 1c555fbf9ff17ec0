namespace Quatevia.ENCC.Aramis
{
    /// <summary>
    /// Messages des écrans ARAMIS SSR
    /// </summary>
    internal static class Message
    {
        /// <summary>
        /// L'archive {0} est exportée dans le répertoire : {1}
        /// </summary>
        public static string EXPORT_OK
        {
            get { return "L'archive {0} a été exportée dans le répertoire :{1}"; }
        }
    }
}
