/*
 * Declares the contracts for format fields and formats: IChampFormat lists the properties
 * ChampFormat implements, IFormat exposes its fields as a settable list, and the two other
 * interfaces declare no members.
 */
using System.Collections.Generic;
using System.Data;

namespace Quatevia.ENCC.AramisBase.DOMAINE
{
    public interface IChampFormat
    {
        string Nom { get; set; }
        int Position { get; set; }
        int Longueur { get; set; }
        DbType Type { get; set; }
        object Valeur { get; set; }
        string Controle { get; set; }
    }

    public interface IChampPMSI { }

    public interface IFormat
    {
        List<IChampFormat> ChampFormat { get; set; }
    }

    public interface IFichierImport { }
}
