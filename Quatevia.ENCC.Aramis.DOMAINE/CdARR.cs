/*
 * Wraps a single Code string in a mutable class with an empty constructor; Code stays null until
 * assigned.
 */
using System;

namespace Quatevia.ENCC.Aramis.DOMAINE
{
    public class CdARR
    {
        #region Attributs

        private String _code;

        #endregion

        #region Accesseurs

        public String Code
        {
            get { return _code; }
            set { _code = value; }
        }
        #endregion

        #region Constructeurs

        public CdARR()
        {
        }

        #endregion
    }
}
