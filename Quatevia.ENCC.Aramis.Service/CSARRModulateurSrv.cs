/*
 * Maps CSARR codes to the modulateur codes allowed with them, loaded from the
 * ActesCSARRmodulateurs resource into a database table. Enregistrer always recreates the table
 * through CreationTableCsarrModulateur and bulk-inserts two-column lines. ListeCodeCSARRModulateur
 * reads the table once into _dicoCsarrModulateur, joining the modulateurs of each CSARR code into
 * a semicolon-terminated string. ControlerCodeSARRCodeModulateur loads that cache if needed and
 * tests whether a pair is present.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using static Quatevia.ENCC.AramisBase.SERVICE.Etat;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.Common;
using Quatevia.ENCC.Aramis.Service.Properties;
using Quatevia.ENCC.AramisBase.SERVICE;

namespace Quatevia.ENCC.Aramis.Service
{
    public class CSARRModulateurSrv
    {
        /// <summary>
        /// Key is the trimmed CSARR code; value is every trimmed modulateur for that key, each
        /// followed by ';', in the order the query returns them.
        /// </summary>
        Dictionary<string, string> _dicoCsarrModulateur;

        /// <summary>
        /// Public and self-contained: it drops any existing table first, so calling it alone
        /// empties the data until Enregistrer reloads it.
        /// </summary>
        public void CreationTableCsarrModulateur()
        {
            try
            {
                if (BaseMain.VerificationTableExist(RequeteSSR.TABLE_CSARRMODULATEUR))
                    BaseMain.DropTable(string.Format(Requete.DROP_TABLE, RequeteSSR.TABLE_CSARRMODULATEUR));

                if (!BaseMain.CreationNouvelleTable(RequeteSSR.CREATION_TABLE_CSARRMODULATEUR))
                    throw new Exception(string.Format(Message.ERREUR_CREATION_TABLE, RequeteSSR.CREATION_TABLE_CSARRMODULATEUR));
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "CreationTableCsarrModulateur");
            }
        }

        public void Enregistrer()
        {
            StreamWriter streamW = null;
            StreamReader strw = null;
            try
            {
                // No existence check here, so every call drops the table and inserts all resource
                // lines again.
                CreationTableCsarrModulateur();

                MemoryStream mStream = new MemoryStream(Encoding.Default.GetBytes(Resources.ActesCSARRmodulateurs));
                strw = new StreamReader(mStream);
                Format fmt = new Format();
                fmt.ChampFormat.Clear();
                fmt.ChampFormat.Add(new ChampFormat("CSARR", 0));
                // Column 0 of each line fills CSARR and column 1 fills Modulateur.
                fmt.ChampFormat.Add(new ChampFormat("Modulateur", 1));
                BaseMain.InsertionParFichierParFormat(RequeteSSR.INSERTION_CSARRMODULATEUR, strw, fmt);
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

        public Dictionary<string, string> ListeCodeCSARRModulateur()
        {
            try
            {
                if (_dicoCsarrModulateur == null)
                {
                    _dicoCsarrModulateur = new Dictionary<string, string>();
                    string codeCsarr, code;
                    List<List<object>> listeInfoCSARR_Modulateur = BaseMain.Selection(RequeteSSR.SELECT_CSARRMODULATEUR);
                    foreach (List<object> ligne in listeInfoCSARR_Modulateur)
                    {
                        // Both values are trimmed, so lookups must use the trimmed form of the
                        // CSARR code.
                        codeCsarr = ligne[0].ToString().Trim();
                        code = ligne[1].ToString().Trim();
                        // A code seen again appends to its entry: rows (A1, X) and (A1, Y) give
                        // "X;Y;".
                        if (_dicoCsarrModulateur.ContainsKey(codeCsarr))
                            _dicoCsarrModulateur[codeCsarr] += code + ";";
                        else
                            _dicoCsarrModulateur.Add(codeCsarr, code + ";");
                    }
                }
                return _dicoCsarrModulateur;
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "ListeCodeCSARRModulateur");
            }
        }
		
		/// <summary>
		/// Returns true only when the pair was loaded from the table; an unknown CSARR code gives
		/// false rather than an error.
		/// </summary>
		public bool ControlerCodeSARRCodeModulateur(string codCSAR, string codModul)
		{
			try
			{
				// Only the field is checked, so a cache that has already been built is reused even
				// if the table has since been rebuilt.
				if(_dicoCsarrModulateur == null)
				{
					ListeCodeCSARRModulateur();
				}
				bool ret = false;
				// The leading ';' makes each modulateur a whole token: for "X;Y;" the string
				// ";X;Y;" contains ";Y;", while a partial code such as "Z" searches ";Z;" and is
				// not found.
				if(_dicoCsarrModulateur.ContainsKey(codCSAR) && (";" + _dicoCsarrModulateur[codCSAR]).Contains(";" + codModul + ";"))
				{
					ret = true;
				}
				else
				{
					ret = false;
				}
				return ret;
			}
			catch(Exception ex)
			{
				throw new AramisException(ex, "ControlerCodeSARRCodeModulateur");
			}
		}
		
    }
}
