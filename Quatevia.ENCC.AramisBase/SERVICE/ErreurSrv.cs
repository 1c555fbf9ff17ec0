/*
 * Records the errors found by the checks on imported files in an error table of the establishment
 * database (Etat.BaseEtab). It can read back a per-error summary for one file, and it can delete
 * errors either for one file or for all files by dropping the table. Writing creates the table
 * when it is missing. Reading and deleting first check that the table exists, so they return
 * nothing or do nothing when no error was ever saved. Each public method wraps any failure in an
 * AramisException that carries its own name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Quatevia.ENCC.AramisBase.Common;
using Quatevia.ENCC.AramisBase.DOMAINE;

namespace Quatevia.ENCC.AramisBase.SERVICE
{
    /// <summary>
    /// Erreurs relevées par les contrôles des fichiers importés, gardées dans la base de l'établissement
    /// </summary>
    public class ErreurSrv
    {
        /// <summary>
        /// Enregistre les erreurs d'un fichier
        /// </summary>
        public void EnregistrerErreur(List<Erreur> erreurs)
        {
            try
            {
                // The table is created before any row is built, so the insertion never targets a
                // missing table. This also runs for an empty list, so an empty call still leaves
                // the table in place.
                CreationTableErreur();
                List<Format> formats = new List<Format>();
                foreach (Erreur erreur in erreurs)
                {
                    // Each error becomes one Format. Each field gets a name and a DbType, and the
                    // value comes from the error itself.
                    Format f = new Format();
                    f.ChampFormat.Add(new ChampFormat("IDFichier", 0, 0, DbType.Int32, erreur.IDFichier));
                    f.ChampFormat.Add(new ChampFormat("Code", 0, 0, DbType.String, erreur.Code));
                    f.ChampFormat.Add(new ChampFormat("Libelle", 0, 0, DbType.String, erreur.Libelle));
                    f.ChampFormat.Add(new ChampFormat("Ligne", 0, 0, DbType.String, erreur.Ligne));
                    f.ChampFormat.Add(new ChampFormat("Bloquant", 0, 0, DbType.Boolean, erreur.Bloquant));
                    f.ChampFormat.Add(new ChampFormat("NomFichier", 0, 0, DbType.String, erreur.NomFichier));
                    f.ChampFormat.Add(new ChampFormat("NumLigne", 0, 0, DbType.Int32, erreur.NumLigne));
                    formats.Add(f);
                }
                // An empty list skips Insertion entirely. A false result from Insertion becomes an
                // exception that names the error table.
                if (formats.Count > 0 && !Etat.BaseEtab.Insertion(Requete.INSERTION_ERREUR, formats))
                {
                    throw new Exception(Message.ERREUR_INSERTION_TABLE + Requete.TABLE_ERREUR);
                }
            }
            catch (Exception ex)
            {
                // This also wraps the exception thrown just above, so callers only ever see an
                // AramisException.
                throw new AramisException(ex, "EnregistrerErreur");
            }
        }

        /// <summary>
        /// Synthèse des erreurs d'un fichier, une ligne par erreur :
        /// [0] code, [1] libellé, [2] nombre, [3] bloquant, [4] plus grand numéro de ligne en erreur (0 ou moins : erreur sans ligne, pas de taux)
        /// </summary>
        public List<List<object>> RecupererListeErreurSynthese(int idFichier)
        {
            try
            {
                List<List<object>> liste = new List<List<object>>();
                // When the table is absent (nothing recorded yet, or dropped by
                // SupprimerToutesErreur), the result is an empty list and no query runs.
                if (Etat.BaseEtab.VerificationTableExist(Requete.TABLE_ERREUR))
                {
                    foreach (List<object> ligne in Etat.BaseEtab.Selection(Requete.SELECT_ERREUR_SYNTHESE, FormatIdFichier(idFichier)))
                    {
                        // Each column is converted to the type documented for its position, and a
                        // DBNull in column 4 becomes 0. For example, the row ("E01", "lib", 3, 1,
                        // DBNull) gives ["E01", "lib", 3, true, 0].
                        liste.Add(new List<object>
                        {
                            Convert.ToString(ligne[0]),
                            Convert.ToString(ligne[1]),
                            Convert.ToInt32(ligne[2]),
                            Convert.ToBoolean(ligne[3]),
                            ligne[4] == DBNull.Value ? 0 : Convert.ToInt32(ligne[4])
                        });
                    }
                }
                return liste;
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "RecupererListeErreurSynthese");
            }
        }

        /// <summary>
        /// Supprime les erreurs d'un fichier
        /// </summary>
        public void SupprimerErreurParIdFichier(int idFichier)
        {
            try
            {
                // The && short-circuits, so a missing table means there is nothing to delete and
                // no error is raised.
                if (Etat.BaseEtab.VerificationTableExist(Requete.TABLE_ERREUR)
                    && !Etat.BaseEtab.ExecuterRequete(Requete.DELETE_ERREUR_PAR_ID_FICHIER, FormatIdFichier(idFichier)))
                {
                    throw new Exception("Erreur lors de la suppression des erreurs du fichier " + idFichier);
                }
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "SupprimerErreurParIdFichier");
            }
        }

        /// <summary>
        /// Supprime toutes les erreurs
        /// </summary>
        public void SupprimerToutesErreur()
        {
            try
            {
                // All errors are removed by dropping the whole table rather than deleting rows.
                // The next EnregistrerErreur recreates it through CreationTableErreur.
                if (Etat.BaseEtab.VerificationTableExist(Requete.TABLE_ERREUR)
                    && !Etat.BaseEtab.DropTable(string.Format(Requete.DROP_TABLE, Requete.TABLE_ERREUR)))
                {
                    throw new Exception(string.Format(Message.ERREUR_DROP_TABLE, Requete.TABLE_ERREUR));
                }
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "SupprimerToutesErreur");
            }
        }

        #region private

        private void CreationTableErreur()
        {
            if (!Etat.BaseEtab.VerificationTableExist(Requete.TABLE_ERREUR) && !Etat.BaseEtab.CreationNouvelleTable(Requete.CREATION_TABLE_ERREUR))
            {
                throw new Exception(string.Format(Message.ERREUR_CREATION_TABLE, Requete.TABLE_ERREUR));
            }
        }

        /// <summary>
        /// Builds the single IDFichier parameter shared by the summary selection and the per-file
        /// deletion.
        /// </summary>
        private Format FormatIdFichier(int idFichier)
        {
            Format f = new Format();
            f.ChampFormat.Add(new ChampFormat("IDFichier", 0, 0, DbType.Int32, idFichier));
            return f;
        }

        #endregion
    }
}
