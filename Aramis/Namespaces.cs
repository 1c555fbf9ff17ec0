namespace Quatevia.ENCC.AramisBase.DAO { }
namespace Quatevia.ENCC.AramisBase.IHM.CommonIHM { }
