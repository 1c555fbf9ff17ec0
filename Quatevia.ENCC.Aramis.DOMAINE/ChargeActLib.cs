/*
 * Extends Charge with the data of one dated fee for a stay, including a Statut type imported from
 * the AramisBase.DOMAINE namespace. Every member is a plain get/set property with no checks.
 */
using System;
using Quatevia.ENCC.AramisBase.DOMAINE;


namespace Quatevia.ENCC.Aramis.DOMAINE
{
    public class ChargeActLib : Charge
    {
        #region attributs
        private String _identifiantSejour;
        private DateTime _date;
        private int _typehonoraire;
        /// <summary>
        /// decimal keeps exact cent values, so sums of Montant carry no binary rounding error.
        /// </summary>
        private decimal _montant;
        private Statut _statut;
        /// <summary>
        /// Stays -1 until assigned, rather than the int default 0.
        /// </summary>
        private int _idRHSCorresp = -1;
        /// <summary>
        /// Empty until set, so code reading Flag meets '' as well as the '0' and '1' values its
        /// summary lists.
        /// </summary>
        private String _flag = String.Empty;
        #endregion

        #region accesseurs
        
        public String IdentifiantSejour
        {
            get { return _identifiantSejour; }
            set { _identifiantSejour = value; }
        }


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


        public Statut StatutFichier
        {
            get { return _statut; }
            set { _statut = value; }
        }


        public int IdRHSCorresp
        {
            get { return _idRHSCorresp; }
            set { _idRHSCorresp = value; }
        }


        /// <summary>
        /// 0 : pas de modification
        /// 1 : modification de la nature ou du montant
        /// </summary>
        public String Flag
        {
            get { return _flag; }
            set { _flag = value; }
        }
        #endregion
    }
}
