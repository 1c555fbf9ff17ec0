// Replacement of the Quatevia.ePMSI library: proxy creation.
using System;
using System.Net;

namespace Quatevia.ePMSI.Tools
{
    public static class Library
    {
        public static IWebProxy CreateProxy(bool useProxy, string host, int port, bool useAuthentification, string user, string password)
        {
            if (!useProxy || String.IsNullOrEmpty(host))
            {
                return null;
            }
            WebProxy proxy = port > 0 ? new WebProxy(host, port) : new WebProxy(host);
            if (useAuthentification)
            {
                proxy.Credentials = new NetworkCredential(user, password);
            }
            return proxy;
        }
    }
}
