namespace Quatevia.ENCC.AramisBase.DOMAINE
{
    /// <summary>
    /// Classe periode.
    /// </summary>
    public class Periode
    {
        /// <summary>
        /// Mode de test.==\>Variables non accessibles
        /// </summary>
        bool _modeTest;
        string _texte = "";
        int _mois = -1;
        int _annee = -1;


        /// <summary>
        /// Constructeur de la classe Periode
        /// </summary>
        /// <param name="texte">texte represente la periode (Dec2008)</param>
        /// <param name="mois">mois la periode</param>
        /// <param name="annee">année de la periode</param>
        /// <param name="modeTest">mode de test de la periode</param>
        public Periode(string texte, int mois, int annee, bool modeTest)
        {
            _texte = texte;
            _mois = mois;
            _annee = annee;
            _modeTest = modeTest;
        }


        #region "accesseurs"

        /// <summary>
        /// Texte représentant la période.
        /// </summary>
        public string Texte
        {
            get { return _texte; }
            set { _texte = value; }
        }

        /// <summary>
        /// Mois de la période.
        /// </summary>
        public int Mois
        {
            get { return _mois; }
            set { _mois = value; }
        }

        /// <summary>
        /// Année de la période.
        /// </summary>
        public int Annee
        {
            get { return _annee; }
            set { _annee = value; }
        }
        /// <summary>
        /// Etat du mode de test. True = echantillon, false = complet.
        /// </summary>
        public bool ModeTest
        {
            get { return _modeTest; }
            set { _modeTest = value; }
        }
        #endregion

        /// <summary>
        /// Renvoi le texte représentant la période.
        /// Override de la méthode ToString()
        /// </summary>
        /// <returns>Texte de la période</returns>
        public override string ToString()
        {
            // ToString returns Texte unchanged and throws if Texte has been set to null.
            return _texte.ToString();
        }

    }
}
