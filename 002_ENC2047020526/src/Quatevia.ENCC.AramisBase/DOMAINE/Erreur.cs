namespace Quatevia.ENCC.AramisBase.DOMAINE
{
    /// <summary>
    /// Erreur relevée par un contrôle sur une ligne d'un fichier.
    /// </summary>
    public class Erreur
    {
        public int IDFichier { get; set; }
        public string Code { get; set; }
        public string Libelle { get; set; }
        public string Ligne { get; set; }
        public string NomFichier { get; set; }
        public int NumLigne { get; set; }
        public bool Bloquant { get; set; }
    }
}
