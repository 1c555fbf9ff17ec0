namespace Quatevia.ENCC.AramisBase.DOMAINE
{
    /// <summary>
    /// Classe FichierImport
    /// </summary>
    public class FichierImport : IFichierImport
    {
        /// <summary>
        /// Déclaration de l'id d'un fichier.
        /// </summary>
        private int _id;

        /// <summary>
        /// Déclaration du type d'information.
        /// </summary>
        private string _typeInformation;

        /// <summary>
        /// Déclaration du titre du fichier.
        /// </summary>
        private string _titrefichier;

        /// <summary>
        /// Déclaration du chemin d'un fichier.
        /// </summary>
        private string _chemin;

        /// <summary>
        /// Type d'information à importer.
        /// </summary>
        private bool _aImporter;

        /// <summary>
        /// Décrit si l'import s'est bien passé.
        /// </summary>
        private bool _importOK;

        /// <summary>
        /// Nombre de lignes correctement importées.
        /// </summary>
        private int _nbLignes;

        /// <summary>
        /// On déclare le nombre d'erreur Bloquante
        /// </summary>
        private int _nbErreurB;

        /// <summary>
        /// On déclare le nombre d'erreur non Bloquante
        /// </summary>
        private int _nbErreurNB;


        /// <summary>
        /// The shorter constructors do not set this, so it keeps the enum default, Statut.dgf (0).
        /// </summary>
        Statut _statutFichier;

        #region "accesseurs"

        /// <summary>
        /// Identifiant du fichier.
        /// </summary>
        public int Id
        {
            // Plain storage with no checks; any value, including negative ones, is accepted.
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Type d'information du fichier.
        /// </summary>
        public string TypeInformation
        {
            get { return _typeInformation; }
            set { _typeInformation = value; }
        }

        /// <summary>
        /// Titre du fichier.
        /// </summary>
        public string TitreFichier
        {
            get { return _titrefichier; }
            set { _titrefichier = value; }
        }

        /// <summary>
        /// Chemin du fichier.
        /// </summary>
        public string CheminFichier
        {
            get { return _chemin; }
            set { _chemin = value; }
        }

        /// <summary>
        /// Décrit si il faut importer les données du fichier.
        /// </summary>
        public bool AImporter
        {
            get { return _aImporter; }
            set { _aImporter = value; }
        }

        /// <summary>
        /// Décrits si le contenu du fichier est bien importé (Statut OK).
        /// </summary>
        public bool ImportOK
        {
            get { return _importOK; }
            set { _importOK = value; }
        }

        /// <summary>
        /// Nombre de lignes maximum du fichier. Déclaré dans le paramétrage.
        /// </summary>
        public int NbLignes
        {
            get { return _nbLignes; }
            set { _nbLignes = value; }
        }



        /// <summary>
        /// Retourne le nombre d'Erreurs Bloquantes pour le fichier courant.
        /// </summary>
        public int NbErreurB
        {
            // NbErreurB and NbErreurNB are plain counters; nothing here keeps them in step with
            // any list of Erreur.
            get { return _nbErreurB; }
            set { _nbErreurB = value; }
        }

        /// <summary>
        /// Retourne le nombre d'Erreurs Non Bloquantes pour le fichier courant.
        /// </summary>
        public int NbErreurNB
        {
            get { return _nbErreurNB; }
            set { _nbErreurNB = value; }
        }

        public Statut StatutFichier
        {
            get { return _statutFichier; }
            set { _statutFichier = value; }
        }
        #endregion

        /// <summary>
        /// Constructeur surchargé de la classe FichierImport.
        /// </summary>
        /// <param name="id">Identifiant du fichier</param>
        /// <param name="cheminFichier">Chemin du fichier</param>
        public FichierImport(int id, string cheminFichier)
        {
            // Only the id and the path are set: TypeInformation and TitreFichier stay null,
            // AImporter and ImportOK stay false, and the counters stay 0.
            _id = id;
            _chemin = cheminFichier;
        }

        /// <summary>
        /// Chains with aImporter set to false, so StatutFichier keeps dgf.
        /// </summary>
        public FichierImport(int id, string typeInformation, string titreFichier, string chemin)
            : this(id, typeInformation, titreFichier, chemin, false)
        {
        }

        /// <summary>
        /// Constructeur surchargé de la classe FichierImport.
        /// </summary>
        /// <param name="id">Identifiant du fichier</param>
        /// <param name="typeInformation">Type d'information</param>
        /// <param name="titreFichier">Titre du fichier</param>
        /// <param name="chemin">Chemin du fichier</param>
        /// <param name="aImporter">Fichier à importer</param>
        public FichierImport(int id, string typeInformation, string titreFichier, string chemin, bool aImporter)
        {
            _id = id;
            _typeInformation = typeInformation;
            _titrefichier = titreFichier;
            _chemin = chemin;
            _aImporter = aImporter;
        }

        /// <summary>
        /// Repeats the five-argument constructor's assignments instead of chaining to it, so a
        /// field added there must also be set here and in the next constructor.
        /// </summary>
        public FichierImport(int id, string typeInformation, string titreFichier, string chemin, bool aImporter, Statut statut)
        {
            _id = id;
            _typeInformation = typeInformation;
            _titrefichier = titreFichier;
            _chemin = chemin;
            _aImporter = aImporter;
            _statutFichier = statut;
        }
        public FichierImport(int id, string typeInformation, string titreFichier, string chemin, bool aImporter, Statut statut, bool importok, int nbligne)
        {
            // ImportOK and NbLignes are set only by this constructor or by their setters;
            // NbErreurB and NbErreurNB always start at 0.
            _id = id;
            _typeInformation = typeInformation;
            _titrefichier = titreFichier;
            _chemin = chemin;
            _aImporter = aImporter;
            _statutFichier = statut;
            _importOK = importok;
            _nbLignes = nbligne;
        }

    }
}
