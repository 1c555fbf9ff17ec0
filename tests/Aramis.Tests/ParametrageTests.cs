using System.IO;
using Quatevia.ENCC.AramisBase.SERVICE;
using Quatevia.ePMSI;
using Quatevia.ePMSI.UI;
using Xunit;

namespace Aramis.Tests
{
    public class ParametrageTests : BaseTest
    {
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ConnexionEnregistreeEstReluEtTestee(bool plateformePresente)
        {
            // CheminFichier is static and restored in finally, so the saved configuration does not
            // leak into other tests.
            string cheminFichier = EPOPClientConfiguration.CheminFichier;
            try
            {
                EPOPClientConfiguration.CheminFichier = Chemin("EPOPClient.config");
                string plateforme = Chemin("plateforme");
                // With a local folder as EpmsiURL, TestConnexion is expected to follow whether
                // that folder exists.
                if (plateformePresente)
                    Directory.CreateDirectory(plateforme);

                ConfigurationInterface config = new ConfigurationInterface();
                config.Configuration = new EPOPClientConfiguration { EpmsiURL = plateforme, EpmsiUser = "util1", EpmsiPassword = "secret" };
                // Screen values are taken first, then written to the file, where a new ImporterSrv
                // reads them back. DirectConnect is expected true although it is never set here.
                config.ConfigurationFromScreen();
                config.ConfigurationToFile();

                ImporterSrv srv = new ImporterSrv();
                EPOPClientConfiguration relue = srv.ConfigParamEpop;
                Assert.Equal(plateforme, relue.EpmsiURL);
                Assert.Equal("util1", relue.EpmsiUser);
                Assert.Equal("secret", relue.EpmsiPassword);
                Assert.True(relue.DirectConnect);
                Assert.Equal(plateformePresente, srv.TestConnexion());
            }
            finally
            {
                EPOPClientConfiguration.CheminFichier = cheminFichier;
            }
        }

        [Theory]
        [InlineData("DEVEL", "VALID")]
        public void EnvironnementEnregistreEstReluDeLaBasePrincipale(string precedent, string environnement)
        {
            new ParamSrv().EnregistrerEnvironnementPMSI(precedent);
            new ParamSrv().EnregistrerEnvironnementPMSI(environnement);

            // The main base is closed and dropped, so the value read back is the stored one, and
            // the second write has replaced the first.
            Etat.BaseMain.FermetureBase();
            Etat.BaseMain = null;
            Assert.Equal(environnement, new ParamSrv().ObtenirEnvironnementPMSI());
        }
    }
}
