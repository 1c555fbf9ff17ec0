using System.Collections.Generic;
namespace Quatevia.ENCC.AramisBase.DOMAINE
{

    /// <summary>
    /// Pairs one PMSI field setting with its output fields. ChampFormat starts as an empty list and
    /// becomes null only if a caller assigns null.
    /// </summary>
    public class Format: IFormat
    {
        #region Champ

        /// <summary>
        /// Collection de champs appartenant aux sorties du format.
        /// </summary>
        List<IChampFormat> _champFormat = new List<IChampFormat>();

        IChampPMSI _champpmsi;
        #endregion


        #region Accesseurs

        /// <summary>
        /// Information de paramétrage d'un champ pmsi.
        /// </summary>
        public IChampPMSI ChampPMSI
        {
            get { return _champpmsi; }
            set { _champpmsi = value; }
        }

        /// <summary>
        /// Collection de champs format de sortie.
        /// </summary>
        public List<IChampFormat> ChampFormat
        {
            get { return _champFormat; }
            set { _champFormat = value; }
        }
        #endregion

        
    }
}
