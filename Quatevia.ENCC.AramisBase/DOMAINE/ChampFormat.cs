using System.Data;

namespace Quatevia.ENCC.AramisBase.DOMAINE
{
    /// <summary>
    /// Champ d'un format : nom du paramètre SQL, position et longueur dans la ligne, type, valeur et expression de contrôle.
    /// </summary>
    public class ChampFormat : IChampFormat
    {
        #region Accesseurs

        /// <summary>
        /// Nom du champ (paramètre SQL sans le @).
        /// </summary>
        public string Nom { get; set; }

        /// <summary>
        /// Position du champ dans la ligne.
        /// </summary>
        public int Position { get; set; }

        /// <summary>
        /// Longueur du champ dans la ligne.
        /// </summary>
        public int Longueur { get; set; }

        /// <summary>
        /// Type du champ.
        /// </summary>
        public DbType Type { get; set; }

        /// <summary>
        /// Valeur du champ.
        /// </summary>
        public object Valeur { get; set; }

        /// <summary>
        /// Expression régulière de contrôle du champ.
        /// </summary>
        public string Controle { get; set; }
        #endregion

        #region Constructeurs

        /// <summary>
        /// Constructeur d'un champ texte.
        /// </summary>
        public ChampFormat(string nom, int position)
            : this(nom, position, 0, DbType.String, null, null)
        {
        }

        /// <summary>
        /// Constructeur d'un champ sans valeur.
        /// </summary>
        public ChampFormat(string nom, int position, int longueur, DbType type)
            : this(nom, position, longueur, type, null, null)
        {
        }

        /// <summary>
        /// Constructeur d'un champ avec sa valeur.
        /// </summary>
        public ChampFormat(string nom, int position, int longueur, DbType type, object valeur)
            : this(nom, position, longueur, type, valeur, null)
        {
        }

        /// <summary>
        /// Constructeur d'un champ avec sa valeur et son contrôle.
        /// </summary>
        public ChampFormat(string nom, int position, int longueur, DbType type, object valeur, string controle)
        {
            // Every other constructor chains here; the two-argument form gives a String field of
            // length 0, and Valeur and Controle default to null. Nom becomes the SQL parameter "@"
            // + Nom in GestionBase.
            Nom = nom;
            // GestionBase reads Position as a column index when splitting on ";" and as a
            // character offset when reading fixed-position lines.
            Position = position;
            Longueur = longueur;
            Type = type;
            Valeur = valeur;
            Controle = controle;
        }
        #endregion
    }
}
