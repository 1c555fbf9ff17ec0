/*
 * Wraps one SQLite connection to a single database file; the folder, the file and the open
 * connection are created on demand. Every command goes through one helper. It binds each field of
 * a format as "@" plus the field name with its DbType and enlists the current transaction. One
 * transaction at a time is held in a field. Batch insertion opens one when none exists and commits
 * or rolls back only the transactions it opened. Query results come back as raw value lists in
 * column order, and fixed-width text lines can be turned into typed field values.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.IO;
using Mono.Data.Sqlite;
using Quatevia.ENCC.AramisBase.DOMAINE;

namespace Quatevia.ENCC.AramisBase.DAL
{
    /// <summary>
    /// Accès à une base SQLite (fichier .sq3) : création, requêtes, transactions.
    /// Les paramètres SQL sont nommés "@" + nom du champ du format.
    /// </summary>
    public class GestionBase
    {
        #region Champs

        /// <summary>
        /// Normalized in the constructor. It is used both for the connection string and to create
        /// the folder and file.
        /// </summary>
        private FileInfo _fichierBase;
        /// <summary>
        /// The current transaction, or null when there is none. Each new command is enlisted in it,
        /// and commit or rollback resets it to null so a new one can start.
        /// </summary>
        private DbTransaction _transaction;
        public DbConnection _connexion;
        public DbCommand _cmd;

        #endregion

        public GestionBase(FileInfo fichierBase)
        {
            // Backslashes become the platform separator, so Windows-style paths also work where
            // the separator is '/'.
            _fichierBase = new FileInfo(fichierBase.FullName.Replace('\\', Path.DirectorySeparatorChar));
            // The connection is only configured here. CreationBase opens it, either directly or on
            // the first command.
            _connexion = new SqliteConnection("Data Source=" + _fichierBase.FullName + ";Version=3;");
        }

        #region Connexion

        /// <summary>
        /// Crée le répertoire et le fichier de la base s'ils n'existent pas, puis ouvre la connexion.
        /// </summary>
        public void CreationBase()
        {
            // Each step is skipped when already done, so repeated calls do nothing beyond what the
            // first call did.
            if (!Directory.Exists(_fichierBase.DirectoryName))
                Directory.CreateDirectory(_fichierBase.DirectoryName);
            if (!File.Exists(_fichierBase.FullName))
                SqliteConnection.CreateFile(_fichierBase.FullName);
            if (_connexion.State != ConnectionState.Open)
                _connexion.Open();
        }

        public void FermetureBase()
        {
            // A pending transaction is rolled back, not committed, so any work not validated
            // before closing is discarded.
            if (_transaction != null)
                AnnulerTransaction();
            if (_connexion.State != ConnectionState.Closed)
                _connexion.Close();
        }

        private DbCommand CreerCommande(string requete, IFormat format)
        {
            // Opens lazily, so callers never have to open the base before their first query.
            if (_connexion.State != ConnectionState.Open)
                CreationBase();
            DbCommand cmd = _connexion.CreateCommand();
            cmd.CommandText = requete;
            // Null when no transaction is open, in which case SQLite commits each statement on its
            // own.
            cmd.Transaction = _transaction;
            if (format != null)
            {
                foreach (IChampFormat champ in format.ChampFormat)
                {
                    DbParameter parametre = CreerParametreSQL(champ);
                    // For example, a field named Montant becomes @Montant with the field's DbType,
                    // and its value first passes through ValeurSQL.
                    parametre.Value = ValeurSQL(champ.Valeur);
                    cmd.Parameters.Add(parametre);
                }
            }
            return cmd;
        }

        private static object ValeurSQL(object valeur)
        {
            // Null becomes DBNull, so SQL NULL is written. An enum is written by its name:
            // EFichier.SSRChargesSpePharma is stored as "SSRChargesSpePharma", not 3.
            if (valeur == null)
                return DBNull.Value;
            if (valeur is Enum)
                return valeur.ToString();
            return valeur;
        }

        #endregion

        #region Transactions

        public void DemarrerTransaction()
        {
            // Makes sure the connection is open. A second call while a transaction is pending
            // keeps that transaction rather than starting another.
            CreationBase();
            if (_transaction == null)
                _transaction = _connexion.BeginTransaction();
        }

        public void ValiderTransaction()
        {
            if (_transaction != null)
            {
                _transaction.Commit();
                _transaction = null;
            }
        }

        public void AnnulerTransaction()
        {
            if (_transaction != null)
            {
                _transaction.Rollback();
                _transaction = null;
            }
        }

        #endregion

        #region Tables

        public bool VerificationTableExist(string nomTable)
        {
            // The name is compared case-insensitively, so "rhs" finds table RHS. The parameter is
            // added by hand because no format is passed.
            using (DbCommand cmd = CreerCommande("SELECT count(*) FROM sqlite_master WHERE type='table' AND lower(name)=lower(@nom)", null))
            {
                DbParameter parametre = cmd.CreateParameter();
                parametre.ParameterName = "@nom";
                parametre.Value = nomTable;
                cmd.Parameters.Add(parametre);
                return Convert.ToInt32(cmd.ExecuteScalar()) > 0;
            }
        }

        /// <summary>
        /// Both methods only run the given statement text. Any IF NOT EXISTS or IF EXISTS in that
        /// text decides what happens when the table is already present or absent.
        /// </summary>
        public bool CreationNouvelleTable(string requeteCreation)
        {
            return ExecuterRequete(requeteCreation);
        }

        public bool DropTable(string requeteDrop)
        {
            return ExecuterRequete(requeteDrop);
        }

        #endregion

        #region Exécution

        public bool ExecuterRequete(string requete)
        {
            return ExecuterRequete(requete, null);
        }

        public bool ExecuterRequete(string requete, IFormat format)
        {
            // Any exception is caught and reported only as false. The caller gets neither the
            // error message nor its type.
            try
            {
                using (DbCommand cmd = CreerCommande(requete, format))
                    cmd.ExecuteNonQuery();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool Insertion(string requete)
        {
            return ExecuterRequete(requete, null);
        }

        public bool Insertion(string requete, IFormat format)
        {
            return ExecuterRequete(requete, format);
        }

        /// <summary>
        /// Exécute la requête une fois par format, dans une même transaction.
        /// </summary>
        public bool Insertion(string requete, List<Format> formats)
        {
            // True when no caller has opened a transaction. Only then does this method commit or
            // roll back; otherwise the caller's transaction stays open for the caller to finish.
            bool transactionLocale = _transaction == null;
            try
            {
                // With an empty list, the transaction is still started and, if local, committed,
                // and the method returns true.
                DemarrerTransaction();
                foreach (Format format in formats)
                {
                    using (DbCommand cmd = CreerCommande(requete, format))
                        cmd.ExecuteNonQuery();
                }
                if (transactionLocale)
                    ValiderTransaction();
                return true;
            }
            catch (Exception)
            {
                // The first failing row stops the loop. When the transaction is local, every row
                // of the batch is undone.
                if (transactionLocale)
                    AnnulerTransaction();
                return false;
            }
        }

        /// <summary>
        /// Insère chaque ligne non vide du fichier : la position de chaque champ est son rang dans la ligne découpée par ";".
        /// </summary>
        public bool InsertionParFichierParFormat(string requete, StreamReader fichier, Format format)
        {
            // The whole file is read into memory first, and then all rows are inserted in one
            // batch through Insertion.
            List<Format> formats = new List<Format>();
            string ligne;
            while ((ligne = fichier.ReadLine()) != null)
            {
                if (ligne.Trim() == string.Empty)
                    continue;
                // Here Position is a column index, unlike in RecupererValeurParametreSQL, where it
                // is a character offset. For example, "A; 12 ;" splits into "A", " 12 " and "". A
                // field at position 1 gets "12"; one at position 5 gets null, which is bound as
                // NULL.
                string[] colonnes = ligne.Split(';');
                Format formatLigne = new Format();
                foreach (IChampFormat champ in format.ChampFormat)
                {
                    string valeur = champ.Position < colonnes.Length ? colonnes[champ.Position].Trim() : null;
                    // Values stay strings. Any conversion to the field's type is left to the
                    // parameter's DbType.
                    formatLigne.ChampFormat.Add(new ChampFormat(champ.Nom, champ.Position, champ.Longueur, champ.Type, valeur));
                }
                formats.Add(formatLigne);
            }
            return Insertion(requete, formats);
        }

        #endregion

        #region Sélection

        public List<List<object>> Selection(string requete)
        {
            return Selection(requete, null);
        }

        public List<List<object>> Selection(string requete, IFormat format)
        {
            List<List<object>> lignes = new List<List<object>>();
            using (DbCommand cmd = CreerCommande(requete, format))
            using (DbDataReader lecteur = cmd.ExecuteReader())
            {
                // Every row is loaded into memory, and SQL NULL values appear as DBNull.Value, not
                // null.
                while (lecteur.Read())
                {
                    List<object> ligne = new List<object>();
                    for (int i = 0; i < lecteur.FieldCount; i++)
                        ligne.Add(lecteur.GetValue(i));
                    lignes.Add(ligne);
                }
            }
            return lignes;
        }

        public object SelectionScalar(string requete)
        {
            return SelectionScalar(requete, null);
        }

        public object SelectionScalar(string requete, IFormat format)
        {
            using (DbCommand cmd = CreerCommande(requete, format))
                return cmd.ExecuteScalar();
        }

        /// <summary>
        /// Nombre de lignes ramenées par la requête.
        /// </summary>
        public int SelectionCount(string requete, IFormat format)
        {
            // Counts the returned rows instead of reading a COUNT value. A query that returns a
            // single COUNT(*) row therefore gives 1, whatever number that row holds.
            return Selection(requete, format).Count;
        }

        #endregion

        #region Paramètres

        public DbParameter CreerParametreSQL(IChampFormat champ)
        {
            // The "@" prefix must match the placeholders written in the query texts.
            return new SqliteParameter("@" + champ.Nom, champ.Type);
        }

        /// <summary>
        /// Extrait la valeur du champ d'une ligne à positions fixes, la convertit selon son type et la garde dans le champ.
        /// </summary>
        public object RecupererValeurParametreSQL(IChampFormat champ, string ligne)
        {
            string texte = "";
            // Position is a character offset, and Longueur is cut at the end of the line. For
            // example, in "AB  42X" an Int32 field at Position 2 with Longueur 4 reads "  42",
            // trims it to "42" and yields 42. A text field at Position 5 with Longueur 4 reads
            // only "2X". A Position past the end leaves the text empty.
            if (champ.Position < ligne.Length)
                texte = ligne.Substring(champ.Position, Math.Min(champ.Longueur, ligne.Length - champ.Position)).Trim();

            object valeur = texte;
            // Empty text gives an empty string for text fields and DBNull for every other type.
            // Dates must be exactly ddMMyyyy and decimals use '.' as the separator; otherwise the
            // parse throws.
            if (texte == string.Empty)
                valeur = champ.Type == DbType.String ? (object)string.Empty : DBNull.Value;
            else if (champ.Type == DbType.DateTime)
                valeur = DateTime.ParseExact(texte, "ddMMyyyy", CultureInfo.InvariantCulture);
            else if (champ.Type == DbType.Int32)
                valeur = Convert.ToInt32(texte);
            else if (champ.Type == DbType.Decimal)
                valeur = Convert.ToDecimal(texte, CultureInfo.InvariantCulture);
            // The converted value is also kept on the field itself, so building a command later
            // from the same format binds this value.
            champ.Valeur = valeur;
            return valeur;
        }

        #endregion
    }
}
