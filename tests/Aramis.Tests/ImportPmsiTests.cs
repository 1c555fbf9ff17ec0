using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quatevia.ENCC.Aramis.Service;
using Quatevia.ENCC.AramisBase.Common;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.SERVICE;
using Quatevia.ePMSI;
using Quatevia.Outils.ZipLib;
using Xunit;

namespace Aramis.Tests
{
    public class ImportPmsiTests : BaseTest
    {
        private const string Finess = "750000010";

        /// <summary>
        /// Ligne RHS à positions fixes (positions de RHSSrv)
        /// </summary>
        private static string LigneRHS(string numSejour, string numAdmin, string semaine, string presences, string um)
        {
            // Fixed offsets, 151 characters in all: FINESS 0-24, séjour at 25, admin at 32, type
            // at 94, entry date at 95, week at 115, 7 presence digits at 121, UM at 128, "M1700"
            // at 143. The 103-114 span stays blank.
            return Finess.PadRight(25) + numSejour.PadRight(7) + numAdmin.PadRight(20) + new string(' ', 42) + "1" + "07012019"
                + new string(' ', 12) + semaine + presences + um.PadRight(4) + new string(' ', 11) + "M1700   ";
        }

        /// <summary>
        /// Archive PMSI nom.in.zip (RHS) et nom.out.zip (LEG) dans le dossier
        /// </summary>
        private void CreerArchive(string dossier, string nom, string[] rhs, string[] leg)
        {
            // RHS goes into nom.in.zip and LEG into nom.out.zip. Inside the zips they are always
            // named FINESS.2019.12.*, whatever the archive name.
            string contenu = Chemin("contenu_" + nom);
            Directory.CreateDirectory(contenu);
            Directory.CreateDirectory(dossier);
            string fichierRhs = Path.Combine(contenu, Finess + ".2019.12.rhs.rtt.txt");
            string fichierLeg = Path.Combine(contenu, Finess + ".2019.12.leg");
            File.WriteAllLines(fichierRhs, rhs);
            File.WriteAllLines(fichierLeg, leg);
            new QuateviaZipNetLib { ZipFileName = Path.Combine(dossier, nom + ".in.zip") }.Zip(fichierRhs);
            new QuateviaZipNetLib { ZipFileName = Path.Combine(dossier, nom + ".out.zip") }.Zip(fichierLeg);
        }

        [Fact]
        public void ImportPeriodeTestChargeLesSejoursTrouveLeDoublonEtFaitLeRapportLEG()
        {
            CreerEtablissement(Finess);
            InstallerFeuillesXslt();
            string dossier = Chemin("sauvegarde");
            // Six RHS lines for five séjours. 0000002 and 0000003 share admin number 1000002,
            // which is the expected duplicate. 0000005 is the only line dated in 2018, and five
            // RHS are expected to be kept.
            CreerArchive(dossier, Finess + ".2019.12.20200105", new[]
            {
                LigneRHS("0000001", "1000001", "022019", "1111100", "1001"),
                LigneRHS("0000001", "1000001", "032019", "1111111", "1001"),
                LigneRHS("0000002", "1000002", "022019", "1110000", "1002"),
                LigneRHS("0000003", "1000002", "042019", "0011100", "1002"),
                LigneRHS("0000004", "1000004", "052019", "1111100", "1001"),
                LigneRHS("0000005", "1000005", "522018", "1111100", "1001")
            }, new[] { Finess + ";0000002;1000002;022019;1;1;0150", Finess + ";0000004;1000004;052019;1;1;" });

            // Month 0 in test mode: the month is taken from the archive name (12 here) and written
            // back through ref.
            Periode periode = new Periode("Période de test 2019", 0, 2019, true);
            // The returned path ends with "." so that "in.zip" or "out.zip" can be appended.
            string archive = new ImporterSrv().RecupereFichierValiderEPmsi(Finess, ref periode, dossier);
            Assert.Equal(12, periode.Mois);
            string dossierImport = Etat.EtabEnCours.RepFichiersPMSI;
            foreach (string suffixe in new[] { "in.zip", "out.zip" })
            {
                new QuateviaZipNetLib { ZipFileName = archive + suffixe, OutputFolder = dossierImport }.Unzip();
            }

            // Concatenated without a separator, so RepFichiersPMSI must already end with one.
            string fichierRhs = dossierImport + Finess + ".2019.12.rhs.rtt.txt";
            RHSSrv rhsSrv = new RHSSrv();
            rhsSrv.SupprimerRHS();
            rhsSrv.Enregistrer(fichierRhs);
            Assert.False(rhsSrv.ErreurUMVide || rhsSrv.ErreurJourPresence);
            Assert.Equal(5, rhsSrv.RecupererTousRHS().Count);
            // Week 02 of 2019 starts Monday 7 January, so presences "1111100" give 7 to 11
            // January, each date followed by ";".
            Assert.Equal("20190107;20190108;20190109;20190110;20190111;", rhsSrv.RecupererRHS(TypeIdentSejour.NumSejourSSR, "0000001")[0].DatesPresences);

            SejourDoublonSrv doublonSrv = new SejourDoublonSrv();
            dsControle ctrlRHS = doublonSrv.ControleDoublonSejour(fichierRhs);
            Assert.Equal(new[] { "0000002", "0000003" }, doublonSrv.ListeSejDoublon.Select(s => s.NumSejourSSR));
            Assert.Equal(2, ctrlRHS.ERREUR.Rows.Count);
            Assert.Contains("n° admin. : 1000002 - n° séjour SSR : 0000003", File.ReadAllText(doublonSrv.CheminFichierCSV, System.Text.Encoding.Default));

            LEGSrv legSrv = new LEGSrv(periode);
            dsLEG ctrlLEG = legSrv.GenererRapportErreurLEG(dossierImport + Finess + ".2019.12.leg");
            Assert.True(legSrv.ErreurExiste);
            dsLEG.ERREUR_LEGRow[] lignesLEG = ctrlLEG.ERREUR_LEG.Rows.Cast<dsLEG.ERREUR_LEGRow>().ToArray();
            // Only the 0000002 LEG line carries a code (0150). It is expected as one error of type
            // "2", with six other error types counting "0".
            Assert.Equal("1", lignesLEG.Single(l => l.TypeErreur == "2").NbErreur);
            Assert.Equal(6, lignesLEG.Count(l => l.NbErreur == "0"));
            string rapport = File.ReadAllText(legSrv.NomFichierRapport.FullName);
            Assert.Contains("Erreurs détectées par les contrôles effectués sur un RHS", rapport);
        }

        /// <summary>
        /// Zero or two archives for the period, or one for another year (2015), all give the same
        /// refusal. -1 creates none and passes an empty folder instead.
        /// </summary>
        [Theory]
        [InlineData(0, 2019, "Une seule « archive PMSI » doit être présente")]
        [InlineData(2, 2019, "Une seule « archive PMSI » doit être présente")]
        [InlineData(1, 2015, "Une seule « archive PMSI » doit être présente")]
        [InlineData(-1, 2019, "Vous devez indiquer une archive à importer.")]
        public void ArchiveDePeriodeTestRefusee(int nbArchives, int annee, string message)
        {
            CreerEtablissement(Finess);
            string dossier = Chemin("sauvegarde");
            Directory.CreateDirectory(dossier);
            for (int i = 0; i < nbArchives; i++)
            {
                // The last digit of the name is i, so several archives for the same month can
                // coexist.
                CreerArchive(dossier, Finess + "." + annee + ".12.2020010" + i, new string[0], new string[0]);
            }
            Periode periode = new Periode("Période de test 2019", 0, 2019, true);

            AramisInfoException ex = Assert.Throws<AramisInfoException>(() => new ImporterSrv().RecupereFichierValiderEPmsi(Finess, ref periode, nbArchives < 0 ? "" : dossier));
            Assert.Contains(message, ex.Message);
        }

        [Fact]
        public void ImportM12ParLaPlateformeEtCodeM00()
        {
            CreerEtablissement(Finess);
            string plateforme = Chemin("plateforme");
            string sauvegarde = Chemin("sauvegarde");
            string nom = Finess + ".2019.12.20200110";
            CreerArchive(sauvegarde, nom, new string[0], new string[0]);
            CreerArchive(sauvegarde, Finess + ".2019.12.20200101", new[] { "autre" }, new string[0]);
            // Only the archive named nom is put on the platform, under pmsi/FINESS/year/month. The
            // 20200101 archive exists only in the backup folder, and the platform copy decides
            // which of the two is used.
            string depot = Path.Combine(plateforme, "pmsi", Finess, "2019", "12");
            Directory.CreateDirectory(depot);
            File.Copy(Path.Combine(sauvegarde, nom + ".in.zip"), Path.Combine(depot, nom + ".in.zip"));
            // CheminFichier is static, so it is restored in finally to keep other tests on their
            // own configuration.
            string configuration = EPOPClientConfiguration.CheminFichier;
            try
            {
                EPOPClientConfiguration.CheminFichier = Chemin("EPOPClient.config");
                new EPOPClientConfiguration { EpmsiURL = Chemin("absente") }.SaveToFile();
                Periode m12 = new Periode("M12 2019", 12, 2019, false);
                // With EpmsiURL pointing at a folder that does not exist, loading the PMSI
                // information fails.
                Assert.False(new ImporterSrv().ChargerInfoPMSI(m12));

                new EPOPClientConfiguration { EpmsiURL = plateforme }.SaveToFile();
                ImporterSrv srv = new ImporterSrv();
                Assert.True(srv.ChargerInfoPMSI(m12));
                Assert.Equal(nom, srv.NomArchivePMSI);
                string archive = srv.RecupereFichierValiderEPmsi(Finess, ref m12, sauvegarde);
                // Same "."-terminated prefix as in test mode. The .out.zip comes from the backup
                // folder, since only .in.zip was copied to the platform.
                Assert.Equal(nom + ".", Path.GetFileName(archive));
                Assert.True(File.Exists(archive + "out.zip"));

                // A code computed from the archive signature must verify; an arbitrary
                // 16-character hex code must not.
                Assert.True(EtablissementSrv.VerifierCodeM0(ImporterSrv.CalculerCodeM0(srv.SignatureArchivePMSI), srv.SignatureArchivePMSI));
                Assert.False(EtablissementSrv.VerifierCodeM0("0123456789ABCDEF", srv.SignatureArchivePMSI));

                Etat.ChampPMSI = champPMSI.MCO;
                // In the MCO field, the archive name goes on the geographic site whose FinessGeo
                // equals the FINESS, here index 1 rather than the first.
                Etat.EtabEnCours.ListEtabGeoDialyse = new List<EtablissementGeo> { new EtablissementGeo { FinessGeo = "670780162" }, new EtablissementGeo { FinessGeo = Finess } };
                Assert.True(srv.ChargerInfoPMSI(m12));
                Assert.Equal(nom, Etat.EtabEnCours.ListEtabGeoDialyse[1].NomArchivePMSI);
            }
            finally
            {
                EPOPClientConfiguration.CheminFichier = configuration;
            }
        }
    }
}
