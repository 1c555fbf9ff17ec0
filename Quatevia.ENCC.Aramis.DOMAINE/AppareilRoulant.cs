/*
 * Holds one record as plain get/set properties over private fields, with no validation or logic,
 * tying a stay identifier and a CodeSa to an Id and an IdRHSCorresp.
 */
using System;

namespace Quatevia.ENCC.Aramis.DOMAINE
{
    public class AppareilRoulant
    {
        #region Attributs      

        private int _id;
        private String _identifiantsejour;
        /// <summary>
        /// Starts at -1, not the int default 0, so code checking whether IdRHSCorresp was assigned
        /// has to compare with -1.
        /// </summary>
        private int _idRHSCorresp = -1;
        private String _codeSa;

        #endregion

        #region Accesseurs

        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }


        public String Identifiantsejour
        {
            get { return _identifiantsejour; }
            set { _identifiantsejour = value; }
        }


        public int IdRHSCorresp
        {
            get { return _idRHSCorresp; }
            set { _idRHSCorresp = value; }
        }


        public String CodeSa
        {
            get { return _codeSa; }
            set { _codeSa = value; }
        }
        #endregion

        #region Constructeurs

        public AppareilRoulant()
        {
        }

        #endregion
    }
}
