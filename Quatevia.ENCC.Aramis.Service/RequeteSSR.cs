/*
 * SQL text constants for a SQLite working base. For most tables there is a name, a CREATE TABLE IF
 * NOT EXISTS statement, a parameterized INSERT and a SELECT ordered by Id. GestionBase binds
 * parameters as "@" plus a format field's name, so each placeholder here fixes the field name the
 * format must carry. Rows come back as value lists in column order, so readers index SELECT
 * results by position. Most charge tables keep an IdRHSCorresp pointing at an RHS Id. RHS must
 * therefore be loaded before the queries that read it.
 */
namespace Quatevia.ENCC.Aramis.Service
{
    public static class RequeteSSR
    {
        #region RHS
        public const string TABLE_RHS = "RHS";
        /// <summary>
        /// Id is autoincremented, so insertion order gives rising Ids, and every RHS SELECT relies
        /// on this through ORDER BY Id.
        /// </summary>
        public const string CREATION_TABLE_RHS = "CREATE TABLE IF NOT EXISTS RHS (Id INTEGER PRIMARY KEY AUTOINCREMENT, NumSejourSSR TEXT, NumSejourInterneAramis TEXT, NumAdministratif TEXT, TypeHospit TEXT, NumeroSemaine TEXT, JourneeHWE TEXT, JourneeWE TEXT, NumUm TEXT, DateEntree DATETIME, DateSortie DATETIME, DatesPresences TEXT, DP TEXT);";
        /// <summary>
        /// Text identifiers are trimmed on insert, and the lookups below also TRIM their parameter,
        /// so padded input still matches. NumSejourInterneAramis is not set here;
        /// UPDATE_RHS_NUM_INTERNE fills it later.
        /// </summary>
        public const string INSERTION_RHS = "INSERT INTO RHS (NumSejourSSR, NumAdministratif, TypeHospit, NumeroSemaine, JourneeHWE, JourneeWE, NumUm, DateEntree, DateSortie, DatesPresences, DP) "
            + "VALUES (TRIM(@NumSejourSSR), TRIM(@NumAdministratif), TRIM(@TypeHospit), TRIM(@NumeroSemaine), @JourneeHWE, @JourneeWE, TRIM(@NumUm), @DateEntree, @DateSortie, @DatesPresences, TRIM(@DP));";
        /// <summary>
        /// Column indexes for readers run from 0 Id to 11 DatesPresences. DP is written by
        /// INSERTION_RHS but is not among these columns.
        /// </summary>
        public const string SELECT_RHS = "SELECT Id, NumSejourSSR, NumSejourInterneAramis, NumAdministratif, TypeHospit, NumeroSemaine, JourneeHWE, JourneeWE, NumUm, DateEntree, DateSortie, DatesPresences FROM RHS";
        /// <summary>
        /// Three lookup variants by SSR stay, administrative or internal number. Each one trims its
        /// parameter and returns the weeks in insertion order.
        /// </summary>
        public const string SELECT_RHS_IDENT_PARNUMSEJSSR = SELECT_RHS + " WHERE NumSejourSSR = TRIM(@NumSejourSSR) ORDER BY Id;";
        public const string SELECT_RHS_IDENT_PARNUMADM = SELECT_RHS + " WHERE NumAdministratif = TRIM(@NumAdministratif) ORDER BY Id;";
        public const string SELECT_RHS_IDENT_PARNUMSEJINTARAMIS = SELECT_RHS + " WHERE NumSejourInterneAramis = TRIM(@NumSejourInterneAramis) ORDER BY Id;";
        public const string SELECT_RHS_PAR_IDENT_ET_SEMAINE = SELECT_RHS + " WHERE {0} = TRIM(@NumSejour) AND SUBSTR(NumeroSemaine, 1, 2) = @NumeroSemaine ORDER BY Id;";
        /// <summary>
        /// Updates every RHS row of that SSR stay at once, all weeks included.
        /// </summary>
        public const string UPDATE_RHS_NUM_INTERNE = "UPDATE RHS SET NumSejourInterneAramis = TRIM(@NumSejourInterneAramis) WHERE NumSejourSSR = TRIM(@NumSejourSSR);";
        public const string SELECT_UM_RHS = "SELECT DISTINCT NumUm FROM RHS ORDER BY NumUm;";
        /// <summary>
        /// Because of GROUP BY, a missing UM gives no row at all (a null scalar) rather than a
        /// count of 0. A present UM gives its number of RHS rows.
        /// </summary>
        public const string SELECT_UM_PARNUM = "SELECT COUNT(*) FROM RHS WHERE NumUm = TRIM(@NumUm) GROUP BY NumUm;";
        /// <summary>
        /// The IS NOT NULL filter is needed: a single NULL inside a NOT IN list makes the test
        /// unknown for every row, and the query would return nothing. CORRESP_SEJOUR must exist in
        /// the base.
        /// </summary>
        public const string SELECT_SEJOUR_MANQUANT_CORRESP_SEJOUR = "SELECT DISTINCT NumSejourSSR FROM RHS WHERE NumSejourSSR NOT IN (SELECT NumSejourPmsi FROM CORRESP_SEJOUR WHERE NumSejourPmsi IS NOT NULL) ORDER BY NumSejourSSR;";
        public const string TABLE_DATERHS = "DATERHS";
        /// <summary>
        /// There is no key, so several rows can carry the same id, one per Date value.
        /// </summary>
        public const string CREATION_TABLE_DATERHS = "CREATE TABLE IF NOT EXISTS DATERHS (id INTEGER, Date DATETIME);";
        public const string INSERT_TABLE_DATERHS = "INSERT INTO DATERHS (id, Date) VALUES (@id, @Date);";
        #endregion

        #region RHA
        public const string TABLE_RHA = "RHA";
        /// <summary>
        /// Links a stay sequence number to an RHS sequence number. Both are kept as text.
        /// </summary>
        public const string CREATION_TABLE_RHA = "CREATE TABLE IF NOT EXISTS RHA (Id INTEGER PRIMARY KEY AUTOINCREMENT, NumSeqSej TEXT, NumSeqRHS TEXT);";
        public const string INSERTION_RHA = "INSERT INTO RHA (NumSeqSej, NumSeqRHS) VALUES (@NumSeqSej, @NumSeqRHS);";
        /// <summary>
        /// Returns at most one row, since Id is the primary key.
        /// </summary>
        public const string SELECT_RHA_ID = "SELECT Id, NumSeqSej, NumSeqRHS FROM RHA WHERE Id = @id;";
        #endregion

        #region Séjours en doublon (n° administratif avec plusieurs n° de séjour SSR)
        /// <summary>
        /// There is no key. Rows are built from RHS by INSERT_SEJOUR_DOUBLON, so it has to run
        /// after RHS is loaded.
        /// </summary>
        public const string CREATE_TABLE_SEJOUR_DOUBLON = "CREATE TABLE IF NOT EXISTS SEJOURDOUBLON (IdRHS INTEGER, NumSejourSSR TEXT, NumAdministratif TEXT, NumSejourInterne TEXT);";
        /// <summary>
        /// Keeps the administrative numbers, non-empty after IFNULL, that have more than one
        /// distinct SSR stay number. It then inserts one row per (administrative number, SSR stay)
        /// pair with the smallest RHS Id and the largest internal number. For example, admin A with
        /// RHS Ids 5 and 7 on S1 and Id 9 on S2 gives (5, S1, A) and (9, S2, A). Run it after
        /// UPDATE_RHS_NUM_INTERNE, or NumSejourInterne stays empty.
        /// </summary>
        public const string INSERT_SEJOUR_DOUBLON = "INSERT INTO SEJOURDOUBLON (IdRHS, NumSejourSSR, NumAdministratif, NumSejourInterne) "
            + "SELECT MIN(Id), NumSejourSSR, NumAdministratif, MAX(NumSejourInterneAramis) FROM RHS WHERE NumAdministratif IN "
            + "(SELECT NumAdministratif FROM RHS WHERE IFNULL(NumAdministratif, '') <> '' GROUP BY NumAdministratif HAVING COUNT(DISTINCT NumSejourSSR) > 1) "
            + "GROUP BY NumAdministratif, NumSejourSSR;";
        /// <summary>
        /// Sorted so that the stays of one administrative number come out together.
        /// </summary>
        public const string SELECT_SEJOUR_DOUBLON_RHS = "SELECT IdRHS, NumSejourSSR, NumAdministratif, NumSejourInterne FROM SEJOURDOUBLON ORDER BY NumAdministratif, NumSejourSSR;";
        #endregion

        #region Fichier 1 : parcours patient et UM-SAC
        public const string TABLE_PPATIENT = "PPATIENT";
        /// <summary>
        /// Ordre is an integer supplied by the caller. It is not derived from Id.
        /// </summary>
        public const string CREATION_TABLE_PPATIENT = "CREATE TABLE IF NOT EXISTS PPATIENT (Id INTEGER PRIMARY KEY AUTOINCREMENT, IdentifiantSejour TEXT, NumeroSemaine TEXT, NumeroSAC TEXT, Ordre INTEGER);";
        public const string INSERTION_PPATIENT = "INSERT INTO PPATIENT (IdentifiantSejour, NumeroSemaine, NumeroSAC, Ordre) VALUES (@IdentifiantSejour, @NumeroSemaine, @NumeroSAC, @Ordre);";
        public const string SELECT_PPATIENT = "SELECT Id, IdentifiantSejour, NumeroSemaine, NumeroSAC, Ordre FROM PPATIENT ORDER BY Id;";
        /// <summary>
        /// Reads table SA, which must exist in the base, and counts only rows of type 'SAC_SSR'. As
        /// with SELECT_UM_PARNUM, an unknown number gives no row rather than 0.
        /// </summary>
        public const string SELECT_SAC = "SELECT COUNT(*) FROM SA WHERE Numero = TRIM(@Numero) AND Type = 'SAC_SSR' GROUP BY Numero;";
        #endregion

        #region Fichier 2 : charges de matériel
        public const string TABLE_CHARGEMATMED = "CHARGEMATMED";
        public const string CREATION_TABLE_CHARGEMATMED = "CREATE TABLE IF NOT EXISTS CHARGEMATMED (Id INTEGER PRIMARY KEY AUTOINCREMENT, IdentifiantSejour TEXT, TypeDepense INTEGER, DateDebut DATETIME, DateFin DATETIME, Montant NUMERIC, IdRHSCorresp INTEGER);";
        public const string INSERTION_CHARGEMATMED = "INSERT INTO CHARGEMATMED (IdentifiantSejour, DateDebut, DateFin, Montant, TypeDepense, IdRHSCorresp) VALUES (@IdentifiantSejour, @DateDebut, @DateFin, @Montant, @TypeDepense, @IdRhs);";
        public const string SELECT_CHARGE_MAT_MED = "SELECT Id, IdentifiantSejour, TypeDepense, DateDebut, DateFin, Montant, IdRHSCorresp FROM CHARGEMATMED ORDER BY Id;";
        #endregion

        #region Fichier 3 : spécialités pharmaceutiques
        public const string TABLE_CHARGESPEPHARMA = "CHARGESPEPHARMA";
        /// <summary>
        /// Unlike CHARGEMATMED, this table holds a single Date, a UCD/LPP code and a text Flag.
        /// </summary>
        public const string CREATION_TABLE_CHARGESPEPHARMA = "CREATE TABLE IF NOT EXISTS CHARGESPEPHARMA (Id INTEGER PRIMARY KEY AUTOINCREMENT, IdentifiantSejour TEXT, TypeDepense INTEGER, Date DATETIME, Montant NUMERIC, CodeUcdLpp TEXT, IdRHSCorresp INTEGER, Flag TEXT);";
        public const string INSERTION_CHARGESPEPHARMA = "INSERT INTO CHARGESPEPHARMA (IdentifiantSejour, TypeDepense, Date, Montant, CodeUcdLpp, IdRHSCorresp, Flag) VALUES (@IdentifiantSejour, @TypeDepense, @Date, @Montant, @CodeUcdLpp, @IdRhs, @Flag);";
        public const string SELECT_CHARGESPEPHARMA = "SELECT Id, IdentifiantSejour, TypeDepense, Date, Montant, CodeUcdLpp, IdRHSCorresp, Flag FROM CHARGESPEPHARMA ORDER BY Id;";
        #endregion

        #region Fichier 4 : dispositifs médicaux
        public const string TABLE_CHARGEDISPOMED = "CHARGEDISPOMED";
        public const string CREATION_TABLE_CHARGEDISPOMED = "CREATE TABLE IF NOT EXISTS CHARGEDISPOMED (Id INTEGER PRIMARY KEY AUTOINCREMENT, IdentifiantSejour TEXT, TypeDepense INTEGER, Montant NUMERIC, IdRHSCorresp INTEGER);";
        public const string INSERTION_CHARGE_DISPOMED = "INSERT INTO CHARGEDISPOMED (IdentifiantSejour, TypeDepense, Montant, IdRHSCorresp) VALUES (@IdentifiantSejour, @TypeDepense, @Montant, @IdRHS);";
        public const string SELECT_CHARGEDISPOMED = "SELECT Id, IdentifiantSejour, TypeDepense, Montant, IdRHSCorresp FROM CHARGEDISPOMED ORDER BY Id;";
        #endregion

        #region Fichiers 7 et 8 : honoraires
        public const string TABLE_CHARGEACTLIB = "CHARGEACTLIB";
        public const string CREATION_TABLE_CHARGEACTLIB = "CREATE TABLE IF NOT EXISTS CHARGEACTLIB (Id INTEGER PRIMARY KEY AUTOINCREMENT, IdentifiantSejour TEXT, Date DATETIME, TypeHonoraire INTEGER, Montant NUMERIC, Statut TEXT, IdRHSCorresp INTEGER, Flag TEXT);";
        public const string INSERTION_CHARGEACTLIB = "INSERT INTO CHARGEACTLIB (IdentifiantSejour, Date, TypeHonoraire, Montant, Statut, IdRHSCorresp, Flag) VALUES (@IdentifiantSejour, @Date, @TypeHonoraire, @Montant, @Statut, @IdRhs, @Flag);";
        public const string SELECT_CHARGEACTLIB_STATUT = "SELECT Id, IdentifiantSejour, Date, TypeHonoraire, Montant, IdRHSCorresp, CASE WHEN UPPER(SUBSTR(Statut, 1, 2)) = 'DG' THEN 'dgf' ELSE 'oqn' END, Flag "
            + "FROM CHARGEACTLIB WHERE UPPER(SUBSTR(Statut, 1, 2)) = UPPER(SUBSTR(@Statut, 1, 2)) ORDER BY Id;";
        public const string TABLE_CHARGEMEDLIB = "CHARGEMEDLIB";
        public const string TABLE_CHARGETRANSCPTDISPMED = "CHARGETRANSCPTDISPMED";
        public const string TABLE_CHARGETRANSCPTTIERS = "CHARGETRANSCPTTIERS";
        #endregion

        #region Fichier 9 : SIIPS par SAC
        public const string TABLE_CONSOSIIPSSAC = "CONSOSIIPSSAC";
        public const string CREATION_TABLE_CONSOSIIPSSAC = "CREATE TABLE IF NOT EXISTS CONSOSIIPSSAC (Id INTEGER PRIMARY KEY AUTOINCREMENT, IdentifiantSejour TEXT, NumeroSAC TEXT, Date DATETIME, JoursPresences TEXT, PointSIIPSBase NUMERIC, PointSIIPSTechnique NUMERIC, PointSIIPSRelationel NUMERIC, IdRhsCorresp INTEGER);";
        public const string INSERTION_CONSOSIIPSSAC = "INSERT INTO CONSOSIIPSSAC (IdentifiantSejour, NumeroSAC, Date, JoursPresences, PointSIIPSBase, PointSIIPSTechnique, PointSIIPSRelationel, IdRhsCorresp) "
            + "VALUES (@IdentifiantSejour, @NumeroSAC, @Date, @JoursPresences, @PointSIIPSBase, @PointSIIPSTech, @PointSIIPSRel, @IdRhs);";
        public const string SELECT_CONSOSIIPS = "SELECT Id, IdentifiantSejour, NumeroSAC, Date, JoursPresences, PointSIIPSBase, PointSIIPSTechnique, PointSIIPSRelationel, IdRhsCorresp FROM CONSOSIIPSSAC ORDER BY Id;";
        #endregion

        #region Fichier 10 : UO des SAMT
        public const string TABLE_CONSOSAMTP = "CONSOSAMTP";
        public const string CREATION_TABLE_CONSOSAMTP = "CREATE TABLE IF NOT EXISTS CONSOSAMTP (Id INTEGER PRIMARY KEY AUTOINCREMENT, IdentifiantSejour TEXT, NombreUOConso INTEGER, NumeroSAMT TEXT, IdRHSCorresp INTEGER, CodeActe TEXT);";
        public const string INSERTION_CONSOSAMTP = "INSERT INTO CONSOSAMTP (IdentifiantSejour, NombreUOConso, NumeroSAMT, IdRHSCorresp, CodeActe) VALUES (@IdentifiantSejour, @NombreUO, @NumeroSAMTP, @IdRHS, @CodeActe);";
        public const string SELECT_CONSOSAMTP = "SELECT Id, IdentifiantSejour, NombreUOConso, NumeroSAMT, IdRHSCorresp, CodeActe FROM CONSOSAMTP ORDER BY Id;";
        #endregion

        #region Fichier 11 : minutes des SAMT plateaux et métiers
        public const string TABLE_CONSOSAMTPMETIER = "CONSOSAMTPMETIER";
        public const string CREATION_TABLE_CONSOSAMTPMETIER = "CREATE TABLE IF NOT EXISTS CONSOSAMTPMETIER (Id INTEGER PRIMARY KEY AUTOINCREMENT, IdentifiantSejour TEXT, Date DATETIME, CodeCdArr TEXT, DureeActe INTEGER, NumeroSAMTM TEXT, NumeroSAMTP TEXT, "
            + "CodeAppareillage TEXT, CodeModulateurLieu TEXT, CodeModulateurPatient1 TEXT, CodeModulateurPatient2 TEXT, IdRHSCorresp INTEGER, Flag TEXT);";
        public const string INSERTION_CONSOSAMTPMETIER = "INSERT INTO CONSOSAMTPMETIER (IdentifiantSejour, Date, CodeCdArr, DureeActe, NumeroSAMTM, NumeroSAMTP, CodeAppareillage, CodeModulateurLieu, CodeModulateurPatient1, CodeModulateurPatient2, IdRHSCorresp, Flag) "
            + "VALUES (@IdentifiantSejour, @Date, @CodeCdArr, @DureeActe, @numerosamtm, @numerosamtp, @codeapp, @codemodlieu, @codemodpat1, @codemodpat2, @IdRhs, @Flag);";
        public const string SELECT_CONSOSAMTPMETIER = "SELECT Id, IdentifiantSejour, Date, CodeCdArr, DureeActe, NumeroSAMTM, NumeroSAMTP, CodeAppareillage, CodeModulateurLieu, CodeModulateurPatient1, CodeModulateurPatient2, IdRHSCorresp, Flag FROM CONSOSAMTPMETIER ORDER BY Id;";
        /// <summary>
        /// An existence check: it returns one Id or no row, and LIMIT 1 stops at the first match.
        /// </summary>
        public const string SELECT_SASPEC_FIC11 = "SELECT Id FROM CONSOSAMTPMETIER WHERE NumeroSAMTP = @numerosamtp LIMIT 1;";
        #endregion

        #region Fichier 12 : appareils roulants
        public const string TABLE_APPAREILROULANT = "APPAREILROULANT";
        public const string CREATION_TABLE_APPAREILROULANT = "CREATE TABLE IF NOT EXISTS APPAREILROULANT (Id INTEGER PRIMARY KEY AUTOINCREMENT, IdentifiantSejour TEXT, CodeSa TEXT, IdRHSCorresp INTEGER);";
        public const string INSERTION_APPAREIL_ROULANT = "INSERT INTO APPAREILROULANT (IdentifiantSejour, CodeSa, IdRHSCorresp) VALUES (@IdentifiantSejour, @CodeSA, @IdRHS);";
        public const string SELECT_APPAREILROULANT = "SELECT Id, IdentifiantSejour, CodeSa, IdRHSCorresp FROM APPAREILROULANT ORDER BY Id;";
        #endregion

        #region Fichier 13 : atelier d'appareillage
        public const string TABLE_CONSOPROTHESE = "CONSOPROTHESE";
        public const string CREATION_TABLE_CONSOPROTHESE = "CREATE TABLE IF NOT EXISTS CONSOPROTHESE (Id INTEGER PRIMARY KEY AUTOINCREMENT, IdentifiantSejour TEXT, CodeSa TEXT, NombreMinute INTEGER, IdRHSCorresp INTEGER);";
        public const string INSERTION_CONSOPROTHESE = "INSERT INTO CONSOPROTHESE (IdentifiantSejour, CodeSa, NombreMinute, IdRHSCorresp) VALUES (@IdentifiantSejour, @CodeSa, @NombreMinute, @IdRHS);";
        public const string SELECT_CONSOPROTHESE = "SELECT Id, IdentifiantSejour, CodeSa, NombreMinute, IdRHSCorresp FROM CONSOPROTHESE ORDER BY Id;";
        /// <summary>
        /// The same existence check as for file 11, keyed on CodeSa.
        /// </summary>
        public const string SELECT_SASPEC_FIC13 = "SELECT Id FROM CONSOPROTHESE WHERE CodeSa = @CodeSa LIMIT 1;";
        #endregion

        #region Référentiels (base principale)
        public const string TABLE_CCAM = "CCAM";
        /// <summary>
        /// The single-code reference tables have no key, so loading the same list twice duplicates
        /// its codes. Codes are trimmed on insert.
        /// </summary>
        public const string CREATION_TABLE_CCAM = "CREATE TABLE IF NOT EXISTS CCAM (code TEXT);";
        public const string INSERTION_TABLE_CCAM = "INSERT INTO CCAM (code) VALUES (TRIM(@Code));";
        public const string TABLE_CSARR = "CSARR";
        public const string CREATION_TABLE_CSARR = "CREATE TABLE IF NOT EXISTS CSARR (code TEXT);";
        public const string INSERTION_TABLE_CSARR = "INSERT INTO CSARR (code) VALUES (TRIM(@Code));";
        public const string TABLE_CSARRCollectif = "CSARRCollectif";
        public const string CREATION_TABLE_CSARRCollectif = "CREATE TABLE IF NOT EXISTS CSARRCollectif (code TEXT);";
        public const string INSERTION_TABLE_CSARRCollectif = "INSERT INTO CSARRCollectif (code) VALUES (TRIM(@Code));";
        public const string TABLE_CSARR_abc = "CSARR_abc";
        public const string CREATION_TABLE_CSARR_abc = "CREATE TABLE IF NOT EXISTS CSARR_abc (code TEXT);";
        public const string INSERTION_TABLE_CSARR_abc = "INSERT INTO CSARR_abc (code) VALUES (TRIM(@Code));";
        public const string TABLE_CSARRMODULATEUR = "CSARRMODULATEUR";
        /// <summary>
        /// Each row pairs one CSARR code with one modulator. A code with several modulators
        /// therefore takes several rows.
        /// </summary>
        public const string CREATION_TABLE_CSARRMODULATEUR = "CREATE TABLE IF NOT EXISTS CSARRMODULATEUR (CSARR TEXT, Modulateur TEXT);";
        public const string INSERTION_CSARRMODULATEUR = "INSERT INTO CSARRMODULATEUR (CSARR, Modulateur) VALUES (TRIM(@CSARR), TRIM(@Modulateur));";
        public const string SELECT_CSARRMODULATEUR = "SELECT CSARR, Modulateur FROM CSARRMODULATEUR;";
        public const string TABLE_UCD = "UCD";
        public const string CREATE_TABLE_UCD = "CREATE TABLE IF NOT EXISTS UCD (code TEXT);";
        public const string INSERTION_UCD = "INSERT INTO UCD (code) VALUES (TRIM(@Code));";
        #endregion

        #region VERPMSI (valeurs enregistrées de l'import PMSI)
        public const string TABLE_VERPMSI = "VERPMSI";
        /// <summary>
        /// Cle is the primary key, and INSERT OR REPLACE overwrites the value of an existing key,
        /// so the table holds at most one value per key.
        /// </summary>
        public const string CREATION_TABLE_VERPMSI = "CREATE TABLE IF NOT EXISTS VERPMSI (Cle TEXT PRIMARY KEY, Valeur TEXT);";
        public const string INSERTION_VERPMSI = "INSERT OR REPLACE INTO VERPMSI (Cle, Valeur) VALUES (@Cle, @Valeur);";
        public const string SELECT_VERPMSI = "SELECT Cle, Valeur FROM VERPMSI;";
        #endregion
    }
}
