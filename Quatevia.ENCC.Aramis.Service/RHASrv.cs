/*
 * Loads RHA records from a fixed-width text file into a freshly recreated table, and reads them
 * back by id. Enregistrer first recreates the table, then opens a transaction on the shared
 * Etat.BaseEtab connection. It prepares one insert command whose two parameters are cut from each
 * line, and runs it for each line it keeps. Any error rolls back the whole import. RecupererRHA
 * selects by id and maps the rows through TransformeEnListRHA.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Quatevia.ENCC.AramisBase.Common;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.Aramis.DOMAINE;
using Quatevia.ENCC.AramisBase.SERVICE;
using System.IO;

namespace Quatevia.ENCC.Aramis.Service
{
    public class RHASrv
    {

        /// <summary>
        /// Drops the RHA table when it exists, then creates it, so each import starts from an empty
        /// table.
        /// </summary>
        private void CreationTableRHA()
        {
            try
            {
                //verification de la table
                if (Etat.BaseEtab.VerificationTableExist(RequeteSSR.TABLE_RHA))
                {
                    if (!Etat.BaseEtab.DropTable(string.Format(Requete.DROP_TABLE, RequeteSSR.TABLE_RHA)))
                    {
                        throw new Exception("Erreur suppression table rha");
                    }
                }
                //requete de creation de la table rha
                if (!Etat.BaseEtab.CreationNouvelleTable(RequeteSSR.CREATION_TABLE_RHA))
                    throw new Exception(string.Format(Message.ERREUR_CREATION_TABLE, RequeteSSR.TABLE_RHA));
            }
            catch (Exception e)
            {
                throw new AramisException(e, "CreationTableRHS");
            }            
        }
        
     
        /// <summary>
        /// methode pour enregistrer les RHA presents dans un fichier.
        /// </summary>
        /// <param name="fileName"></param>
        public void Enregistrer(string fileName)
        {
            // Declared outside the try so that the finally block can close it on both success and
            // failure.
            StreamReader ff = null;
            try
            {
                // Runs before DemarrerTransaction, outside the transaction opened below.
                CreationTableRHA();
                string s = String.Empty;
                int compteur = 0;
                ff = new StreamReader(fileName);
                Etat.BaseEtab.DemarrerTransaction();
                Etat.BaseEtab._cmd = Etat.BaseEtab._connexion.CreateCommand();
                Etat.BaseEtab._cmd.CommandText = RequeteSSR.INSERTION_RHA;
                Format format = new Format();
                // The positions and lengths given here are what RecupererValeurParametreSQL uses
                // to cut each value out of a line.
                format.ChampFormat.Add(new ChampFormat("NumSeqSej", 63, 7, DbType.String, null, null));
                format.ChampFormat.Add(new ChampFormat("NumSeqRHS", 70, 3, DbType.String, null, null));
                // Parameters are built once here and reused for every line; only their values
                // change inside the loop.
                Etat.BaseEtab._cmd.Parameters.Clear();
                for (int i = 0; i < format.ChampFormat.Count; i++)
                {
                    Etat.BaseEtab._cmd.Parameters.Add(Etat.BaseEtab.CreerParametreSQL(format.ChampFormat[i]));
                }
   
                while ((s = ff.ReadLine()) != null)
                {
                    compteur++;
                    bool anneeValide = true;
                    string semaineAnnee = "";
                    string typeRhs = "";
                    // Lines too short to hold a field get an empty string: characters 115–120 for
                    // the week/year, 132–137 for the type.
                    semaineAnnee = s.Length >= 121 ? s.Substring(115, 6) : String.Empty;
                    typeRhs = s.Length >= 138 ? s.Substring(132, 6) : String.Empty;
                    int annee = 0;
                    // The year is characters 2–5 of the six-character field, so "012024" gives
                    // 2024. An empty or non-numeric field leaves annee at 0, so that line is kept
                    // only when Etat.ANNEE_EN_COURS is 0 or less.
                    if (((semaineAnnee != String.Empty) && !int.TryParse(semaineAnnee.Substring(2, 4), out annee)) || (annee < Etat.ANNEE_EN_COURS))
                        anneeValide = false;
                    if (anneeValide == true)
                    {
                        // Lines typed RHSABS are skipped; short lines have an empty type and pass
                        // this test.
                        if (typeRhs != "RHSABS")
                        {
                            for (int i = 0; i < format.ChampFormat.Count; i++)
                            {
                                Etat.BaseEtab._cmd.Parameters[i].Value = Etat.BaseEtab.RecupererValeurParametreSQL(format.ChampFormat[i], s);
                            }
                            // Zero affected rows counts as a failure and aborts the import; the
                            // message appends the command text and its parameter collection.
                            if (Etat.BaseEtab._cmd.ExecuteNonQuery() == 0)
                            {
                                string msgErreur = string.Format("EnregistrerRHA - Erreur au moment de l'insertion : {0}", Etat.BaseEtab._cmd.CommandText + Etat.BaseEtab._cmd.Parameters);
                                throw new Exception(msgErreur);
                            }
                        }
                    }
                }
                // Commits only after every line of the file has been inserted.
                Etat.BaseEtab.ValiderTransaction();
                return;
            }
            catch (Exception e)
            {
                // Rolls back every insert made so far and rethrows, wrapped with the method name.
                Etat.BaseEtab.AnnulerTransaction();
                throw new AramisException(e, "EnregistrerRHA");
            }
            finally
            {
                //fermeture
                if (ff != null)
                    ff.Close();

            }
        }


       /// <summary>
       /// methode pour recuperer un rha par son id.
       /// </summary>
       /// <param name="id"></param>
       /// <returns></returns>
        public RHA RecupererRHA(int id)
        {
            try
            {
                Format format = new Format();
                format.ChampFormat.Add(new ChampFormat("id", 0, 0, DbType.Int32, id, null));
                // Takes the first mapped row; when no row matches, the index throws and the error
                // is wrapped in AramisException.
                return TransformeEnListRHA(Etat.BaseEtab.Selection(RequeteSSR.SELECT_RHA_ID, format))[0];
            }
            catch (Exception e)
            {
                throw new AramisException(e, "RecupererRHA");
            }
        }
        /// <summary>
        ///Transforme la liste 
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        private List<RHA> TransformeEnListRHA(List<List<object>> list)
        {
            List<RHA> ListRHA = new List<RHA>();
            try
            {

                foreach (List<object> enreg in list)
                {
                    RHA rha = new RHA();
                    // Columns are read by position: id, then NumSeqSej, then NumSeqRHS, so the
                    // SELECT must return them in that order.
                    rha.Id = Convert.ToInt32(enreg[0]);
                    rha.Numseqsej =enreg[1].ToString();
                    rha.Numseqrhs =enreg[2].ToString();
                    
                    ListRHA.Add(rha);
                }
                return ListRHA;
            }
            catch (Exception e)
            {
                throw new AramisException(e, "TransformeEnListRHA");
            }
        }

    }
}
