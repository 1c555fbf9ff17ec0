using System;

namespace Quatevia.ENCC.Aramis.DOMAINE
{
    /// <summary>
    /// Same fields as ChargeSpePharma plus an integer Nature. The two share no base other than
    /// Charge, so a change to the common fields has to be made in both.
    /// </summary>
    public class ChargeTransCptTiers : Charge
    {
        #region Attributs
        private String _identifiantsejour;
        private int _typedepense;
        private DateTime _date;
        private int _nature;
        private decimal _montant;
        private String _codeucdlpp;
        /// <summary>
        /// Starts at -1, not the int default of 0.
        /// </summary>
        private int _idRHSCorresp = -1;
        /// <summary>
        /// Starts empty, so a new charge holds neither "0" nor "1" from the Flag summary until set.
        /// </summary>
        private String _flag = String.Empty;
        #endregion

        #region Accesseurs
        public String IdentifiantSejour
        {
            get { return _identifiantsejour; }
            set { _identifiantsejour = value; }
        }


        public int TypeDepense
        {
            get { return _typedepense; }
            set { _typedepense = value; }
        }


        public DateTime Date
        {
            get { return _date; }
            set { _date = value; }
        }


        public int Nature
        {
            get { return _nature; }
            set { _nature = value; }
        }


        public decimal Montant
        {
            get { return _montant; }
            set { _montant = value; }
        }


        public String CodeUcdLpp
        {
            get { return _codeucdlpp; }
            set { _codeucdlpp = value; }
        }


        public int IdRHSCorresp
        {
            get { return _idRHSCorresp; }
            set { _idRHSCorresp = value; }
        }


        /// <summary>
        /// 0 : pas de modification
        /// 1 : la date de la charge spé a été modifiée ou est nouvelle, il faudra regarder si le taux de TVA est identique pour toutes les charges spé du même jour pour la même unité (rer 3514)
        /// </summary>
        public String Flag
        {
            get { return _flag; }
            set { _flag = value; }
        }
        #endregion
    }
}
