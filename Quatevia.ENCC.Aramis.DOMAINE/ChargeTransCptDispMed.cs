/*
 * Extends Charge with only a stay identifier, a decimal amount and a link field, stored as plain
 * properties.
 */
using System;

namespace Quatevia.ENCC.Aramis.DOMAINE
{
    public class ChargeTransCptDispMed : Charge
    {
        #region Attributs
        private String _identifiantSejour;
        private decimal _montant;
        /// <summary>
        /// -1 marks a link not yet assigned; the inherited Id starts at 0.
        /// </summary>
        private int _idRHSCorresp = -1;
        #endregion

        #region Accesseurs
        public String IdentifiantSejour
        {
            get { return _identifiantSejour; }
            set { _identifiantSejour = value; }
        }


        public decimal Montant
        {
            get { return _montant; }
            set { _montant = value; }
        }


        public int IdRHSCorresp
        {
            get { return _idRHSCorresp; }
            set { _idRHSCorresp = value; }
        }
        #endregion
    }
}
