/*
 * Rebuilds the CSARR table from the embedded CSARR resource and answers whether a code is listed
 * in it. Enregistrer always drops the table, recreates it through CreationTableCSARR and
 * bulk-inserts the resource lines with column 0 mapped to Code. ListeCSARR reads the codes into
 * _listeCSARR on first use and keeps them for the instance; VerifExist checks a code against that
 * list. Errors are rethrown as AramisException naming the failing step.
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
    public class CSARRSrv
    {
        /// <summary>
        /// Built on the first ListeCSARR call and not cleared by Enregistrer, so it keeps the codes
        /// as first read.
        /// </summary>
        List<string> _listeCSARR;

        void CreationTableCSARR()
        {
            try
            {
                if (BaseMain.VerificationTableExist(RequeteSSR.TABLE_CSARR))
                    BaseMain.DropTable(string.Format(Requete.DROP_TABLE, RequeteSSR.TABLE_CSARR));

                // A false return from the create call becomes an exception, which the catch then
                // wraps with this method's name.
                if (!BaseMain.CreationNouvelleTable(RequeteSSR.CREATION_TABLE_CSARR))
                    throw new Exception(string.Format(Message.ERREUR_CREATION_TABLE, RequeteSSR.CREATION_TABLE_CSARR));
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "CreationTableCSARR");
            }
        }

        public void Enregistrer()
        {
            StreamWriter streamW = null;
            StreamReader strw = null;
            try
            {
                // Unlike the CCAM loader, an existing table is dropped and reloaded on every call.
                if (BaseMain.VerificationTableExist(RequeteSSR.TABLE_CSARR))
                    BaseMain.DropTable(string.Format(Requete.DROP_TABLE, RequeteSSR.TABLE_CSARR));

                CreationTableCSARR();

                MemoryStream mStream = new MemoryStream(Encoding.Default.GetBytes(Resources.CSARR));
                strw = new StreamReader(mStream);
                Format fmt = new Format();
                fmt.ChampFormat.Clear();
                fmt.ChampFormat.Add(new ChampFormat("Code", 0));
                // Each resource line gives one Code from its first column.
                BaseMain.InsertionParFichierParFormat(RequeteSSR.INSERTION_TABLE_CSARR, strw, fmt);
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

        public List<string> ListeCSARR()
        {

            if (_listeCSARR == null)
            {
                // The field is assigned first and the rows are appended to it as they are read.
                _listeCSARR = new List<string>();
                // The table name in the query is fixed here, separate from RequeteSSR.TABLE_CSARR.
                List<List<object>> listeActeCSARR = BaseMain.Selection("select code from CSARR");
                foreach (List<object> ligne in listeActeCSARR)
                    _listeCSARR.Add(ligne[0].ToString());
            }
            return _listeCSARR;
        }

        public bool VerifExist(string code)
        {
            try
            {
                // Exact, case-sensitive lookup in the cached list.
                if (ListeCSARR().Contains(code))
                    return true;
                else
                    return false;
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "VerifExist");
            }
        }
    }
}
