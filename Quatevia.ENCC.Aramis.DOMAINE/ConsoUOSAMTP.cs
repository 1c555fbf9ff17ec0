/*
 * Records a count of consumed units for a stay against a SAMT number and an act code, with its own
 * Id and a link field. It does not derive from Conso.
 */
using System;

namespace Quatevia.ENCC.Aramis.DOMAINE
{
    public class ConsoUOSAMTP
    {
        #region Attributs
        private String _identifiantSejour;
        private int _id;
        /// <summary>
        /// Integer count with no lower bound enforced; it is 0 when never set.
        /// </summary>
        private int _nombreUOConso;
        private String _numeroSAMT;
        private String _codeActe;
        /// <summary>
        /// Stays -1 until assigned, as in most of the consumption and charge types.
        /// </summary>
        private int _idRHSCorresp = -1;
        #endregion

        #region Accesseurs
        public String IdentifiantSejour
        {
            get { return _identifiantSejour; }
            set { _identifiantSejour = value; }
        }


        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }


        public int NombreUOConso
        {
            get { return _nombreUOConso; }
            set { _nombreUOConso = value; }
        }


        public String NumeroSAMT
        {
            get { return _numeroSAMT; }
            set { _numeroSAMT = value; }
        }


        public String CodeActe
        {
            get { return _codeActe; }
            set { _codeActe = value; }
        }


        public int IdRHSCorresp
        {
            get { return _idRHSCorresp; }
            set { _idRHSCorresp = value; }
        }
        #endregion
    }
}
