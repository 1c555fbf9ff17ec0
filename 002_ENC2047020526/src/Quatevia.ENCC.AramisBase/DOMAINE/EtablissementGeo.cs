using System.Collections;

namespace Quatevia.ENCC.AramisBase.DOMAINE
{
    /// <summary>
    /// Etablissement géographique rattaché à un établissement principal.
    /// </summary>
    public class EtablissementGeo
    {
        public string FinessPrincipal { get; set; }
        public string FinessGeo { get; set; }
        public bool EstDialyse { get; set; }
        public bool EstDialyseSansSejour { get; set; }
        public string SignaturePmsi { get; set; }
        public Hashtable InfoPMSI { get; set; }

        /// <summary>
        /// Nom de la dernière archive PMSI déposée (clé "archiveName" des infos PMSI).
        /// </summary>
        public string NomArchivePMSI
        {
            get { return InfoPMSI != null && InfoPMSI.Contains("archiveName") ? InfoPMSI["archiveName"].ToString() : ""; }
        }
    }
}
