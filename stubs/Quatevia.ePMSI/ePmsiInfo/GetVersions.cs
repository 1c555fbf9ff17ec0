// Replacement of the Quatevia.ePMSI library: list of the software versions published on the platform.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;

namespace Quatevia.ePMSI.ePmsiInfo
{
    public class VersionLogiciel
    {
        public string Version { get; set; }
    }

    public class GetVersions
    {
        private readonly string _application;
        private List<VersionLogiciel> _listeVersionsLogiciel;

        public GetVersions(string application, EnumParamEpmsi.StatutEtab statut, EnumParamEpmsi.ChampPMSI champ, int annee, IWebProxy proxy)
        {
            _application = application;
            Proxy = proxy;
        }

        public IWebProxy Proxy { get; set; }

        /// <summary>
        /// Versions lues dans versions\application.txt de la plateforme enregistrée (vide si le fichier n'existe pas)
        /// </summary>
        public List<VersionLogiciel> ListeVersionsLogiciel
        {
            get
            {
                if (_listeVersionsLogiciel == null)
                {
                    string fichier = Path.Combine(Plateforme.DossierExistant(null), "versions", _application + ".txt");
                    _listeVersionsLogiciel = !File.Exists(fichier) ? new List<VersionLogiciel>()
                        : File.ReadAllLines(fichier).Select(l => l.Trim()).Where(l => l != "").Select(l => new VersionLogiciel { Version = l }).ToList();
                }
                return _listeVersionsLogiciel;
            }
        }
    }
}
