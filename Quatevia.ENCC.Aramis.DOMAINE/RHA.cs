/*
 * Holds an Id and two sequence-number strings as mutable properties with an empty constructor; the
 * strings stay null until set.
 */
using System;

namespace Quatevia.ENCC.Aramis.DOMAINE
{
    public class RHA
    {
        #region Attributs

        private int _id;
        /// <summary>
        /// Kept as strings, so any ordering of them is textual: '10' sorts before '9'.
        /// </summary>
        private String _numseqsej;
        private String _numseqrhs;

        #endregion

        #region Accesseurs

        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }


        public String Numseqsej
        {
            get { return _numseqsej; }
            set { _numseqsej = value; }
        }


        public String Numseqrhs
        {
            get { return _numseqrhs; }
            set { _numseqrhs = value; }
        }
        #endregion

        #region Constructeur

        public RHA()
        {
        }

        #endregion
    }
}
