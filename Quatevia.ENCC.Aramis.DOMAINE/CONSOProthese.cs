/*
 * Extends Conso with a minute count, a stay identifier, a CodeSa and a link field, all plain
 * mutable properties.
 */
using System;

namespace Quatevia.ENCC.Aramis.DOMAINE
{
    public class CONSOProthese : Conso
    {
        #region attributs
        /// <summary>
        /// No range is enforced; the value is 0 when never set.
        /// </summary>
        private int _nombreminute;
        private String _identifiantsejour;
        /// <summary>
        /// Stays -1 until assigned, so an unset link can be told apart from a link to id 0.
        /// </summary>
        private int _idRHSCorresp = -1;
        private String _codeSa;
        #endregion

        #region Accesseurs
        public int NombreMinute
        {
            get { return _nombreminute; }
            set { _nombreminute = value; }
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
    }
}
