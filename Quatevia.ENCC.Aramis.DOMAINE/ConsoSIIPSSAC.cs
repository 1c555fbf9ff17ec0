/*
 * Stores one dated record for a stay with three integer point counts, a unit number, presence
 * days, a week number and links to an RHS id and a SAC number. It does not derive from Conso, so
 * it declares its own Id.
 */
using System;

namespace Quatevia.ENCC.Aramis.DOMAINE
{
    public class ConsoSIIPSSAC
    {
        #region attributs
        private String _identifiantSejour;
        private int _id;
        private DateTime _date;
        private int _pointSIIPSbase;
        private int _pointSIIPStechnique;
        private int _pointSIIPSrelationel;
        private String _numeroUM;
        /// <summary>
        /// Presence days are kept as one raw string; no format is parsed or enforced here.
        /// </summary>
        private String _joursPresences;
        /// <summary>
        /// Held as an int here, while RHS and ParcoursPatient store NumeroSemaine as a string, so
        /// matching them needs a conversion.
        /// </summary>
        private int _numeroSemaine;
        /// <summary>
        /// Unlike the IdRHSCorresp fields of the other classes, this one has no -1 initialiser and
        /// starts at 0, so a -1 test cannot detect an unset link for this type.
        /// </summary>
        private int _idRhsCorresp;
        private String _numSACCorresp;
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


        public DateTime Date
        {
            get { return _date; }
            set { _date = value; }
        }


        public int PointSIIPSBase
        {
            get { return _pointSIIPSbase; }
            set { _pointSIIPSbase = value; }
        }


        public int PointSIIPSTechnique
        {
            get { return _pointSIIPStechnique; }
            set { _pointSIIPStechnique = value; }
        }


        public int PointSIIPSRelationel
        {
            get { return _pointSIIPSrelationel; }
            set { _pointSIIPSrelationel = value; }
        }


        public String NumeroUM
        {
            get { return _numeroUM; }
            set { _numeroUM = value; }
        }


        public String JoursPresences
        {
            get { return _joursPresences; }
            set { _joursPresences = value; }
        }


        public int NumeroSemaine
        {
            get { return _numeroSemaine; }
            set { _numeroSemaine = value; }
        }


        public int IdRhsCorresp
        {
            get { return _idRhsCorresp; }
            set { _idRhsCorresp = value; }
        }


        public String NumSACCorresp
        {
            get { return _numSACCorresp; }
            set { _numSACCorresp = value; }
        }
        #endregion
    }
}
