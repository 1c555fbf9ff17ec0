/*
 * Groups an RHS id with the SSR stay number, administrative number and internal stay number of one
 * stay, as plain properties. It is declared in the AramisBase.DOMAINE namespace, the one
 * ChargeActLib imports for Statut, rather than in Aramis.DOMAINE.
 */
using System;

namespace Quatevia.ENCC.AramisBase.DOMAINE
{
    public class SejourDoublon
    {
        #region Attributs
        /// <summary>
        /// Plain int starting at 0, without the -1 default that RHS.Id uses.
        /// </summary>
        private int _idRHS;
        private String _numsejourSSR;
        private String _numadministratif;
        private String _numSejourInterne;
        #endregion
        #region Accesseurs
        public int IdRHS
        {
            get { return _idRHS; }
            set { _idRHS = value; }
        }


        public String NumSejourSSR
        {
            get { return _numsejourSSR; }
            set { _numsejourSSR = value; }
        }


        public String NumAdministratif
        {
            get { return _numadministratif; }
            set { _numadministratif = value; }
        }


        public String NumSejourInterne
        {
            get { return _numSejourInterne; }
            set { _numSejourInterne = value; }
        }
        #endregion

        #region Constructeur
        public SejourDoublon()
        {
        }
        #endregion

    }
}
