namespace Quatevia.ENCC.AramisBase.DOMAINE
{
    /// <summary>
    /// Statut (financement) de l'établissement ou d'une charge.
    /// </summary>
    public enum Statut
    {
        /// <summary>
        /// Members go to SQL by name through ValeurSQL, so renaming one changes the stored text.
        /// oqn and OQN differ only by case and are distinct values.
        /// </summary>
        dgf,
        oqn,
        dgfoqn,
        DGFSSR,
        OQNSSR,
        DGN,
        OQN,
        MCO,
        SSR
    }

    /// <summary>
    /// Champ PMSI de l'application.
    /// </summary>
    public enum champPMSI
    {
        /// <summary>
        /// RIEN is 0, the default value of an unset champPMSI.
        /// </summary>
        RIEN,
        MCO,
        SSR,
        HAD
    }

    /// <summary>
    /// Numéro utilisé pour identifier les séjours : numéro de séjour SSR (PMSI), numéro administratif
    /// ou numéro interne ; les autres noms désignent les mêmes numéros.
    /// </summary>
    public enum TypeIdentSejour
    {
        /// <summary>
        /// Several names share a value: NumSejourSSR, NumeroSejourSSR and CLE_PMSI all equal 0.
        /// ToString on a shared value returns one of these names, not necessarily the one written
        /// in code.
        /// </summary>
        NumSejourPMSI = 0,
        NumAdminPMSI = 1,
        NumSejInterne = 2,
        NumSejourSSR = NumSejourPMSI,
        NumAdmin = NumAdminPMSI,
        NumInterneAramis = NumSejInterne,
        NumeroSejourSSR = NumSejourPMSI,
        NumeroSejourInterneAramis = NumSejInterne,
        CLE_PMSI = NumSejourPMSI,
        /// <summary>
        /// FINUM, NDA and NumDossier carry their own numbers, 3 to 5, after the three base values.
        /// </summary>
        FINUM = 3,
        NDA = 4,
        NumDossier = 5
    }

    /// <summary>
    /// Mode d'import des fichiers.
    /// </summary>
    public enum TypeImport
    {
        Fichier,
        Dossier
    }

    /// <summary>
    /// Types de section d'analyse (2ème colonne du fichier SA de l'ARCAnH).
    /// </summary>
    public enum TypeSA
    {
        SAC_MCO,
        SAC_SSR,
        SAMT_MCO,
        SAMT_SSR,
        SAMT_HAD,
        SAMTM,
        SAMTP,
        SA_SPECIFIQUE,
        SA_INTERVENANT_SALARIE,
        SA_INTERVENANT_PERS_EXT,
        SA_INTERVENANT_INTERIM,
        SAC,
        SSR,
        Activite,
        Domicile,
        MedicoTechnique,
        SpecifiqueMedicoTechnique,
        SaMedicoTech,
        SaPlateauTech,
        SaExecutant,
        SpecificationFichier13
    }

    /// <summary>
    /// Etapes du travail, dans leur ordre.
    /// </summary>
    public enum EnumEtape
    {
        /// <summary>
        /// NULL is 0, so an unset EnumEtape reads as NULL.
        /// </summary>
        NULL,
        A_IDENT_ETAB,
        B_IMPORT,
        C_PARAM,
        D_IDENT_SEJ,
        E_UMSAC,
        F_FICHIER,
        F_FIC_ANNEXE,
        F_EXPORT,
        G_TRANSMISSION,
        ImportPmsi,
        GenererFicSansPmsi,
        CorrespondanceUMSAC,
        ImportFichierParcoursSAC,
        ReconstitutionParcours,
        ImportEnregFichiersEntreeOk,
        ImportEnregFichiersEntreePasOk,
        TransmissionEPop
    }
}
