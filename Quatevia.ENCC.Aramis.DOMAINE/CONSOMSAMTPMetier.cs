/*
 * Extends Conso, which supplies the Id, with string codes, a date, an integer duration and a link
 * field, all stored as plain mutable properties with no checks. Only IdRHSCorresp and Flag start
 * with values other than the type defaults.
 */
using System;

namespace Quatevia.ENCC.Aramis.DOMAINE
{
    public class CONSOMSAMTPMetier : Conso
    {
        #region attributs
        private String _identifiantsejour;
        private DateTime _date;
        private String _codecdArr;
        /// <summary>
        /// Plain int with no unit or range enforced; it starts at 0, and any value, including a
        /// negative one, is stored as given.
        /// </summary>
        private int _dureeacte;
        private String _numeroSAMTM;
        private String _numeroSAMTP;
        /// <summary>
        /// Stays -1 until assigned, unlike the 0 an unset int would give, so callers test against
        /// -1.
        /// </summary>
        private int _idRHSCorresp = -1;
        private String _codeAppareillage;
        private String _codeModulateurLieu;
        private String _codeModulateurPatient1;
        private String _codeModulateurPatient2;
        /// <summary>
        /// Starts as String.Empty, which is neither of the values '0' or '1' listed on Flag, so
        /// readers must also expect the empty string.
        /// </summary>
        private String _flag = String.Empty;
        #endregion

        #region Accesseurs
        public String IdentifiantSejour
        {
            get { return _identifiantsejour; }
            set { _identifiantsejour = value; }
        }


        /// <summary>
        /// A DateTime struct, so when never set it holds DateTime.MinValue rather than null.
        /// </summary>
        public DateTime Date
        {
            get { return _date; }
            set { _date = value; }
        }


        public String CodecdARR
        {
            get { return _codecdArr; }
            set { _codecdArr = value; }
        }


        public int DureeActe
        {
            get { return _dureeacte; }
            set { _dureeacte = value; }
        }


        public String NumeroSAMTM
        {
            get { return _numeroSAMTM; }
            set { _numeroSAMTM = value; }
        }


        public String NumeroSAMTP
        {
            get { return _numeroSAMTP; }
            set { _numeroSAMTP = value; }
        }


        public int IdRHSCorresp
        {
            get { return _idRHSCorresp; }
            set { _idRHSCorresp = value; }
        }


        public String CodeAppareillage
        {
            get { return _codeAppareillage; }
            set { _codeAppareillage = value; }
        }


        public String CodeModulateurLieu
        {
            get { return _codeModulateurLieu; }
            set { _codeModulateurLieu = value; }
        }


        public String CodeModulateurPatient1
        {
            get { return _codeModulateurPatient1; }
            set { _codeModulateurPatient1 = value; }
        }


        public String CodeModulateurPatient2
        {
            get { return _codeModulateurPatient2; }
            set { _codeModulateurPatient2 = value; }
        }


        /// <summary>
        /// 0 : pas de modification
        /// 1 : peut être que la date a changé - du coup la qualif en interne n'est plus bonne car un SS4 ou SM4 (cf 3993) est forcé
        /// </summary>
        public String Flag
        {
            get { return _flag; }
            set { _flag = value; }
        }
        #endregion
    }
}
