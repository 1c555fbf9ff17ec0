/*
 * Loads the codes from the CSARRavecCodesABC resource into a database table once, and tells
 * whether a code is among them. Enregistrer returns at once when the table exists; otherwise
 * CreationTableCSARR_abc builds it and the resource lines are bulk-inserted with column 0 mapped
 * to Code. ListeCSARR_abc reads the table once per instance into _listeCSARR_abc, and VerifExist
 * checks a code against that list. Errors are wrapped in AramisException with a step label.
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
    public class CSARRCodeABCSrv
    {
        /// <summary>
        /// Cached result of ListeCSARR_abc; it stays null until a read succeeds.
        /// </summary>
        List<string> _listeCSARR_abc;

        void CreationTableCSARR_abc()
        {
            try
            {
                if (BaseMain.VerificationTableExist(RequeteSSR.TABLE_CSARR_abc))
                    BaseMain.DropTable(string.Format(Requete.DROP_TABLE, RequeteSSR.TABLE_CSARR_abc));

                if (!BaseMain.CreationNouvelleTable(RequeteSSR.CREATION_TABLE_CSARR_abc))
                    throw new Exception(string.Format(Message.ERREUR_CREATION_TABLE, RequeteSSR.CREATION_TABLE_CSARR_abc));
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "CreationTableCSARR_abc");
            }
        }

        public void Enregistrer()
        {
            StreamWriter streamW = null;
            StreamReader strw = null;
            try
            {
                // When the table is already present nothing is reloaded, so later changes to the
                // resource only reach a database that lacks the table.
                if (BaseMain.VerificationTableExist(RequeteSSR.TABLE_CSARR_abc))
                    return;

                CreationTableCSARR_abc();

                MemoryStream mStream = new MemoryStream(Encoding.Default.GetBytes(Resources.CSARRavecCodesABC));
                strw = new StreamReader(mStream);
                Format fmt = new Format();
                fmt.ChampFormat.Clear();
                fmt.ChampFormat.Add(new ChampFormat("Code", 0));
                // Each line of the resource supplies one Code value taken from its first column.
                BaseMain.InsertionParFichierParFormat(RequeteSSR.INSERTION_TABLE_CSARR_abc, strw, fmt);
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

        public List<string> ListeCSARR_abc()
        {

            // The rows are collected in a local list and stored in the field only once the loop
            // ends, so a failed query leaves the cache null and the next call queries again.
            if (_listeCSARR_abc == null)
            {
                List<string> listeCSARR_abc = new List<string>();
                // The table name in this query is fixed here, apart from
                // RequeteSSR.TABLE_CSARR_abc.
                List<List<object>> listeCSARRAbc = BaseMain.Selection("select code from CSARR_abc");
                foreach (List<object> ligne in listeCSARRAbc)
                    listeCSARR_abc.Add(ligne[0].ToString());
                _listeCSARR_abc = listeCSARR_abc;
            }
            return _listeCSARR_abc;
        }

        public bool VerifExist(string code)
        {
            try
            {
                // The match is exact and case-sensitive; a code with a trailing space is not
                // found.
                if (ListeCSARR_abc().Contains(code))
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
