/*
 * Describes one step of a stay's path as plain properties: the week and SAC numbers as strings,
 * and an integer Ordre giving the step's position.
 */
using System;

namespace Quatevia.ENCC.Aramis.DOMAINE
{
    public class ParcoursPatient
    {
        #region attributs
        private int _id;
        private String _identifiantSejour;
        /// <summary>
        /// A string here, unlike the int NumeroSemaine of ConsoSIIPSSAC.
        /// </summary>
        private String _numeroSemaine;
        private String _numeroSac;
        /// <summary>
        /// Nothing here keeps Ordre unique or gapless for a stay; 0 is the default.
        /// </summary>
        private int _ordre;
        #endregion

        #region accesseurs
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public String IdentifiantSejour
        {
            get { return _identifiantSejour; }
            set { _identifiantSejour = value; }
        }


        public String NumeroSemaine
        {
            get { return _numeroSemaine; }
            set { _numeroSemaine = value; }
        }


        public String NumeroSac
        {
            get { return _numeroSac; }
            set { _numeroSac = value; }
        }


        public int Ordre
        {
            get { return _ordre; }
            set { _ordre = value; }
        }
        #endregion
    }
}
