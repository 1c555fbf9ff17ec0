/*
 * Extends Charge with a dated fee, an integer fee type and a decimal amount. It links to its RHS
 * by object reference, whereas the other charge types here use an integer id.
 */
using System;

namespace Quatevia.ENCC.Aramis.DOMAINE
{
    public class ChargeMedLib : Charge
    {
        #region attributs
        private DateTime _date;
        private int _typehonoraire;
        private decimal _montant;
        /// <summary>
        /// Null until assigned, so reading RHS members through it requires a value to have been
        /// set.
        /// </summary>
        private RHS _rhs;
        #endregion

        #region accesseurs
        public DateTime Date
        {
            get { return _date; }
            set { _date = value; }
        }


        public int TypeHonoraire
        {
            get { return _typehonoraire; }
            set { _typehonoraire = value; }
        }


        public decimal Montant
        {
            get { return _montant; }
            set { _montant = value; }
        }


        public RHS RHS
        {
            get { return _rhs; }
            set { _rhs = value; }
        }

        #endregion
    }
}
