namespace Quatevia.ENCC.AramisBase.COMMON.Interfaces { }
namespace Quatevia.ENCC.AramisBase.COMPOSANT { }
namespace Quatevia.ENCC.AramisBase.DAO { }
namespace Quatevia.ENCC.AramisBase.DTO { }
namespace Quatevia.Outils.Log { }
