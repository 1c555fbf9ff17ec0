/*
 * Checks that a saved establishment becomes the current one and reads back, that FINESS values are
 * validated, and how the PMSI year bounds are derived.
 */
using System;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.SERVICE;
using Xunit;

namespace Aramis.Tests
{
    public class EtablissementTests : BaseTest
    {
        [Fact]
        public void EtablissementEnregistreDevientCourantEtSeRelit()
        {
            CreerEtablissement("750000010");
            Etablissement second = CreerEtablissement("130000029");

            EtablissementSrv srv = new EtablissementSrv();
            // Both establishments are kept, and the last one saved is the current one.
            Assert.Equal(2, srv.RecupererLesEtablissement().Count);
            Etablissement courant = srv.RecupererEtabEnCours();
            Assert.Equal("130000029", courant.FINESS);
            Assert.Equal(Statut.dgf, courant.Statut);
            Assert.Equal(TypeIdentSejour.NumSejourPMSI, courant.IdentSej);

            // Saving the same FINESS again updates it, so the count stays at 2.
            second.RaisonSociale = "Renommé";
            srv.Enregistrer(second, true);
            Assert.Equal(2, srv.RecupererLesEtablissement().Count);
            Assert.Equal("Renommé", srv.RecupererEtabEnCours().RaisonSociale);
        }

        /// <summary>
        /// The base value passes; a different last digit, one digit fewer, or a letter in eighth
        /// position fails, while the "2A" prefix is accepted.
        /// </summary>
        [Theory]
        [InlineData("750000010", true)]
        [InlineData("2A0000048", true)]
        [InlineData("750000011", false)]
        [InlineData("75000001", false)]
        [InlineData("7500000A0", false)]
        public void VerifFinessControleLaCle(string finess, bool attendu)
        {
            Assert.Equal(attendu, EtablissementSrv.VerifFiness(finess));
        }

        [Fact]
        public void BornesDeLAnneePMSISuiventLAnneeDeLEtablissement()
        {
            // Bounds run from a Monday to a Sunday. For 2019 that is 364 days, or 52 weeks; for
            // 2020 it is 371 days, or 53 weeks, ending in the next calendar year.
            Etat.EtabEnCours.PeriodeAnnee = 2019;
            Assert.Equal(new DateTime(2018, 12, 31), Etat.PremJourPMSI_SSR);
            Assert.Equal(new DateTime(2019, 12, 29), Etat.DerJourPMSI_SSR);

            Etat.EtabEnCours.PeriodeAnnee = 2020;
            Assert.Equal(new DateTime(2019, 12, 30), Etat.PremJourPMSI_SSR);
            Assert.Equal(new DateTime(2021, 1, 3), Etat.DerJourPMSI_SSR);
        }
    }
}
