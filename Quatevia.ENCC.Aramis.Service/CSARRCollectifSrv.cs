/*
 * Rebuilds the CSARRCollectif table from an embedded resource and answers whether a code belongs
 * to it. Unlike the other code tables, Enregistrer drops any existing table before
 * CreationTableCSARRCollectif and reloads every line, so each call starts from the resource again.
 * VerifExist fills _listeCSARRCollectif from the table on first use and then answers from memory.
 * RepTrav holds a working directory that defaults to the current establishment's path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using static Quatevia.ENCC.AramisBase.SERVICE.Etat;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.Aramis.Service.Properties;
using Quatevia.ENCC.AramisBase.SERVICE;
using Quatevia.ENCC.AramisBase.Common;

namespace Quatevia.ENCC.Aramis.Service
{
    public class CSARRCollectifSrv
    {
        /// <summary>
        /// Loaded by the first VerifExist call and kept afterwards; Enregistrer does not reset it,
        /// so a rebuild after that point is not reflected here.
        /// </summary>
        List<string> _listeCSARRCollectif;

        string _repTrav;
        /// <summary>
        /// The first get with no value set takes EtabEnCours.CheminEtablissement; setting null
        /// makes the next get read that path again.
        /// </summary>
        public string RepTrav
        {
            get
            {
                if (_repTrav == null)
                {
                    _repTrav = EtabEnCours.CheminEtablissement;
                }
                return _repTrav;
            }
            set { _repTrav = value; }
        }

        public void Enregistrer()
        {
            StreamWriter streamW = null;
            StreamReader strw = null;
            try
            {
                // The drop is done here because CreationTableCSARRCollectif only creates and fails
                // if the table exists.
                if (BaseMain.VerificationTableExist(RequeteSSR.TABLE_CSARRCollectif))
                    BaseMain.DropTable(string.Format(Requete.DROP_TABLE, RequeteSSR.TABLE_CSARRCollectif));

                CreationTableCSARRCollectif();

                MemoryStream mStream = new MemoryStream(Encoding.Default.GetBytes(Resources.CSARRCollectif));
                strw = new StreamReader(mStream);
                Format fmt = new Format();
                fmt.ChampFormat.Clear();
                fmt.ChampFormat.Add(new ChampFormat("Code", 0));
                // Only column 0 of each line is kept, as Code.
                BaseMain.InsertionParFichierParFormat(RequeteSSR.INSERTION_TABLE_CSARRCollectif, strw, fmt);
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "CSARRCollectif-Enregistrer");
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

        public bool VerifExist(string code)
        {
            try
            {
                // The list is assigned before the query, and the rows are appended into it as they
                // are read.
                if (_listeCSARRCollectif == null)
                {
                    _listeCSARRCollectif = new List<string>();
                    List<List<object>> listeActeCSARR_codeRetour = BaseMain.Selection("select code from CSARRCollectif");
                    foreach (List<object> ligne in listeActeCSARR_codeRetour)
                        _listeCSARRCollectif.Add(ligne[0].ToString());
                }

                // Exact, case-sensitive comparison against the cached codes.
                if (_listeCSARRCollectif.Contains(code))
                    return true;
                else
                    return false;
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "VerifExistCSARRCollectif");
            }
        }

        void CreationTableCSARRCollectif()
        {
            try
            {
                if (!BaseMain.CreationNouvelleTable(RequeteSSR.CREATION_TABLE_CSARRCollectif))
                    throw new Exception(string.Format(Message.ERREUR_CREATION_TABLE, RequeteSSR.TABLE_CSARRCollectif));
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "CreationTableCSARRCollectif");
            }
        }

    }
}
