using System.Data;

namespace Quatevia.ENCC.AramisBase.DOMAINE
{
    /// <summary>
    /// Déclaration de la classe Rapport.
    /// </summary>
    public class Rapport
    {
        /// <summary>
        /// N° du rapport.
        /// </summary>
        string _NumRapport;

        /// <summary>
        /// Identifiant du fichier auquel le rapport s'attache.
        /// </summary>
        int _idFichier;

        /// <summary>
        /// Description du rapport.
        /// </summary>
        string _description;

        /// <summary>
        /// Contient les données du rapport au format datatable.
        /// </summary>
        DataTable _data;

        /// <summary>
        /// Every field keeps its default until assigned: strings and DonneesRapport null, IdFichier
        /// 0.
        /// </summary>
        public Rapport()
        {
        }

        /// <summary>
        /// Numéro du rapport.
        /// </summary>
        public string NumRapport
        {
            get { return _NumRapport; }
            set { _NumRapport = value; }
        }

        /// <summary>
        /// Identifiant de fichier auquel le rapport est associé.
        /// </summary>
        public int IdFichier
        {
            get { return _idFichier; }
            set { _idFichier = value; }
        }

        /// <summary>
        /// Description du rapport.
        /// </summary>
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        /// <summary>
        /// Contenu du rapport.
        /// </summary>
        public DataTable DonneesRapport
        {
            get { return _data; }
            set { _data = value; }
        }
    }
}
