/*
 * Base class for the consumption types, giving each an integer Id that starts at 0.
 */
namespace Quatevia.ENCC.Aramis.DOMAINE
{
    public class Conso
    {
        #region attributs
        private int _id;
        #endregion

        #region Accesseurs
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }
        #endregion
    }
}
