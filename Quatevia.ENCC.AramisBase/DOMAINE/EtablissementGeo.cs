using System.Collections;

namespace Quatevia.ENCC.AramisBase.DOMAINE
{
    /// <summary>
    /// Etablissement géographique rattaché à un établissement principal.
    /// </summary>
    public class EtablissementGeo
    {
        #region Accesseurs

        /// <summary>
        /// FINESS de l'établissement principal.
        /// </summary>
        public string FinessPrincipal { get; set; }

        /// <summary>
        /// FINESS géographique.
        /// </summary>
        public string FinessGeo { get; set; }

        /// <summary>
        /// Etablissement de dialyse.
        /// </summary>
        public bool EstDialyse { get; set; }

        /// <summary>
        /// Etablissement de dialyse sans séjour.
        /// </summary>
        public bool EstDialyseSansSejour { get; set; }

        /// <summary>
        /// Signature de l'archive PMSI importée.
        /// </summary>
        public string SignaturePmsi { get; set; }

        /// <summary>
        /// Informations de la plateforme sur la dernière archive PMSI déposée.
        /// </summary>
        public Hashtable InfoPMSI { get; set; }

        /// <summary>
        /// Nom de la dernière archive PMSI déposée (clé "archiveName" des infos PMSI).
        /// </summary>
        public string NomArchivePMSI
        {
            // Returns "" when InfoPMSI is null or has no "archiveName" key. The Hashtable lookup
            // is case-sensitive, and the stored value must not be null for ToString.
            get { return InfoPMSI != null && InfoPMSI.Contains("archiveName") ? InfoPMSI["archiveName"].ToString() : ""; }
        }
        #endregion
    }
}
