/*
 * Keeps a table that maps a principal establishment identifier to one or more geographic
 * identifiers, and reads and updates it. InitialiserTableEtabGeo creates the table and fills it
 * from a bundled text file, but only when the table does not yet exist. Both the lookup and the
 * update call it first, so neither runs against a missing table. TransformeEnListEtabGeo maps the
 * query rows to EtablissementGeo objects. Both lookups return at least one entry, falling back to
 * the principal identifier itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Quatevia.ENCC.AramisBase.DAL;
using Quatevia.ENCC.AramisBase.Common;
using Quatevia.ENCC.AramisBase.DOMAINE;
using System.IO;
using System.Data;

namespace Quatevia.ENCC.AramisBase.SERVICE
{
    public  class EtablissementGeoSrv
    {
		
        /// <summary>
        /// When the table already exists, nothing is read or reloaded, so later edits to the
        /// resource file reach only databases that never had the table. It works on Etat.BaseEtab,
        /// so it targets whichever database is current at call time.
        /// </summary>
        public void InitialiserTableEtabGeo()
        {
            StreamReader fichier = null;
            try
            {
                if (!Etat.BaseEtab.VerificationTableExist(Requete.TABLE_ETAB_GEO))
                {
                    if (!Etat.BaseEtab.CreationNouvelleTable(Requete.CREATION_TABLE_ETAB_GEO))
                        throw new Exception(string.Format( Message.ERREUR_CREATION_TABLE,Requete.TABLE_ETAB_GEO));

                    // The path depends on Etat.CheminApplication ending with a backslash.
                    fichier = new StreamReader(Etat.CheminApplication + "Resources\\ListeEtabGeo.txt", Encoding.Default);

                    Format formatDefini = new Format();
                    // The insert supplies only these two fields; in this code, SignaturePmsi and
                    // EstDialyseSansSejour are written only by MAJEtablissementGeo.
                    formatDefini.ChampFormat.Add(new ChampFormat("FinessPrincipal", 0, 0, DbType.String));
                    formatDefini.ChampFormat.Add(new ChampFormat("FinessGeo", 2, 0, DbType.String));

                    try
                    {
                        if (!Etat.BaseEtab.InsertionParFichierParFormat(Requete.INSERTION_ETAB_GEO, fichier, formatDefini))
                            throw new Exception(string.Format(Message.ERREUR_INSERTION_TABLE,Requete.INSERTION_ETAB_GEO));

                    }
                    catch (Exception ex)
                    {
                        // If loading fails after creation, the table is dropped. The next call
                        // then sees no table and retries, instead of skipping a half-filled table
                        // forever.
                        Etat.BaseEtab.DropTable(string.Format(Requete.DROP_TABLE, Requete.TABLE_ETAB_GEO));
                        throw ex;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "InitialiserTableEtabGeo");
            }
            finally
            {
                // Runs on every path, including drop-and-rethrow; the reader is still null when
                // the table existed or creation failed.
                if (fichier != null)
                    fichier.Close();
            }
        }



        /// <summary>
        /// Fixed mapping with no database access. Two specific principal identifiers each map to a
        /// hard-coded geographic identifier, and any other value maps to itself. The list therefore
        /// always holds exactly one entry, and its flags keep the defaults that EtablissementGeo
        /// gives them.
        /// </summary>
        public List<EtablissementGeo> ObtenirListeEtabGeoHAD(string finessPrincipal)
        {
            try
            {
                 List<EtablissementGeo> listEtabGeo=new List<EtablissementGeo>();
                 if (finessPrincipal == "670000652")
                 {
                     EtablissementGeo etablGeoES31 = new EtablissementGeo();
                     etablGeoES31.FinessPrincipal = finessPrincipal;
                     etablGeoES31.FinessGeo = "670005479";
                     listEtabGeo.Add(etablGeoES31);
                 }
                 else if (finessPrincipal == "000000001")
                 {
                     EtablissementGeo etablGeoES41 = new EtablissementGeo();
                     etablGeoES41.FinessPrincipal = finessPrincipal;
                     etablGeoES41.FinessGeo = "991156027";
                     listEtabGeo.Add(etablGeoES41);
                 }
                 else
                 {
                     EtablissementGeo etablGeoDefault = new EtablissementGeo();
                     etablGeoDefault.FinessPrincipal = finessPrincipal;
                     etablGeoDefault.FinessGeo = finessPrincipal;
                     listEtabGeo.Add(etablGeoDefault);
                 }
                 return listEtabGeo;

            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "ObtenirListeEtabGeoHAD " + finessPrincipal);
            }
        }
		

        public List<EtablissementGeo> ObtenirListeEtabGeo(string finessPrincipal)
        {
            try
            {
                InitialiserTableEtabGeo();
                List<EtablissementGeo> listEtabGeo = TransformeEnListEtabGeo(Etat.BaseEtab.Selection(string.Format(Requete.SELECT_ETAB_GEO, finessPrincipal) )  );
                // When no row matches, a single entry pointing the establishment at itself keeps
                // the result non-empty. Unlike mapped rows, this entry does not get EstDialyse set
                // here.
                if( listEtabGeo.Count <= 0 ) //on recence de toute facon , pas de signature PMSi physique
                {
                    EtablissementGeo etablGeo = new EtablissementGeo();
                    etablGeo.FinessPrincipal = finessPrincipal;
                    etablGeo.FinessGeo = finessPrincipal;
                    listEtabGeo.Add( etablGeo );
                }
				
                return listEtabGeo;
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "ObtenirListeEtabGeo " + finessPrincipal);
            }
        }

        /// <summary>
        /// Each row must hold at least four columns, in this order: principal, geographic, the
        /// dialysis-without-stay flag, and the signature. A shorter row throws, and the exception
        /// is wrapped as AramisException.
        /// </summary>
        private List<EtablissementGeo> TransformeEnListEtabGeo(List<List<object>> list)
        {
            List<EtablissementGeo> listEtabGeo = new List<EtablissementGeo>();
            try
            {
                foreach (List<object> listChamps in list)
                {
                    EtablissementGeo etabGeo = new EtablissementGeo();
                    etabGeo.FinessPrincipal = Convert.ToString(listChamps[0]);
                    etabGeo.FinessGeo = Convert.ToString(listChamps[1]);
                    // DBNull and empty strings are turned into false before Convert.ToBoolean
                    // runs, because converting either would throw. A value such as "True" yields
                    // true.
                    etabGeo.EstDialyseSansSejour = !listChamps[2].Equals(DBNull.Value) && listChamps[2].ToString() != "" && Convert.ToBoolean(listChamps[2]);
                    etabGeo.SignaturePmsi = Convert.ToString(listChamps[3]);
                    // Every row read from the table is marked as dialysis, whatever its flag
                    // column holds.
                    etabGeo.EstDialyse = true;
                    listEtabGeo.Add(etabGeo);
                }
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "TransformeEnListEtabGeo");
            }
            return listEtabGeo;
        }

        public void MAJEtablissementGeo(EtablissementGeo etabGeo)
        {
            try
            {
                InitialiserTableEtabGeo();
                Format formatDefini = new Format();
                formatDefini.ChampFormat.Add(new ChampFormat("FinessGeo", 0, 0, DbType.String, etabGeo.FinessGeo));
                formatDefini.ChampFormat.Add(new ChampFormat("SignaturePmsi", 0, 0, DbType.String, etabGeo.SignaturePmsi));
                formatDefini.ChampFormat.Add(new ChampFormat("EstDialyseSansSejour", 0, 0, DbType.Boolean, etabGeo.EstDialyseSansSejour));
                // ExecuterRequete reports failure by returning false, which is turned into an
                // exception so callers see it.
                if (!Etat.BaseEtab.ExecuterRequete(Requete.UPDATE_ETAB_GEO_SIGNATURE_PMSI, formatDefini))
                    throw new Exception("Erreur UPDATE_ETAB_GEO");
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "MAJEtablissementGeo");
            }
        }
    }
}
