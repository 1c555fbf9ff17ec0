namespace Quatevia.ENCC.Aramis.Common { }
namespace Quatevia.ENCC.Aramis.DATA { }
namespace Quatevia.ENCC.AramisBase.Common.Outil { }
namespace Quatevia.ENCC.AramisBase.DAO { }
namespace Quatevia.ENCC.AramisBase.SERVICE.IMPORTFICHIER { }
