/*
 * Declares four empty interfaces for the service layer; none of them has any members.
 */
namespace Quatevia.ENCC.AramisBase.ISERVICE
{
    public interface IControlerSrv { }

    public interface IImporterSrv { }

    public interface IFichierImportSrv { }

    public interface IFichierSortieSrv { }
}
