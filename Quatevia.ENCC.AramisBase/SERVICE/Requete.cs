/*
 * Holds the SQL text for the tables, written in SQLite syntax (INSERT OR REPLACE, AUTOINCREMENT,
 * IF NOT EXISTS). The class is partial, so other parts add further statements. Parameters come in
 * two forms: @names, bound from the names given to ChampFormat, and {0}/{1} placeholders, filled
 * with string.Format before execution.
 */
namespace Quatevia.ENCC.AramisBase.SERVICE
{
    public static partial class Requete
    {
        #region Général
        /// <summary>
        /// {0} takes a table name. IF EXISTS makes the drop succeed even when the table is absent.
        /// </summary>
        public const string DROP_TABLE = "DROP TABLE IF EXISTS {0};";
        #endregion

        #region ETABLISSEMENT (base principale)
        public const string TABLE_ETABLISSEMENT = "ETABLISSEMENT";
        /// <summary>
        /// UNIQUE (FINESS, Annee) allows one row per establishment and year.
        /// </summary>
        public const string CREATION_TABLE_ETABLISSEMENT = "CREATE TABLE IF NOT EXISTS ETABLISSEMENT (Id INTEGER PRIMARY KEY AUTOINCREMENT, FINESS TEXT, RaisonSociale TEXT, Statut TEXT, EtabCourant BOOLEAN, Periode TEXT, PeriodeTest BOOLEAN, TypeIdentSej TEXT, TypeImport TEXT, FichierParam TEXT, RepImportPMSI TEXT, RepSauvegarde TEXT, SignaturePmsi TEXT, Annee TEXT, ParticipationEnc BOOLEAN, UNIQUE (FINESS, Annee));";
        public const string INSERTION_ETABLISSEMENT = "INSERT OR REPLACE INTO ETABLISSEMENT (Id, FINESS, RaisonSociale, Statut, EtabCourant, Periode, PeriodeTest, TypeIdentSej, TypeImport, FichierParam, RepImportPMSI, RepSauvegarde, SignaturePmsi, Annee, ParticipationEnc) "
            + "VALUES (CASE WHEN @Id > 0 THEN @Id ELSE (SELECT Id FROM ETABLISSEMENT WHERE FINESS = @FINESS AND Annee = @Annee) END, @FINESS, @RaisonSociale, @Statut, @EtabCourant, @Periode, @PeriodeTest, @TypeIdentSej, @TypeImport, @FichierParam, @RepImportPMSI, @RepSauvegarde, @SignaturePmsi, @Annee, @ParticipationEnc);";
        public const string SELECT_ETABLISSEMENT = "SELECT Id, FINESS, RaisonSociale, Statut, EtabCourant, Periode, PeriodeTest, TypeIdentSej, TypeImport, FichierParam, RepImportPMSI, RepSauvegarde, SignaturePmsi, Annee, ParticipationEnc FROM ETABLISSEMENT ORDER BY Id;";
        /// <summary>
        /// Both values are placed inside the quotes by string.Format, not bound as parameters.
        /// </summary>
        public const string DELETE_ETABLISSEMENT = "DELETE FROM ETABLISSEMENT WHERE FINESS = '{0}' AND Annee = '{1}';";
        #endregion

        #region ETAB_GEO
        public const string TABLE_ETAB_GEO = "ETAB_GEO";
        public const string CREATION_TABLE_ETAB_GEO = "CREATE TABLE IF NOT EXISTS ETAB_GEO (FinessPrincipal TEXT, FinessGeo TEXT, EstDialyseSansSejour BOOLEAN, SignaturePmsi TEXT);";
        /// <summary>
        /// TRIM strips surrounding spaces. EstDialyseSansSejour and SignaturePmsi stay NULL until
        /// UPDATE_ETAB_GEO_SIGNATURE_PMSI sets them.
        /// </summary>
        public const string INSERTION_ETAB_GEO = "INSERT INTO ETAB_GEO (FinessPrincipal, FinessGeo) VALUES (TRIM(@FinessPrincipal), TRIM(@FinessGeo));";
        public const string SELECT_ETAB_GEO = "SELECT FinessPrincipal, FinessGeo, EstDialyseSansSejour, SignaturePmsi FROM ETAB_GEO WHERE FinessPrincipal = '{0}';";
        /// <summary>
        /// Updates every row that has this FinessGeo, whatever its FinessPrincipal.
        /// </summary>
        public const string UPDATE_ETAB_GEO_SIGNATURE_PMSI = "UPDATE ETAB_GEO SET SignaturePmsi = @SignaturePmsi, EstDialyseSansSejour = @EstDialyseSansSejour WHERE FinessGeo = @FinessGeo;";
        #endregion

        #region FICHIER
        public const string TABLE_FICHIER = "FICHIER";
        public const string CREATION_TABLE_FICHIER = "CREATE TABLE IF NOT EXISTS FICHIER (Id INTEGER PRIMARY KEY, Typeinformation TEXT, TitreFichier TEXT, Chemin TEXT, AImporter BOOLEAN, ImportOK BOOLEAN, NbLignes INTEGER, NbErreurB INTEGER, NbErreurNB INTEGER);";
        /// <summary>
        /// The caller supplies Id, and an existing row with the same Id is replaced as a whole.
        /// </summary>
        public const string INSERTION_FICHIER = "INSERT OR REPLACE INTO FICHIER (Id, Typeinformation, TitreFichier, Chemin, AImporter, ImportOK, NbLignes, NbErreurB, NbErreurNB) VALUES (@Id, @Typeinformation, @TitreFichier, @Chemin, @AImporter, @ImportOK, @NbLignes, @NbErreurB, @NbErreurNB);";
        public const string SELECT_FICHIER = "SELECT Id, Typeinformation, TitreFichier, Chemin, AImporter, ImportOK, NbLignes, NbErreurB, NbErreurNB FROM FICHIER ORDER BY Id;";
        public const string SELECT_FICHIER_PAR_ID = "SELECT Id, Typeinformation, TitreFichier, Chemin, AImporter, ImportOK, NbLignes, NbErreurB, NbErreurNB FROM FICHIER WHERE Id = {0};";
        /// <summary>
        /// Resets the import state, path and counters of one file but leaves AImporter unchanged.
        /// </summary>
        public const string UPDATE_FICHIER_ANNULER_PARID = "UPDATE FICHIER SET ImportOK = 0, Chemin = '', NbLignes = 0, NbErreurB = 0, NbErreurNB = 0 WHERE Id = @id;";
        /// <summary>
        /// Neither update has a WHERE clause as written, so each one sets ImportOK on every file
        /// row.
        /// </summary>
        public const string UPDATE_FICHIER_ETAPE_HAD = "UPDATE FICHIER SET ImportOK = @ImportOK;";
        public const string UPDATE_FICHIER_ETAPE_SSR_MCO = "UPDATE FICHIER SET ImportOK = @ImportOK";
        #endregion

        #region SA et UMSA
        public const string TABLE_SA = "SA";
        public const string CREATION_TABLE_SA = "CREATE TABLE IF NOT EXISTS SA (Id INTEGER PRIMARY KEY AUTOINCREMENT, Numero TEXT, Nom TEXT, NumUm TEXT, Type TEXT, SuiviSejourHAD TEXT);";
        public const string INSERTION_SA = "INSERT INTO SA (Numero, Nom, NumUm, Type, SuiviSejourHAD) VALUES (TRIM(@Numero), @Nom, @NumUm, TRIM(@Type), @SuiviSejourHAD);";
        public const string SELECT_SA = "SELECT Id, Numero, Nom, Type, SuiviSejourHAD FROM SA ORDER BY Id;";
        /// <summary>
        /// Matches rows whose Type equals {0} or its alias from the CASE. Example: 'SAC' matches
        /// SAC and SAC_SSR. A value with no WHEN makes the CASE NULL, so only direct equality
        /// matches.
        /// </summary>
        public const string SELECT_SA_PAR_TYPE = "SELECT Id, Numero, Nom, Type, SuiviSejourHAD FROM SA WHERE Type = '{0}' OR Type = CASE '{0}' "
            + "WHEN 'SAC' THEN 'SAC_SSR' WHEN 'Activite' THEN 'SAC_SSR' WHEN 'SSR' THEN 'SAMT_SSR' WHEN 'MedicoTechnique' THEN 'SAMT_SSR' "
            + "WHEN 'SaMedicoTech' THEN 'SAMTM' WHEN 'SaPlateauTech' THEN 'SAMTP' WHEN 'SaExecutant' THEN 'SA_SPECIFIQUE' WHEN 'Domicile' THEN 'SA_SPECIFIQUE' "
            + "WHEN 'SpecificationFichier13' THEN 'SA_SPECIFIQUE' WHEN 'SpecifiqueMedicoTechnique' THEN 'SA_SPECIFIQUE' END ORDER BY Id;";
        public const string TABLE_UMSA = "UMSA";
        /// <summary>
        /// There is no key or unique constraint here, so inserting the same triple twice stores two
        /// rows.
        /// </summary>
        public const string CREATION_TABLE_UMSA = "CREATE TABLE IF NOT EXISTS UMSA (FinessUM TEXT, NumUm TEXT, NumSA TEXT);";
        public const string INSERTION_UMSA = "INSERT INTO UMSA (FinessUM, NumUm, NumSA) VALUES (@FinessUM, @NumUm, @NumSA);";
        public const string SELECT_UMSA = "SELECT FinessUM, NumUm, NumSA FROM UMSA;";
        public const string SELECT_NUMUM_UMSA = "SELECT FinessUM, NumUm FROM UMSA WHERE NumSA = @NumSA;";
        #endregion

        #region CORRESP_SEJOUR (fichier 0)
        public const string TABLE_CORRESP_SEJOUR = "CORRESP_SEJOUR";
        public const string CREATION_TABLE_CORRESP_SEJOUR = "CREATE TABLE IF NOT EXISTS CORRESP_SEJOUR (Finess TEXT, NumSejourPmsi TEXT, NumSejourInterne TEXT);";
        /// <summary>
        /// Both stay numbers are trimmed, which is needed for the duplicate checks below to group
        /// them correctly.
        /// </summary>
        public const string INSERTION_CORRESP_SEJOUR = "INSERT INTO CORRESP_SEJOUR (Finess, NumSejourPmsi, NumSejourInterne) VALUES (@Finess, TRIM(@NumSejourPmsi), TRIM(@NumSejourInterne));";
        /// <summary>
        /// Lists each PMSI stay number that appears more than once, with its count and in sorted
        /// order. Example: '123' on three rows gives (3, '123').
        /// </summary>
        public const string SELECT_CC4_NUMSEJ_PMSI = "SELECT COUNT(*), NumSejourPmsi FROM CORRESP_SEJOUR GROUP BY NumSejourPmsi HAVING COUNT(*) > 1 ORDER BY NumSejourPmsi;";
        /// <summary>
        /// Applies the same duplicate check to the internal stay numbers.
        /// </summary>
        public const string SELECT_CC4_NUMSEJ_INTERNE = "SELECT COUNT(*), NumSejourInterne FROM CORRESP_SEJOUR GROUP BY NumSejourInterne HAVING COUNT(*) > 1 ORDER BY NumSejourInterne;";
        #endregion
    }
}
