/*
 * Holds one SA record (number, type, name, UM number, HAD follow-up text, UM FINESS and id) as
 * plain read-write properties. Each constructor fills only some fields, and any field it skips
 * keeps its default (null for strings, 0 for Id, the default TypeSA value), so callers set the
 * rest through properties. CodeNomSA is rebuilt on each read from Numero and Nom.
 */
namespace Quatevia.ENCC.AramisBase.DOMAINE
{
    /// <summary>
    /// Classe SA.
    /// </summary>
    public class SA
    {
        private int _id;
        private string _finess_UM;
        private string _numero;
        private TypeSA _type;
        private string _nom;
        private string _numum;
        private string _suiviSejourHad;
        private string _CodeNomSA;


        /// <summary>
        /// Id and Finess_UM are not set here, so they stay 0 and null.
        /// </summary>
        public SA(string numero, TypeSA type, string nom, string numum, string suiviSejourHad)
        {
            _numero = numero;
            _type = type;
            _nom = nom;
            _numum = numum;
            _suiviSejourHad = suiviSejourHad;
        }

        /// <summary>
        /// Only the number and UM are set, so Type, Nom and SuiviSejourHad keep their defaults and
        /// CodeNomSA shows the number followed by an empty name.
        /// </summary>
        public SA(string numero, string numum)
        {
            _numero = numero;
            _numum = numum;
        }
        public SA(string numero, string numum, string finessUM)
        {
            _numero = numero;
            _numum = numum;
            _finess_UM = finessUM;
        }

        public SA()
        {
        }

        /// <summary>
        /// Identifiant de la SA.
        /// </summary>
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Finess UM - V1.5.0.4.
        /// </summary>
        public string Finess_UM
        {
            get { return _finess_UM; }
            set { _finess_UM = value; }
        }
        /// <summary>
        /// Numéro de la SA.
        /// </summary>
        public string Numero
        {
            get { return _numero; }
            set { _numero = value; }
        }

        /// <summary>
        /// Type de la SA.
        /// </summary>
        public TypeSA Type
        {
            get { return _type; }
            set { _type = value; }
        }

        /// <summary>
        /// Nom de la SA.
        /// </summary>
        public string Nom
        {
            get { return _nom; }
            set { _nom = value; }
        }

        /// <summary>
        /// Numéro de l'UM.
        /// </summary>
        public string NumUm
        {
            get { return _numum; }
            set { _numum = value; }
        }

        /// <summary>
        /// Suivi des séjours HAD.
        /// </summary>
        public string SuiviSejourHad
        {
            get { return _suiviSejourHad; }
            set { _suiviSejourHad = value; }
        }

        public string CodeNomSA
        {
            // Built on every read with two spaces on each side of the dash. For example, Numero
            // "12" and Nom "Bloc" give "12  -  Bloc", and a null part adds nothing.
            get { return Numero + "  -  " + Nom; }
            set { _CodeNomSA = value; }
        }
    }
}
