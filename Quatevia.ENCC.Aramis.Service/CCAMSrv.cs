/*
 * Loads codes from the embedded CCAM resource into a database table once, and answers whether a
 * given code is among them. Enregistrer creates the table through CreationTableCCAM only when it
 * is absent, then bulk-inserts the resource text. ListeCCAM reads the table into _listeCCAM on
 * first use, and VerifExist tests membership against that cached list. Failures are rethrown as
 * AramisException tagged with the name of the failing step.
 */
using System;
using System.Collections.Generic;
using static Quatevia.ENCC.AramisBase.SERVICE.Etat;
using Quatevia.ENCC.AramisBase.Common;
using System.Data;
using Quatevia.ENCC.AramisBase.SERVICE;
using System.IO;
using System.Text;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.Aramis.Service.Properties;

namespace Quatevia.ENCC.Aramis.Service
{
    public class CCAMSrv
    {
        /// <summary>
        /// Filled on the first ListeCCAM call and never cleared, so rows inserted afterwards are
        /// not seen by this instance.
        /// </summary>
        List<string> _listeCCAM;

        void CreationTableCCAM()
        {
            try
            {
                if (BaseMain.VerificationTableExist(RequeteSSR.TABLE_CCAM))
                    BaseMain.DropTable(string.Format(Requete.DROP_TABLE, RequeteSSR.TABLE_CCAM));

                // A false return is turned into an exception, so callers never go on to insert
                // into a table that does not exist.
                if (!BaseMain.CreationNouvelleTable(RequeteSSR.CREATION_TABLE_CCAM))
                    throw new Exception(string.Format(Message.ERREUR_CREATION_TABLE, RequeteSSR.CREATION_TABLE_CCAM));
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "CreationTableCCAM");
            }
        }

        public void Enregistrer()
        {
            StreamWriter streamW = null;
            StreamReader strw = null;
            try
            {
                // An existing table is left as it is and not reloaded, so the resource is inserted
                // only when the table is missing.
                if (BaseMain.VerificationTableExist(RequeteSSR.TABLE_CCAM))
                    return;

                CreationTableCCAM();

                // The resource string is read through an in-memory stream, so no file on disk is
                // involved.
                MemoryStream mStream = new MemoryStream(Encoding.Default.GetBytes(Resources.CCAM));
                strw = new StreamReader(mStream);
                Format fmt = new Format();
                fmt.ChampFormat.Clear();
                // A single field is mapped: column 0 of each resource line fills Code.
                fmt.ChampFormat.Add(new ChampFormat("Code", 0));
                BaseMain.InsertionParFichierParFormat(RequeteSSR.INSERTION_TABLE_CCAM, strw, fmt);
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "Enregistrer");
            }
            finally
            {
                if (streamW != null)
                {
                    streamW.Close();
                }
                if (strw != null)
                {
                    strw.Close();
                }
            }
        }

        public List<string> ListeCCAM()
        {

            if (_listeCCAM == null)
            {
                List<string> listeCCAM = new List<string>();
                // The query text is written here rather than taken from RequeteSSR, so it relies
                // on the table being named CCAM.
                List<List<object>> listeActeCCAM = BaseMain.Selection("select code from CCAM");
                foreach (List<object> ligne in listeActeCCAM)
                    listeCCAM.Add(ligne[0].ToString());
                _listeCCAM = listeCCAM;
            }
            return _listeCCAM;
        }

        public bool VerifExist(string code)
        {
            try
            {
                // List.Contains compares exactly and is case-sensitive, so surrounding spaces or a
                // different letter case give false.
                if (ListeCCAM().Contains(code))
                    return true;
                else
                    return false;
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "VerifExistListeCCAM");
            }
        }
    }
}
