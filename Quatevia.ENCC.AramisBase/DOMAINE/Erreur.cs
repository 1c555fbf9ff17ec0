namespace Quatevia.ENCC.AramisBase.DOMAINE
{
    /// <summary>
    /// Erreur relevée par un contrôle sur une ligne d'un fichier.
    /// </summary>
    public class Erreur
    {
        #region Accesseurs

        /// <summary>
        /// Identifiant du fichier contrôlé.
        /// </summary>
        public int IDFichier { get; set; }

        /// <summary>
        /// Code du contrôle.
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Libellé du contrôle.
        /// </summary>
        public string Libelle { get; set; }

        /// <summary>
        /// Ligne en erreur.
        /// </summary>
        public string Ligne { get; set; }

        /// <summary>
        /// Nom du fichier contrôlé.
        /// </summary>
        public string NomFichier { get; set; }

        /// <summary>
        /// Numéro de la ligne en erreur.
        /// </summary>
        public int NumLigne { get; set; }

        /// <summary>
        /// Erreur bloquante.
        /// </summary>
        public bool Bloquant { get; set; }
        #endregion
    }
}
