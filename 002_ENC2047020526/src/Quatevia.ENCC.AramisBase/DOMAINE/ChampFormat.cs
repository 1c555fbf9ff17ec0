using System.Data;

namespace Quatevia.ENCC.AramisBase.DOMAINE
{
    /// <summary>
    /// Champ d'un format : nom du paramètre SQL, position et longueur dans la ligne, type, valeur et expression de contrôle.
    /// </summary>
    public class ChampFormat : IChampFormat
    {
        public string Nom { get; set; }
        public int Position { get; set; }
        public int Longueur { get; set; }
        public DbType Type { get; set; }
        public object Valeur { get; set; }
        public string Controle { get; set; }

        public ChampFormat(string nom, int position)
            : this(nom, position, 0, DbType.String, null, null)
        {
        }

        public ChampFormat(string nom, int position, int longueur, DbType type)
            : this(nom, position, longueur, type, null, null)
        {
        }

        public ChampFormat(string nom, int position, int longueur, DbType type, object valeur)
            : this(nom, position, longueur, type, valeur, null)
        {
        }

        public ChampFormat(string nom, int position, int longueur, DbType type, object valeur, string controle)
        {
            Nom = nom;
            Position = position;
            Longueur = longueur;
            Type = type;
            Valeur = valeur;
            Controle = controle;
        }
    }
}
