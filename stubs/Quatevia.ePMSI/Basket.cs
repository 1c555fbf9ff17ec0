// Replacement of the Quatevia.ePMSI library: basket of files exported as a .pop.zip or transmitted into the platform folder.
using System;
using System.Collections.Generic;
using System.IO;
using Quatevia.Outils.ZipLib;

namespace Quatevia.ePMSI
{
    public class Basket
    {
        private readonly List<string> _fichiers = new List<string>();

        #region Proprietes
        public string BasketPath { get; private set; }
        public string Comments { get; set; }
        public BasketTransmitter Transmitter { get; private set; }
        #endregion

        #region Constructeur
        public Basket(string basketPath)
        {
            BasketPath = basketPath;
            Transmitter = new BasketTransmitter(null);
        }
        #endregion

        #region Methodes
        public void AddFile(string fichier)
        {
            if (!File.Exists(Plateforme.Chemin(fichier)))
            {
                throw new FileNotFoundException("Le fichier " + fichier + " n'existe pas.", fichier);
            }
            _fichiers.Add(fichier);
        }

        /// <summary>
        /// Connexion directe à la plateforme nommée par epmsiUrl
        /// </summary>
        public void Connect(string epmsiUrl, string user, string password, bool useProxy, string proxyHost, int proxyPort, bool useProxyAuthentification, string proxyUser, string proxyPassword)
        {
            Transmitter = new BasketTransmitter(epmsiUrl);
        }

        /// <summary>
        /// Connexion par le serveur ePOP : la plateforme est celle de la configuration enregistrée
        /// </summary>
        public void Connect(string epopServerIP, int epopServerPort, string user, string password, bool encryptTransmission)
        {
            Transmitter = new BasketTransmitter(null);
        }

        /// <summary>
        /// Crée dans le répertoire l'archive du panier, BasketPath + ".pop.zip" (BasketPath = répertoire\finess.annee.periode)
        /// </summary>
        public void Export(string repertoire)
        {
            if (_fichiers.Count == 0)
            {
                throw new InvalidOperationException("Le panier est vide.");
            }
            string dossier = Plateforme.Chemin(repertoire);
            Directory.CreateDirectory(dossier);
            Dictionary<string, string> description = ePOPArchive.LireDescription(_fichiers[0]);
            string nom = description.ContainsKey("Finess") && description.ContainsKey("Annee") && description.ContainsKey("Periode")
                ? description["Finess"] + "." + description["Annee"] + "." + description["Periode"]
                : Path.GetFileNameWithoutExtension(Plateforme.Chemin(_fichiers[0]));
            BasketPath = Path.Combine(dossier, nom);

            new QuateviaZipNetLib { ZipFileName = BasketPath + ".pop.zip" }.Zip(_fichiers.ToArray());
        }

        /// <summary>
        /// Signature du client ePOP : MD5 de la bibliothèque
        /// </summary>
        public static string CalculateEpopSigning()
        {
            return Plateforme.Signature(typeof(Basket).Assembly.Location);
        }
        #endregion
    }

    public class BasketTransmitter
    {
        private readonly string _url;

        public BasketTransmitter(string url)
        {
            _url = url;
        }

        /// <summary>
        /// Vérifie que la plateforme est joignable (son dossier existe)
        /// </summary>
        public void TestURL()
        {
            Plateforme.DossierExistant(_url);
        }
    }

    public static class ClientTransmitter
    {
        /// <summary>
        /// Dépose le panier dans le dossier transmissions de la plateforme ; false si la plateforme est introuvable
        /// </summary>
        public static bool TransmitBasket(Basket basket, EPOPClientConfiguration configuration)
        {
            string dossier = Plateforme.Dossier(configuration.EpmsiURL);
            if (dossier == null || !Directory.Exists(dossier))
            {
                return false;
            }
            basket.Export(Path.Combine(dossier, "transmissions"));
            return true;
        }
    }
}
