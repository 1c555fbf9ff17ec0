// Replacement of the Quatevia.ePMSI library: parameters of a request for PMSI information.
namespace Quatevia.ePMSI.ePmsiInfo
{
    public class EnumParamEpmsi
    {
        public enum ChampPMSI { MCO, HAD, SSR }
        public enum StatutEtab { DG, OQN }
    }

    public class ParamInfoPMSI
    {
        public string Finess { get; set; }
        public int Annee { get; set; }
        public int Periode { get; set; }
        public EnumParamEpmsi.ChampPMSI ChampDuPMSI { get; set; }
        public EnumParamEpmsi.StatutEtab StatutEtablissement { get; set; }
        /// <summary>
        /// Dossier de la plateforme (une URL http(s) désigne la plateforme de la configuration enregistrée)
        /// </summary>
        public string UrlAdressEpmsi { get; set; }
    }
}
