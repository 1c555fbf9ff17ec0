using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quatevia.ENCC.Aramis.DOMAINE;
using Quatevia.ENCC.Aramis.Service;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.SERVICE;
using Xunit;

namespace Aramis.Tests
{
    public class SsrTests : BaseTest
    {
        /// <summary>
        /// Builds a blank line of longueur characters, then writes (position, text) pairs over it.
        /// A later pair overwrites an earlier one where they overlap, and text running past the end
        /// makes CopyTo throw.
        /// </summary>
        private static string Ligne(int longueur, params object[] champs)
        {
            char[] ligne = new string(' ', longueur).ToCharArray();
            for (int i = 0; i < champs.Length; i += 2)
            {
                ((string)champs[i + 1]).CopyTo(0, ligne, (int)champs[i], ((string)champs[i + 1]).Length);
            }
            return new string(ligne);
        }

        private static string LigneRHS(string sejour, string type, string entree, string sortie, string semaine, string presences, string um, string dp = "Z501")
        {
            // The admin number is "ADM" plus the last four digits of the séjour ("0000201" gives
            // "ADM0201"). The 7 presence digits are split into 5 weekdays at 121 and 2 weekend
            // days at 126. A 6-character DP at 143 still fits in 151.
            return Ligne(151, 25, sejour, 32, "ADM" + sejour.Substring(3), 94, type, 95, entree, 105, sortie, 115, semaine,
                121, presences.Substring(0, 5), 126, presences.Substring(5), 128, um, 143, dp);
        }

        private RHSSrv ChargerRHS(params string[] lignes)
        {
            File.WriteAllLines(Chemin("750000010.2019.12.rhs.rtt.txt"), lignes);
            RHSSrv srv = new RHSSrv();
            srv.Enregistrer(Chemin("750000010.2019.12.rhs.rtt.txt"));
            // The static dictionary is cleared after each load, so no lookup reuses RHS from an
            // earlier file.
            FichierEntreeSSRSrv.ListeTousRHS_Dico = null;
            return srv;
        }

        /// <summary>
        /// 0000204 (week 51 of 2018) and 0000205 (DP "RHSABS") are expected to be dropped, leaving
        /// four RHS, two of them for 0000201.
        /// </summary>
        private static readonly string[] _sejours =
        {
            LigneRHS("0000201", "1", "07012019", "17012019", "022019", "1111111", "1001"),
            LigneRHS("0000201", "1", "07012019", "17012019", "032019", "0011000", "1002"),
            LigneRHS("0000202", "2", "09012019", "09012019", "022019", "0010000", "1001"),
            LigneRHS("0000203", "1", "23122019", "27122019", "522019", "1111100", "1003"),
            LigneRHS("0000204", "1", "20122018", "30122018", "512018", "1111111", "1001"),
            LigneRHS("0000205", "1", "07012019", "07012019", "022019", "1000000", "1001", "RHSABS")
        };

        [Fact]
        public void FichierRHSChargeAvecSesDatesDePresence()
        {
            CreerEtablissement("750000010");
            RHSSrv srv = ChargerRHS(_sejours);

            List<RHS> rhs = srv.RecupererTousRHS();
            Assert.Equal(new[] { "0000201", "0000201", "0000202", "0000203" }, rhs.Select(r => r.NumsejourSSR));
            // Week 03 of 2019 starts Monday 14 January, so weekdays "00110" give Wednesday 16 and
            // Thursday 17.
            Assert.Equal(new[] { "20190107;20190108;20190109;20190110;20190111;20190112;20190113;", "20190116;20190117;" }, rhs.Take(2).Select(r => r.DatesPresences));
            Assert.Equal(new object[] { "ADM0201", "1", "1002", "00110", new DateTime(2019, 1, 7), new DateTime(2019, 1, 17) },
                new object[] { rhs[1].NumAdministratif, rhs[1].TypeHospit, rhs[1].NumUm, rhs[1].JourneeHWE, rhs[1].DateEntree, rhs[1].DateSortie });
            Assert.Equal(new DateTime(2019, 1, 16), srv.RecupererPremiereDatePresenceRHS(rhs[1].Id));
            Assert.Equal(new DateTime(2019, 1, 17), srv.RecupererDerniereDatePresenceRHS(rhs[1].Id));
            // Each UM comes back once, in order; 1003 comes only from 0000203.
            Assert.Equal(new[] { "1001", "1002", "1003" }, srv.RecupererUm().Select(u => u.NumUm));
            Assert.False(srv.ErreurUMVide || srv.ErreurJourPresence || srv.FichierRHSAvecErreur.Exists);
        }

        [Theory]
        [InlineData(TypeIdentSejour.NumSejourSSR, "0000201", "0000202")]
        [InlineData(TypeIdentSejour.NumAdmin, "ADM0201", "ADM0202")]
        [InlineData(TypeIdentSejour.NumInterneAramis, "INT201", "INT202")]
        public void SejoursRetrouvesParChaqueNumeroDeSejour(TypeIdentSejour type, string premier, string second)
        {
            CreerEtablissement("750000010");
            RHSSrv srv = ChargerRHS(_sejours);
            // The blank line between the two mappings is expected to be skipped without error.
            File.WriteAllLines(Chemin("numinterne.txt"), new[] { "0000201;INT201", "", "0000202;INT202" });
            srv.MiseAjourNumSejourInterneAramis(Chemin("numinterne.txt"));

            Assert.Equal(new[] { "022019", "032019" }, srv.RecupererRHS(type, premier).Select(r => r.NumeroSemaine));
            Assert.Equal(new[] { "1002" }, srv.RecupererRHSParSemaine(type, premier, 3).Select(r => r.NumUm));
            Assert.Equal("0000202", srv.RecupererRHS(type, second).Single().NumsejourSSR);
            Dictionary<string, List<RHS>> parSejour = srv.RecupererTousRHSDico(type);
            Assert.Equal(new[] { 2, 1 }, new[] { parSejour[premier].Count, parSejour[second].Count });
        }

        [Fact]
        public void ErreursDuFichierRHSEcritesDansFichierRHSAvecErreur()
        {
            CreerEtablissement("750000010");
            RHSSrv srv = ChargerRHS(_sejours[0],
                LigneRHS("0000206", "1", "07012019", "08012019", "022019", "1100000", ""),
                LigneRHS("0000207", "1", "07012019", "08012019", "022019", "1120000", "1001"));

            Assert.True(srv.ErreurUMVide && srv.ErreurJourPresence);
            Assert.Equal(new[]
            {
                "Code_erreur;Libelle_erreur;Ligne_en_erreur;Bloquant;Numero_Ligne",
                "CPMSI08;Numéro d'UM non renseigné;Numéro de séjour SSR : 0000206;Oui;2",
                "CPMSI10;Au moins une journée de présence n’est pas à 0 ou 1;Numéro de séjour SSR : 0000207;Oui;3"
            }, File.ReadAllLines(srv.FichierRHSAvecErreur.FullName, System.Text.Encoding.Default));
            Assert.Equal(3, srv.RecupererTousRHS().Count);
            Assert.Equal("", srv.RecupererTousRHS()[2].DatesPresences);

            // Loading a clean file afterwards must leave no error file behind.
            srv = ChargerRHS(_sejours[0]);
            Assert.False(srv.ErreurUMVide || srv.ErreurJourPresence || srv.FichierRHSAvecErreur.Exists);
        }

        [Fact]
        public void FichierRHACharge()
        {
            CreerEtablissement("750000010");
            // RHA lines are 138 characters: séjour at 63, sequence at 70, week at 115, DP at 132.
            // The 2018 line and the "RHSABS" line are expected to be skipped, so ids 1-3 are the
            // three kept lines and id 4 throws.
            File.WriteAllLines(Chemin("750000010.2019.12.rha.txt"), new[]
            {
                Ligne(138, 63, "0000001", 70, "001", 115, "022019"),
                Ligne(138, 63, "0000001", 70, "002", 115, "032019"),
                Ligne(138, 63, "0000002", 70, "001", 115, "512018"),
                Ligne(138, 63, "0000003", 70, "001", 115, "022019", 132, "RHSABS"),
                Ligne(138, 63, "0000004", 70, "001", 115, "022019")
            });
            RHASrv srv = new RHASrv();
            srv.Enregistrer(Chemin("750000010.2019.12.rha.txt"));

            Assert.Equal(new[] { "0000001/001", "0000001/002", "0000004/001" }, new[] { 1, 2, 3 }.Select(i => srv.RecupererRHA(i)).Select(r => r.Numseqsej + "/" + r.Numseqrhs));
            Assert.Throws<Quatevia.ENCC.AramisBase.Common.AramisException>(() => srv.RecupererRHA(4));
        }

        [Fact]
        public void ReferentielsChargesUneFoisDansLaBasePrincipale()
        {
            CreerEtablissement("750000010");
            // Loading every reference twice must not duplicate rows. Each table ends with as many
            // rows as distinct codes, and the modifier table still holds 20.
            for (int i = 0; i < 2; i++)
            {
                new UCDSrv().Enregistrer();
                new CCAMSrv().Enregistrer();
                new CSARRSrv().Enregistrer();
                new CSARRCodeABCSrv().Enregistrer();
                new CSARRCollectifSrv().Enregistrer();
                new CSARRModulateurSrv().Enregistrer();
            }
            foreach (string table in new[] { "UCD", "CCAM", "CSARR", "CSARR_abc", "CSARRCollectif" })
            {
                // The references live only in the main base, never in the establishment base.
                Assert.False(Etat.BaseEtab.VerificationTableExist(table));
                List<object> nombres = Etat.BaseMain.Selection("SELECT COUNT(*), COUNT(DISTINCT code) FROM " + table)[0];
                Assert.True(Convert.ToInt32(nombres[0]) > 5 && nombres[0].Equals(nombres[1]), table);
            }
            Assert.Equal(20L, Etat.BaseMain.SelectionScalar("SELECT COUNT(*) FROM CSARRMODULATEUR"));

            // Each list pairs a known code with one from another reference, so a lookup searching
            // the wrong table would fail.
            Assert.Equal(new[] { true, false }, new[] { "DEQP003", "ALQ002" }.Select(new CCAMSrv().VerifExist));
            Assert.Equal(new[] { true, false }, new[] { "ALQ002", "DEQP003" }.Select(new CSARRSrv().VerifExist));
            Assert.Equal(new[] { true, false }, new[] { "ANR056", "ALQ002" }.Select(new CSARRCodeABCSrv().VerifExist));
            Assert.Equal(new[] { true, false }, new[] { "DKR011", "ALQ002" }.Select(new CSARRCollectifSrv().VerifExist));
            Assert.Equal(new[] { true, false }, new[] { "3400890012846", "3400890012847" }.Select(new UCDSrv().VerifExistUcd));
            CSARRModulateurSrv modulateurs = new CSARRModulateurSrv();
            Assert.Equal(new[] { true, false, false }, new[] { "ZZR256 QM", "ZZR256 BN", "DEQP003 QM" }.Select(c => modulateurs.ControlerCodeSARRCodeModulateur(c.Split(' ')[0], c.Split(' ')[1])));
        }

        /// <summary>
        /// Week 01 of 2020 starts Monday 30 December 2019. 2020 has 53 weeks, the last running 28
        /// December 2020 to 3 January 2021, so its Friday is 1 January 2021 and weekend "10" adds
        /// Saturday 2. All zeros give an empty string.
        /// </summary>
        [Theory]
        [InlineData("022019", "11111", "00", "20190107;20190108;20190109;20190110;20190111;", "20181231", "20191229")]
        [InlineData("012020", "10000", "01", "20191230;20200105;", "20191230", "20210103")]
        [InlineData("532020", "00001", "10", "20210101;20210102;", "20191230", "20210103")]
        [InlineData("012019", "00000", "00", "", "20181231", "20191229")]
        public void DatesDePresenceDeLaSemaineDuRHS(string semaine, string joursSemaine, string joursWE, string attendu, string premierJour, string dernierJour)
        {
            Assert.Equal(attendu, new RHSSrv().CalculerChampDatesPresences(semaine, joursSemaine, joursWE));
            // The SSR year runs from the Monday of week 1 to the Sunday of its last week. For 2019
            // that is 31 December 2018 to 29 December 2019; for 2020, 30 December 2019 to 3
            // January 2021.
            Etat.EtabEnCours.PeriodeAnnee = Convert.ToInt32(semaine.Substring(2));
            Assert.Equal(premierJour, Etat.PremJourPMSI_SSR.ToString("yyyyMMdd"));
            Assert.Equal(dernierJour, Etat.DerJourPMSI_SSR.ToString("yyyyMMdd"));
        }
    }
}
