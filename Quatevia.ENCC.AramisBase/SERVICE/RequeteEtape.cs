/*
 * SQL texts for three tables, kept as constants of the partial static class Requete: ETAPE and
 * ERREUR, which the regions place in the establishment database, and PARAM in the main one. Values
 * go in through @-named parameters that callers bind by name.
 */
namespace Quatevia.ENCC.AramisBase.SERVICE
{
    /// <summary>
    /// Requêtes des étapes, des paramètres et des erreurs
    /// </summary>
    public static partial class Requete
    {
        #region ETAPE (base établissement)

        public const string TABLE_ETAPE = "ETAPE";
        public const string CREATION_TABLE_ETAPE = "CREATE TABLE ETAPE (Etape TEXT PRIMARY KEY, Valide INTEGER)";
        public const string SELECT_ETAPE = "SELECT Etape, Valide FROM ETAPE";
        /// <summary>
        /// INSERT OR REPLACE on the Etape primary key acts as an upsert: saving one step twice
        /// leaves a single row holding the latest Valide.
        /// </summary>
        public const string INSERTION_ETAPE = "INSERT OR REPLACE INTO ETAPE (Etape, Valide) VALUES (@Etape, @Valide)";

        #endregion

        #region PARAM (base principale)

        public const string TABLE_PARAM = "PARAM";
        public const string CREATION_TABLE_PARAM = "CREATE TABLE PARAM (Cle TEXT PRIMARY KEY, Valeur TEXT)";
        public const string SELECT_PARAM = "SELECT Valeur FROM PARAM WHERE Cle = @Cle";
        public const string INSERTION_PARAM = "INSERT OR REPLACE INTO PARAM (Cle, Valeur) VALUES (@Cle, @Valeur)";

        #endregion

        #region ERREUR (base établissement)

        public const string TABLE_ERREUR = "ERREUR";
        public const string CREATION_TABLE_ERREUR = "CREATE TABLE ERREUR (IDFichier INTEGER, Code TEXT, Libelle TEXT, Ligne TEXT, Bloquant INTEGER, NomFichier TEXT, NumLigne INTEGER)";
        public const string INSERTION_ERREUR = "INSERT INTO ERREUR (IDFichier, Code, Libelle, Ligne, Bloquant, NomFichier, NumLigne) VALUES (@IDFichier, @Code, @Libelle, @Ligne, @Bloquant, @NomFichier, @NumLigne)";
        public const string SELECT_ERREUR_SYNTHESE = "SELECT Code, Libelle, COUNT(*), Bloquant, MAX(NumLigne) FROM ERREUR WHERE IDFichier = @IDFichier GROUP BY Code, Libelle, Bloquant ORDER BY Code";
        public const string DELETE_ERREUR_PAR_ID_FICHIER = "DELETE FROM ERREUR WHERE IDFichier = @IDFichier";

        #endregion
    }
}
