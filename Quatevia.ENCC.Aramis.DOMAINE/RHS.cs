/*
 * Holds one RHS record as mutable properties: unit, stay and administrative numbers, entry and
 * exit dates, a week number, two day strings and presence dates. The only computed member is
 * HospitComplete, derived from TypeHospit.
 */
using System;

namespace Quatevia.ENCC.Aramis.DOMAINE
{
    #region RHS
    public class RHS
    {
        #region Attributs
        /// <summary>
        /// Starts at -1, so an RHS whose Id was never assigned shows -1 rather than 0.
        /// </summary>
        private int _id = -1;
        private String _numum;
        private String _numsejourSSR;
        private String _numadministratif;
        /// <summary>
        /// Initialised to the empty string rather than null, so HospitComplete returns false on a
        /// new object without needing a null case.
        /// </summary>
        private string _typeHospit = "";
        /// <summary>
        /// DateTime values default to DateTime.MinValue when never set.
        /// </summary>
        private DateTime _dateentree;
        private DateTime _datesortie;
        private String _numerosemaine;
        /// <summary>
        /// Kept as strings, so any numeric use needs parsing first.
        /// </summary>
        private String _journeehwe;
        private String _journeewe;
        private String _numsejourinternearamis;
        private String _datesPresences;
        #endregion

        #region Accesseurs
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }


        public String NumUm
        {
            get { return _numum; }
            set { _numum = value; }
        }
      

        public String NumsejourSSR
        {
            get { return _numsejourSSR; }
            set { _numsejourSSR = value; }
        }


        public String NumAdministratif
        {
            get { return _numadministratif; }
            set { _numadministratif = value; }
        }


        public String TypeHospit
        {
            get { return _typeHospit; }
            set { _typeHospit = value; }
        }


        public bool HospitComplete
        {
            get
            {
                // Exact ordinal match on '1'. For example, '1' gives true, while '01', ' 1', '2'
                // or the default '' give false; a null TypeHospit also gives false.
                if (_typeHospit == "1") return true;
                else return false;
            }
        }


        public DateTime DateEntree
        {
            get { return _dateentree; }
            set { _dateentree = value; }
        }


        public DateTime DateSortie
        {
            get { return _datesortie; }
            set { _datesortie = value; }
        }


        public String NumeroSemaine
        {
            get { return _numerosemaine; }
            set { _numerosemaine = value; }
        }


        public String JourneeHWE
        {
            get { return _journeehwe; }
            set { _journeehwe = value; }
        }


        public String JourneeWE
        {
            get { return _journeewe; }
            set { _journeewe = value; }
        }


        public String NumsejourInterneAramis
        {
            get { return _numsejourinternearamis; }
            set { _numsejourinternearamis = value; }
        }


        public String DatesPresences
        {
            get { return _datesPresences; }
            set { _datesPresences = value; }
        }
        #endregion
    }
    #endregion
}
