/*
 * Exposes the embedded reference lists as strings. Each one is read by name from the assembly's
 * compiled resource set, through a single lazily created ResourceManager that all properties
 * share.
 */
using System.Resources;

namespace Quatevia.ENCC.Aramis.Service.Properties
{
    /// <summary>
    /// Référentiels embarqués (CCAM, CSARR, UCD), un code par ligne
    /// </summary>
    internal static class Resources
    {
        private static ResourceManager _resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                // Created on first access. The base name must match the embedded resource name
                // exactly, or no lookup can find its entry.
                if (_resourceManager == null)
                    _resourceManager = new ResourceManager("Quatevia.ENCC.Aramis.Service.Properties.Resources", typeof(Resources).Assembly);
                return _resourceManager;
            }
        }

        /// <summary>
        /// Each property returns null when its named entry is absent from the resource set.
        /// </summary>
        internal static string ActesCSARRmodulateurs { get { return ResourceManager.GetString("ActesCSARRmodulateurs"); } }
        internal static string CCAM { get { return ResourceManager.GetString("CCAM"); } }
        internal static string CSARR { get { return ResourceManager.GetString("CSARR"); } }
        internal static string CSARRavecCodesABC { get { return ResourceManager.GetString("CSARRavecCodesABC"); } }
        internal static string CSARRCollectif { get { return ResourceManager.GetString("CSARRCollectif"); } }
        internal static string UCD { get { return ResourceManager.GetString("UCD"); } }
    }
}
