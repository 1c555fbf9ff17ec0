using System;

namespace Quatevia.ENCC.AramisBase.DOMAINE
{
    /// <summary>
    /// Classe Etape
    /// </summary>
    public class Etape
    {
        /// <summary>
        /// Déclaration de l'étape
        /// </summary>
        private EnumEtape _typeEtape;

        /// <summary>
        /// Déclaration de l'accessibilité
        /// </summary>
        private bool _accessible;

        /// <summary>
        /// Déclaration de la Validite
        /// </summary>
        private bool _valide;

        /// <summary>
        /// Déclaration de l'affichage
        /// </summary>
        private bool _visible;

        #region "Accesseurs"

        /// <summary>
        /// Type de l'étape.
        /// </summary>
        public EnumEtape TypeEtape
        {
            get { return _typeEtape; }
            set { _typeEtape = value; }
        }

        /// <summary>
        /// Accesibilité de l'étape.
        /// </summary>
        public bool Accessible
        {
            get { return _accessible; }
            set { _accessible = value; }
        }

        /// <summary>
        /// Validité de l'étape.
        /// </summary>
        public bool Valide
        {
            get { return _valide; }
            set { _valide = value; }
        }

        /// <summary>
        /// Affichage de l'étape
        /// </summary>
        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }
        #endregion
        /// <summary>
        /// Constructeur de la classe
        /// </summary>
        /// <param name="typeEtape">Type d'étape</param>
        /// <param name="accessibiValidite">accessible</param>

        public Etape(EnumEtape typeEtape, bool accessibiValidite)
        {
            // One flag sets both accessibility and validity. Use the three-argument constructor to
            // set them separately. Visible keeps its default of false in both constructors.
            _typeEtape = typeEtape;
            _accessible = accessibiValidite;
            _valide = accessibiValidite;
        }
        /// <summary>
        /// Constructeur de la classe
        /// </summary>
        /// <param name="typeEtape">Type d'étape</param>
        /// <param name="accessible">accessible</param>
        /// <param name="valide">si l'étape est valide</param>
        public Etape(EnumEtape typeEtape, bool accessible, bool valide)
        {
            _typeEtape = typeEtape;
            _accessible = accessible;
            _valide = valide;
        }

        /// <summary>
        /// Conversion d'une chaîne de caractère vers un type énumération.
        /// </summary>
        /// <param name="valEtap">Chaîne à convertir</param>
        /// <returns>EnumEtape : Enumération du type d'étape</returns>
        public static EnumEtape ConverToEnumEtape(string valEtap)
        {
            // NULL is only a starting value. Every unmatched input throws, so NULL is never
            // returned.
            EnumEtape enumEta = EnumEtape.NULL;

            try
            {
                // Matching is exact and case-sensitive. A null or unknown code reaches the default
                // branch.
                switch (valEtap)
                {
                    case "FICHIER":
                        enumEta = EnumEtape.F_FICHIER;
                        break;
                    case "PARAM":
                        enumEta = EnumEtape.C_PARAM;
                        break;
                    case "IDENT_SEJ":
                        enumEta = EnumEtape.D_IDENT_SEJ;
                        break;
                    case "IDENT_ETAB":
                        enumEta = EnumEtape.A_IDENT_ETAB;
                        break;
                    case "IMPORT":
                        enumEta = EnumEtape.B_IMPORT;
                        break;
                    case "UMSAC":
                        enumEta = EnumEtape.E_UMSAC;
                        break;
                    case "FIC_ANNEXE":
                        enumEta = EnumEtape.F_FIC_ANNEXE;
                        break;
                    case "EXPORT":
                        enumEta = EnumEtape.F_EXPORT;
                        break;
                    case "TRANSMISSION":
                        enumEta = EnumEtape.G_TRANSMISSION;
                        break;
                    default:
                        throw new Exception("Etape non valide" + valEtap);
                }
                return enumEta;
            }
            catch (Exception ex)
            {
                // Every failure, including the unknown-code exception, is rethrown wrapped in an
                // AramisException tagged with this method's name.
                throw new Common.AramisException(ex, "ConverToEnumEtape");
            }

        }

    }
}
