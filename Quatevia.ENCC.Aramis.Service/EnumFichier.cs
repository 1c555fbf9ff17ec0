/*
 * Numeric codes for input file kinds, with explicit values so that the numbers stored or compared
 * elsewhere stay fixed.
 */
namespace Quatevia.ENCC.Aramis.Service
{
    /// <summary>
    /// Numéros des fichiers d'entrée SSR
    /// </summary>
    public enum EFichier
    {
        SSRChargesSpePharma = 3,
        SSRChargesDispoMed = 4
    }

    public enum TypeFichierEntree
    {
        Fichier9 = 9
    }

    public static class TypeFichierImport
    {
        public const int ChargeMatMed = 2;
    }
}
