using System.Collections.Generic;
using System.IO;
using Quatevia.ENCC.AramisBase.Common;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.SERVICE;
using Quatevia.Outils.ZipLib;
using Xunit;

namespace Aramis.Tests
{
    public class IdentificationTests : BaseTest
    {
        /// <summary>
        /// Seven SA lines, one per type plus a second SAC_SSR. The SAC_MCO line is outside the SSR
        /// field, so an import is expected to keep 6 of the 7, 2 of them SAC_SSR.
        /// </summary>
        private const string SA_ARCANH = "01;SAC_SSR;;Hospitalisation complete\r\n02;SAC_SSR;;Hopital de jour\r\n10;SAMT_SSR;;Balneotherapie\r\n"
            + "11;SAMTM;;Kinesitherapie\r\n12;SAMTP;;Plateau technique\r\n20;SA_SPECIFIQUE;;Domicile\r\n30;SAC_MCO;;Medecine\r\n";

        /// <summary>
        /// Zips Data.TXT, SA_ARCANH.TXT and manifeste.mnf. With modifierApresManifeste, the SA file
        /// gets one more line after the manifest is computed, so the two no longer agree.
        /// </summary>
        private string EcrireArchive(string finess, string typeEtab, bool modifierApresManifeste)
        {
            string rep = Chemin("source_arcanh");
            Directory.CreateDirectory(rep);
            string data = Path.Combine(rep, "Data.TXT");
            string sa = Path.Combine(rep, "SA_ARCANH.TXT");
            string mnf = Path.Combine(rep, "manifeste.mnf");
            // Layout: "1", then FINESS, raison sociale and establishment type on their own lines,
            // then KEY;value lines that come back in the supplementary dictionary (NB_LITS gives
            // "40").
            File.WriteAllText(data, "1\r\n" + finess + "\r\nCentre ARCAnH\r\n" + typeEtab + "\r\nNB_LITS;40\r\n");
            File.WriteAllText(sa, SA_ARCANH);
            // The manifest is computed before the optional append. Computing it afterwards would
            // let the "modifie" case pass the integrity check.
            File.WriteAllText(mnf, ControlIntegrite.CalculVersion(new[] { data, sa }) + "\r\n");
            if (modifierApresManifeste)
            {
                File.AppendAllText(sa, "99;SAC_SSR;;Ajoutee\r\n");
            }
            QuateviaZipNetLib zip = new QuateviaZipNetLib();
            zip.ZipFileName = Chemin("arcanh.zip");
            zip.Zip(data, sa, mnf);
            return zip.ZipFileName;
        }

        [Fact]
        public void ImportArcanHChargeLesSADuChampSSRParType()
        {
            CreerEtablissement("750000010");
            string archive = EcrireArchive("750000010", "PUBLIC", false);
            Dictionary<string, string> suppl = new Dictionary<string, string>();

            Assert.True(new ImporterSrv().ImportArcanH(archive, ref suppl));
            // A second import of the same archive must still succeed without doubling the SA: the
            // counts below stay at 6.
            Assert.True(new ImporterSrv().ImportArcanH(archive));

            SaSrv srv = new SaSrv();
            Assert.Equal(6, srv.RecupererTouteSA().Count);
            Assert.Equal(2, srv.RecupererSAParType(TypeSA.SAC_SSR).Count);
            foreach (TypeSA type in new[] { TypeSA.SAMT_SSR, TypeSA.SAMTM, TypeSA.SAMTP, TypeSA.SA_SPECIFIQUE })
            {
                Assert.Single(srv.RecupererSAParType(type));
            }
            Assert.Empty(srv.RecupererSAParType(TypeSA.SAC_MCO));
            Assert.Equal("Centre ARCAnH", Etat.EtabEnCours.RaisonSociale);
            Assert.Equal(archive, Etat.EtabEnCours.FichierParam);
            Assert.Equal("40", suppl["NB_LITS"]);
        }

        [Theory]
        [InlineData("modifie", "il a été modifié")]
        [InlineData("finess", "FINESS contenu dans le fichier ARCAnH est différent")]
        [InlineData("statut", "statut de l'établissement contenu dans le fichier ARCAnH est différent")]
        [InlineData("texte", "ne provient pas d'ARCAnH")]
        public void ImportArcanHRefuseUnFichierQuiNeCorrespondPas(string cas, string message)
        {
            CreerEtablissement("750000010");
            ImporterSrv srv = new ImporterSrv();
            srv.ImportArcanH(EcrireArchive("750000010", "public", false));

            // Each case breaks one thing: another FINESS, the status "prive", the SA file edited
            // after the manifest, or (below) a file that is not a zip.
            string archive = EcrireArchive(cas == "finess" ? "130000029" : "750000010", cas == "statut" ? "prive" : "public", cas == "modifie");
            if (cas == "texte")
            {
                File.WriteAllText(archive, "pas une archive");
            }

            AramisInfoException ex = Assert.Throws<AramisInfoException>(() => srv.ImportArcanH(archive));
            Assert.Contains(message, ex.Message);
            // A refused file must leave the SA of the first import untouched.
            Assert.Equal(6, new SaSrv().RecupererTouteSA().Count);
        }

        [Fact]
        public void EtablissementEnCoursChangeDeBaseEtSeRetrouve()
        {
            Etablissement premier = CreerEtablissement("750000010");
            new ImporterSrv().ImportArcanH(EcrireArchive("750000010", "public", false));

            Etablissement second = new Etablissement();
            second.FINESS = "130000029";
            second.Statut = Statut.oqn;
            // The expected database path below hard-codes 2020, so it holds only while
            // Etat.ANNEE_EN_COURS + 1 is 2020.
            second.Annee = (Etat.ANNEE_EN_COURS + 1).ToString();
            second.IdentSej = TypeIdentSejour.NumAdmin;
            EtablissementSrv srv = new EtablissementSrv();
            srv.Enregistrer(second, true);
            Etat.EtabEnCours = second;

            // Each establishment has its own base, named from FINESS and year. The new one starts
            // with no SA, and switching back finds the first one's 6 SA again.
            Assert.Empty(new SaSrv().RecupererTouteSA());
            Assert.True(File.Exists(Chemin("130000029_2020/BD/Data_130000029.sq3")));
            Etablissement relu = new EtablissementSrv().RecupererEtabEnCours();
            Assert.Equal("130000029", relu.FINESS);
            Assert.Equal(Statut.oqn, relu.Statut);
            Assert.Equal(TypeIdentSejour.NumAdmin, relu.IdentSej);

            srv.Enregistrer(premier, true);
            Etat.EtabEnCours = premier;
            Assert.Equal(6, new SaSrv().RecupererTouteSA().Count);
            Assert.Equal("750000010", new EtablissementSrv().RecupererEtabEnCours().FINESS);
        }
    }
}
