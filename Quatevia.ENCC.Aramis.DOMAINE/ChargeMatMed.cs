/*
 * Extends Charge with an expense over a date range for a stay. Besides the plain properties, it
 * offers a constructor that fills type, dates and amount in one call, leaving the stay identifier
 * null and IdRHSCorresp at -1.
 */
using System;

namespace Quatevia.ENCC.Aramis.DOMAINE
{
    public class ChargeMatMed : Charge
    {
        #region Attributs
        private String _identifiantsejour;
        private int _typedepense;
        /// <summary>
        /// With MinValue and MaxValue as defaults, an unset range spans every representable date,
        /// so a test such as date &gt;= DateDebut &amp;&amp; date &lt;= DateFin holds for any date.
        /// </summary>
        private DateTime _datedebut = DateTime.MinValue;
        private DateTime _datefin = DateTime.MaxValue;
        private decimal _montant;
        private int _idRHSCorresp = -1;
        #endregion

        #region Accesseurs
        public String Identifiantsejour
        {
            get { return _identifiantsejour; }
            set { _identifiantsejour = value; }
        }


        public int TypeDepense
        {
            get { return _typedepense; }
            set { _typedepense = value; }
        }


        public DateTime DateDebut
        {
            get { return _datedebut; }
            set { _datedebut = value; }
        }


        public DateTime DateFin
        {
            get { return _datefin; }
            set { _datefin = value; }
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

        #region Constructeurs
        public ChargeMatMed() {}
        /// <summary>
        /// Passing DateTime.MinValue and DateTime.MaxValue here reproduces the open range of the
        /// parameterless constructor.
        /// </summary>
        public ChargeMatMed(int typedepense,DateTime datedebut,DateTime datefin,decimal montant)
        {
            _typedepense = typedepense;
            _datedebut = datedebut;
            _datefin = datefin;
            _montant = montant;
        }
        #endregion
    }
}
