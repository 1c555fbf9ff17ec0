/*
 * Holds the user-facing messages of the import checks as string constants, grouped into general
 * checks and then by imported file, with each name carrying its file and check code. Being const,
 * each text is copied into every use at compile time, so a caller in another assembly keeps the
 * old text until it is rebuilt. Some texts repeat word for word under different codes. Some
 * contain placeholders that stay literal in the constant: a {0} format item, and the @PremJourPMSI
 * and @DerJourPMSI tokens.
 */
namespace Quatevia.ENCC.AramisBase.SERVICE
{
    /// <summary>
    /// Libellés des contrôles des fichiers importés
    /// </summary>
    public static class Controle
    {
        #region Contrôles généraux
        /// <summary>
        /// CG001 covers a line with no ';' at all, and CG002 covers a line whose field count is
        /// wrong.
        /// </summary>
        public const string LIB_CG001 = "Le délimiteur (;) est absent de la ligne";
        public const string LIB_CG002 = "Le nombre de champs de la ligne est incorrect";
        /// <summary>
        /// The accepted shapes per this text are eight digits with no separator, or day, month and
        /// four-digit year separated by '/' or '-'.
        /// </summary>
        public const string LIB_CG003 = "La date est incorrecte (format attendu JJMMAAAA, JJ/MM/AAAA ou JJ-MM-AAAA)";
        public const string LIB_CG004 = "Le montant n'est pas une valeur numérique";
        public const string LIB_CG006 = "L'identifiant du séjour est obligatoire";
        /// <summary>
        /// CG006 covers an empty stay identifier; this text covers an identifier that matches no
        /// imported RHS.
        /// </summary>
        public const string LIB_CG007 = "Le séjour est introuvable dans les RHS importés";
        #endregion

        #region Fichier 0 : correspondance des séjours
        public const string LIB_F0_C01 = "Le numéro de séjour PMSI est obligatoire";
        /// <summary>
        /// Unlike C01 and C03, which fault a line of the file, this text faults a stay from the RHS
        /// that the file lacks, the reverse direction. The other 'absent du fichier' texts below
        /// follow the same reverse pattern.
        /// </summary>
        public const string LIB_F0_C02 = "Séjour des RHS absent du fichier de correspondance des séjours";
        public const string LIB_F0_C03 = "Le numéro de séjour interne est obligatoire";
        /// <summary>
        /// One stay number mapped to more than one stay counts as a duplicate.
        /// </summary>
        public const string LIB_F0_C04 = "Numéro de séjour associé à plusieurs séjours dans le fichier de correspondance";
        #endregion

        #region Fichier 1 : correspondance UM-SAC et parcours patient
        public const string LIB_F1_C01 = "L'unité médicale est présente plusieurs fois dans le fichier";
        public const string LIB_F1_C02 = "L'unité médicale est absente des RHS";
        /// <summary>
        /// C02 and C03 check the medical units in both directions: file to RHS, then RHS to file.
        /// </summary>
        public const string LIB_F1_C03 = "Unité médicale des RHS absente du fichier de correspondance UM-SAC";
        public const string LIB_F1_C04 = "La SAC n'existe pas dans le fichier ARCAnH";
        /// <summary>
        /// C04 and C05 check the SACs in both directions against ARCAnH. C08 adds the case of an
        /// ARCAnH SAC tied to no unit at all.
        /// </summary>
        public const string LIB_F1_C05 = "SAC du fichier ARCAnH absente du fichier de correspondance UM-SAC";
        public const string LIB_F1_C06 = "L'unité médicale est obligatoire";
        public const string LIB_F1_C07 = "La SAC est obligatoire";
        public const string LIB_F1_C08 = "SAC du fichier ARCAnH associée à aucune unité médicale";
        /// <summary>
        /// The F1b codes cover the patient path file within the same group and are numbered
        /// separately from F1.
        /// </summary>
        public const string LIB_F1b_C01 = "Le numéro de semaine est obligatoire";
        public const string LIB_F1b_C02 = "RHS absent du fichier de parcours patient";
        public const string LIB_F1b_C03 = "Aucun RHS ne correspond au séjour et au numéro de semaine";
        public const string LIB_F1b_C04 = "La SAC est absente ou n'existe pas dans le fichier ARCAnH";
        public const string LIB_F1b_C05 = "SAC du fichier ARCAnH absente du fichier de parcours patient";
        public const string LIB_F1b_C06 = "L'ordre de passage est obligatoire";
        #endregion

        #region Fichier 2 : charges de matériel médical
        public const string LIB_F2_C01 = "Le type de dépense est obligatoire";
        /// <summary>
        /// Only the four values 1 to 4 pass; 0 or 5 produce this text.
        /// </summary>
        public const string LIB_F2_C02 = "Le type de dépense doit valoir 1, 2, 3 ou 4";
        public const string LIB_F2_C03 = "La date de début est obligatoire";
        public const string LIB_F2_C04 = "La date de fin est obligatoire";
        /// <summary>
        /// Together with C04, C06, C12 and C15, this bounds the usage period. Both dates are
        /// required and start may not follow end. Start may not precede the stay's first presence
        /// day, end may not follow its last, and at least one presence day must fall inside.
        /// </summary>
        public const string LIB_F2_C05 = "La date de début est postérieure à la date de fin";
        public const string LIB_F2_C06 = "La date de fin est postérieure au dernier jour de présence du séjour";
        public const string LIB_F2_C12 = "La période d'utilisation ne contient aucun jour de présence du séjour";
        public const string LIB_F2_C15 = "La date de début est antérieure au premier jour de présence du séjour";
        /// <summary>
        /// Zero or negative amounts fail. The same wording recurs as F3_C17, F4_C06 and F7_C10.
        /// </summary>
        public const string LIB_F2_C17 = "Le montant est obligatoire et doit être strictement positif";
        #endregion

        #region Fichier 3 : charges de spécialités pharmaceutiques
        public const string LIB_F3_C01 = "Le type de dépense est obligatoire";
        /// <summary>
        /// The range is inclusive: 11 and 16 pass, while 10 and 17 fail.
        /// </summary>
        public const string LIB_F3_C02 = "Le type de dépense doit être compris entre 11 et 16";
        public const string LIB_F3_C03 = "La date de dispensation est obligatoire";
        /// <summary>
        /// Type 11 requires a UCD code from the tracer list (C10, C11), and types 12 to 16 require
        /// a code outside it (C12).
        /// </summary>
        public const string LIB_F3_C10 = "Le code UCD est obligatoire pour le type de dépense 11";
        public const string LIB_F3_C11 = "Le code UCD n'appartient pas à la liste des molécules traceurs (type de dépense 11)";
        public const string LIB_F3_C12 = "Le code UCD appartient à la liste des molécules traceurs alors que le type de dépense est compris entre 12 et 16";
        public const string LIB_F3_C14 = "La date de dispensation n'est pas un jour de présence et le séjour n'est pas en hospitalisation complète";
        /// <summary>
        /// A date passes if it is a presence day or the day before or after one. For example, with
        /// presence on days 10 to 12, days 9 to 13 pass and day 8 fails, unless day 8 is the first
        /// or last day of the PMSI period.
        /// </summary>
        public const string LIB_F3_C15 = "La date de dispensation ne correspond à aucun jour de présence du séjour, ni à la veille ou au lendemain d'un jour de présence sauf s'il s'agit du premier (@PremJourPMSI) ou du dernier (@DerJourPMSI) jour de la période PMSI";
        public const string LIB_F3_C16 = "La date de dispensation est le premier jour de la période PMSI et se situe hors des dates du séjour";
        public const string LIB_F3_C17 = "Le montant est obligatoire et doit être strictement positif";
        /// <summary>
        /// This applies to types 12, 13 and 14 only; a code with any non-digit character fails.
        /// </summary>
        public const string LIB_F3_C18 = "Le code UCD/LPP doit être numérique pour les types de dépense 12, 13 et 14";
        #endregion

        #region Fichier 4 : charges de sous-traitance et dispositifs médicaux
        public const string LIB_F4_C01 = "Le type de dépense est obligatoire";
        /// <summary>
        /// 21 and 29 to 36 inclusive pass; 22 to 28 fail.
        /// </summary>
        public const string LIB_F4_C02 = "Le type de dépense doit valoir 21 ou être compris entre 29 et 36";
        public const string LIB_F4_C06 = "Le montant est obligatoire et doit être strictement positif";
        #endregion

        #region Fichier 5
        public const string LIB_F5_C12 = "La date n'est pas un jour de présence et le séjour n'est pas en hospitalisation complète";
        /// <summary>
        /// Same rule and wording pattern as F3_C14 to C16, reused here and in F7_C07 to C09 and
        /// F11_C11, C12 and C14.
        /// </summary>
        public const string LIB_F5_C13 = "La date ne correspond à aucun jour de présence du séjour, ni à la veille ou au lendemain d'un jour de présence sauf s'il s'agit du premier (@PremJourPMSI) ou du dernier (@DerJourPMSI) jour de la période PMSI";
        public const string LIB_F5_C15 = "La date est le premier jour de la période PMSI et se situe hors des dates du séjour";
        #endregion

        #region Fichiers 7 et 8 : honoraires et actes des libéraux
        /// <summary>
        /// Only types 50, 51 and 54 require the date here, whereas F8_C01 requires it for every
        /// line of file 8.
        /// </summary>
        public const string LIB_F7_C01 = "La date est obligatoire pour les types d'honoraires 50, 51 et 54";
        /// <summary>
        /// Contains a {0} format item: through string.Format it takes one argument, and as raw text
        /// it shows the braces. The same applies to C03.
        /// </summary>
        public const string LIB_F7_C02 = "Le type d'honoraire est obligatoire {0}";
        public const string LIB_F7_C03 = "Le type d'honoraire est incorrect {0}";
        public const string LIB_F7_C07 = "La date de l'honoraire n'est pas un jour de présence et le séjour n'est pas en hospitalisation complète";
        public const string LIB_F7_C08 = "La date de l'honoraire ne correspond à aucun jour de présence du séjour, ni à la veille ou au lendemain d'un jour de présence sauf s'il s'agit du premier (@PremJourPMSI) ou du dernier (@DerJourPMSI) jour de la période PMSI";
        public const string LIB_F7_C09 = "La date de l'honoraire est le premier jour de la période PMSI et se situe hors des dates du séjour";
        public const string LIB_F7_C10 = "Le montant est obligatoire et doit être strictement positif";
        public const string LIB_F8_C01 = "La date est obligatoire";
        #endregion

        #region Fichier 9 : consommations SIIPS par SAC
        public const string LIB_F9_C01 = "Le numéro d'unité médicale est obligatoire";
        public const string LIB_F9_C02 = "L'unité médicale n'est associée à aucune SAC dans la correspondance UM-SAC";
        public const string LIB_F9_C03 = "La date de début de semaine est obligatoire";
        public const string LIB_F9_C04 = "Les points SIIPS de base sont obligatoires";
        /// <summary>
        /// Each of the three SIIPS scores (C05, C07, C09) accepts only 1, 4, 10 or 20; a 5 fails.
        /// </summary>
        public const string LIB_F9_C05 = "Les points SIIPS de base doivent valoir 1, 4, 10 ou 20";
        public const string LIB_F9_C06 = "Les points SIIPS techniques sont obligatoires";
        public const string LIB_F9_C07 = "Les points SIIPS techniques doivent valoir 1, 4, 10 ou 20";
        public const string LIB_F9_C08 = "Les points SIIPS relationnels sont obligatoires";
        public const string LIB_F9_C09 = "Les points SIIPS relationnels doivent valoir 1, 4, 10 ou 20";
        public const string LIB_F9_C10 = "La date de début de semaine doit être un lundi";
        public const string LIB_F9_C11 = "Aucun RHS du séjour dans cette unité médicale et cette semaine n'a ces jours de présence";
        /// <summary>
        /// The duplicate key is the stay, medical unit, week and presence days taken together.
        /// Lines that differ only in presence days are distinct.
        /// </summary>
        public const string LIB_F9_C12 = "Ligne en doublon (même séjour, unité médicale, semaine et jours de présence)";
        public const string LIB_F9_C13 = "RHS absent du fichier de consommations SIIPS";
        /// <summary>
        /// '1111100' passes, whereas '11111' (five characters) or '1111102' fails.
        /// </summary>
        public const string LIB_F9_C14 = "Les jours de présence doivent être une suite de 7 caractères 0 ou 1";
        #endregion

        #region Fichier 10 : consommations d'UO des SAMT
        public const string LIB_F10_C05 = "Le SAMT n'existe pas dans le fichier ARCAnH";
        public const string LIB_F10_C06 = "SAMT du fichier ARCAnH absent du fichier";
        public const string LIB_F10_C07 = "Le SAMT est obligatoire";
        /// <summary>
        /// Must be an integer of at least 1, so 0, -2 or 1.5 fail.
        /// </summary>
        public const string LIB_F10_C08 = "Le nombre d'UO est obligatoire et doit être un entier strictement positif";
        /// <summary>
        /// A five-character act code fails and a four-character one passes.
        /// </summary>
        public const string LIB_F10_C09 = "Le code acte dépasse 4 caractères";
        #endregion

        #region Fichier 11 : actes des SAMT et métiers
        public const string LIB_F11_C01 = "Le code de l'acte est obligatoire";
        /// <summary>
        /// The code must be found in at least one of the two act catalogues named.
        /// </summary>
        public const string LIB_F11_C02 = "Le code de l'acte n'existe ni dans la CCAM ni dans le CSARR";
        public const string LIB_F11_C03 = "La durée de l'acte est obligatoire";
        public const string LIB_F11_C04 = "La durée de l'acte doit être un entier strictement positif";
        public const string LIB_F11_C05 = "La SA médico-technique est obligatoire";
        public const string LIB_F11_C06 = "La SA médico-technique n'existe pas dans le fichier ARCAnH";
        public const string LIB_F11_C07 = "SA médico-technique du fichier ARCAnH absente du fichier";
        public const string LIB_F11_C08 = "La SA plateau technique n'existe pas dans le fichier ARCAnH";
        public const string LIB_F11_C09 = "SA plateau technique du fichier ARCAnH absente du fichier";
        public const string LIB_F11_C10 = "La date de réalisation de l'acte est obligatoire";
        public const string LIB_F11_C11 = "La date de réalisation de l'acte n'est pas un jour de présence et le séjour n'est pas en hospitalisation complète";
        public const string LIB_F11_C12 = "La date de réalisation de l'acte ne correspond à aucun jour de présence du séjour, ni à la veille ou au lendemain d'un jour de présence sauf s'il s'agit du premier (@PremJourPMSI) ou du dernier (@DerJourPMSI) jour de la période PMSI";
        /// <summary>
        /// Per this text, the act durations of a stay on one day add up to at most 480 minutes.
        /// Acts of 200, 200 and 100 minutes on the same day total 500 and fail.
        /// </summary>
        public const string LIB_F11_C13 = "La durée totale des actes du séjour dépasse 8 heures (480 minutes) sur la journée";
        public const string LIB_F11_C14 = "La date de réalisation de l'acte est le premier jour de la période PMSI et se situe hors des dates du séjour";
        public const string LIB_F11_C18 = "Le modulateur de lieu doit valoir ZV, ME, QM, TF, RW, HW, LJ ou XH";
        public const string LIB_F11_C19 = "Le modulateur de patient doit valoir BN ou EZ";
        /// <summary>
        /// The allowed values are the non-empty combinations of A, B and C in alphabetical order;
        /// 'BA', for instance, is not among them.
        /// </summary>
        public const string LIB_F11_C20 = "Le code appareillage est obligatoire pour cet acte CSARR et doit valoir A, B, C, AB, AC, BC ou ABC";
        public const string LIB_F11_C21 = "Code appareillage renseigné pour un acte qui n'en admet pas";
        /// <summary>
        /// Each patient modulator must be BN or EZ per C19, and the two must differ.
        /// </summary>
        public const string LIB_F11_C22 = "Les deux modulateurs de patient sont identiques";
        public const string LIB_F11_C23 = "Le modulateur n'est pas autorisé pour cet acte CSARR";
        /// <summary>
        /// Strictly under 10 minutes fails for an individual act; exactly 10 passes.
        /// </summary>
        public const string LIB_F11_C24 = "Durée inférieure à 10 minutes pour un acte individuel";
        #endregion

        #region Fichier 12 : appareils roulants
        /// <summary>
        /// The stay and SA pair is the duplicate key, so one stay may appear with several SAs.
        /// </summary>
        public const string LIB_F12_C01 = "Couple séjour / SA en doublon dans le fichier";
        /// <summary>
        /// C02 and C04 check the same SA family of ARCAnH in both directions; C13 C03 and C05 do
        /// likewise for theirs.
        /// </summary>
        public const string LIB_F12_C02 = "La SA n'est pas une SA des appareils roulants (936612) du fichier ARCAnH";
        public const string LIB_F12_C03 = "La SA est obligatoire";
        public const string LIB_F12_C04 = "SA des appareils roulants (936612) du fichier ARCAnH absente du fichier";
        #endregion

        #region Fichier 13 : confection de prothèses et orthèses
        public const string LIB_F13_C01 = "Le nombre de minutes est obligatoire";
        /// <summary>
        /// Must be an integer of at least 1 minute, so 0 or 2.5 fail.
        /// </summary>
        public const string LIB_F13_C02 = "Le nombre de minutes doit être un entier strictement positif";
        public const string LIB_F13_C03 = "La SA n'est pas une SA spécifique (936611) du fichier ARCAnH";
        public const string LIB_F13_C04 = "La SA est obligatoire";
        public const string LIB_F13_C05 = "SA spécifique (936611) du fichier ARCAnH absente du fichier";
        #endregion
    }
}
