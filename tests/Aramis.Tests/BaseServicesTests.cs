/*
 * Exercises the base services against the establishment that each test registers through
 * CreerEtablissement. It covers control errors, with the detail CSV, the per-code synthesis and
 * the combined report file built from them. It also covers the initial list of import files and
 * their import state, step accessibility and how invalidating a step resets later steps and files,
 * SA loading with UM-to-SA links, and the LEG error report. Results are mostly read back through
 * fresh service instances, so the asserts check what was stored and not only the objects the test
 * holds.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.SERVICE;
using Xunit;

namespace Aramis.Tests
{
    public class BaseServicesTests : BaseTest
    {
        /// <summary>
        /// Formats a rate the way the synthesis rows are expected to show it: two decimals with the
        /// current culture's separator, then " %". So 50 gives "50.00 %" or "50,00 %" depending on
        /// the culture the test runs under.
        /// </summary>
        private static string Pct(decimal taux) => taux.ToString("0.00") + " %";

        [Fact]
        public void ErreursDeControleDonnentLeDetailCSVLesLignesERREURetLaSynthese()
        {
            CreerEtablissement("750000010");
            string fichier = Chemin("fichier2.txt");
            File.WriteAllLines(fichier, new[] { "a", "b", "c", "d" });
            // The service is pointed at a four-line file, and the same count of 4 is passed to
            // EnregistrerDsControl below.
            ControlerSrv srv = new ControlerSrv { NomFichierImportEnCours = new FileInfo(fichier) };

            dsControle ds = new dsControle { FichierEnControl = new FichierImport(2, fichier) };
            srv.AjouterErreurDsControl(ref ds, "F2-C01", "Date invalide", "s1;x", true, 1);
            srv.AjouterErreurDsControl(ref ds, "F2-C02", "Montant absent", "s2;", false, 2);
            srv.AjouterErreurDsControl(ref ds, "F2-C01", "Date invalide", "s3;y", true, 3);
            srv.EnregistrerDsControl(ds, true, 4, "Rapport_F2.csv");

            // The detail file is written under the establishment's CheminFichiers and read with
            // Encoding.Default because of the accented header. The header ends with ';' while data
            // rows do not, and the blocking flag is written as Oui or Non.
            string[] detail = File.ReadAllLines(Etat.EtabEnCours.CheminFichiers + "Rapport_F2.csv", Encoding.Default);
            Assert.Equal(new[] { "Code erreur;Libellé erreur;Enregistrement en erreur;Bloquant;Numéro de ligne;", "F2-C01;Date invalide;\"s1;x\";Oui;1",
                "F2-C02;Montant absent;\"s2;\";Non;2", "F2-C01;Date invalide;\"s3;y\";Oui;3" }, detail);

            FichierImport fic = new FichierImportSrv().RecupererFichierImportParId(2);
            // Stored state of file 2: not imported OK because blocking errors exist, 4 lines, 2
            // blocking errors and 1 non-blocking error.
            Assert.Equal(new object[] { fichier, false, 4, 2, 1 }, new object[] { fic.CheminFichier, fic.ImportOK, fic.NbLignes, fic.NbErreurB, fic.NbErreurNB });

            // One synthesis row per code, with a rate of occurrences over the 4 lines: F2-C01
            // gives 2 / 4 = 50 and F2-C02 gives 1 / 4 = 25.
            Assert.Equal(2, ds.ERREUR_SYNTHESE.Rows.Count);
            Assert.Equal(new object[] { "F2-C01", "Date invalide", 2, Pct(50), true }, ds.ERREUR_SYNTHESE.Rows[0].ItemArray);

            DataTable donnees = new DataTable();
            donnees.Columns.Add("Code erreur");
            donnees.Columns.Add("Nombre");
            donnees.Rows.Add("F2-C01", "2");
            srv.AjouterRapportDsControl(ref ds, new Rapport { NumRapport = "2", Description = "Fichier 2", DonneesRapport = donnees });
            // The combined file holds the synthesis section followed by each added report.
            srv.GenererCSVStandard(ds, Chemin("synthese.csv"));
            string[] synthese = File.ReadAllLines(Chemin("synthese.csv"), Encoding.Default);
            Assert.Equal(new[] { "TABLEAU : Synthèse des erreurs", "F2-C01;Date invalide;2;" + Pct(50) + ";True", "F2-C02;Montant absent;1;" + Pct(25) + ";False" },
                synthese.Where((l, i) => i != 1).Take(3));
            // A report section is found by its title, built from NumRapport and Description, and
            // is followed by its header line and its data rows, here with two trailing ';'.
            int rapport = Array.IndexOf(synthese, "TABLEAU : Rapport 2 - Fichier 2");
            Assert.Equal(new[] { "Code erreur;Nombre", "F2-C01;2;;" }, synthese.Skip(rapport + 1).Take(2));

            // A second control of file 2 holds only a non-blocking error. The synthesis has one
            // row, and the stored synthesis of file 2 totals 1, so the first run's counts are no
            // longer included. The file is now imported OK.
            ds = new dsControle { FichierEnControl = new FichierImport(2, fichier) };
            srv.AjouterErreurDsControl(ref ds, "F2-C02", "Montant absent", "s4;", false, 4);
            srv.EnregistrerDsControl(ds, false, 4, "Rapport_F2.csv");
            Assert.Single(ds.ERREUR_SYNTHESE.Rows);
            Assert.Equal(1, new ErreurSrv().RecupererListeErreurSynthese(2).Sum(l => Convert.ToInt32(l[2])));
            Assert.True(new FichierImportSrv().RecupererFichierImportParId(2).ImportOK);
        }

        [Fact]
        public void ListeInitialeDesFichiersEtEtatDeLImport()
        {
            CreerEtablissement("750000010");
            FichierImportSrv srv = new FichierImportSrv();
            List<FichierImport> initiale = srv.ListeFichierImportInitial();
            // Files 5 and 6 are absent from the initial list, and only 9 and 11 are flagged to
            // import.
            Assert.Equal(new[] { 0, 1, 2, 3, 4, 7, 8, 9, 10, 11, 12, 13 }, initiale.Select(f => f.Id));
            Assert.Equal(new[] { 9, 11 }, initiale.Where(f => f.AImporter).Select(f => f.Id));
            srv.EnregistrerFichierImporter(initiale);

            Assert.Equal(new[] { 9, 11 }, srv.RecupererListeFichierAImporter().Select(f => f.Id));
            Assert.False(srv.VerifImportToutOk());

            // File 9 is recorded OK with a nonzero last count, and that does not stop
            // VerifImportToutOk from becoming true.
            srv.EnregistrerFichierImporter(9, Chemin("f9.txt"), true, 10, 0, 2);
            srv.EnregistrerFichierImporter(11, Chemin("f11.txt"), true, 10, 0, 0);
            Assert.True(srv.VerifImportToutOk());

            // A failed import of file 2, which was not flagged, makes it the only file still to
            // import and turns the overall check back to false.
            srv.EnregistrerFichierImporter(2, Chemin("f2.txt"), false, 10, 3, 0);
            Assert.Equal(new[] { 2 }, srv.RecupererListeFichierAImporter().Select(f => f.Id));
            Assert.False(srv.VerifImportToutOk());

            // Cancelling clears the path and counts and sets ImportOK to false. The overall check
            // is then true again, so a cancelled file no longer counts as pending.
            srv.AnnulerFichierImporte(2, EnumEtape.F_FICHIER);
            FichierImport annule = srv.RecupererFichierImportParId(2);
            Assert.Equal(new object[] { "", false, 0, 0 }, new object[] { annule.CheminFichier, annule.ImportOK, annule.NbLignes, annule.NbErreurB });
            Assert.True(srv.VerifImportToutOk());
            // The stored files keep the titles and the order of the initial list.
            Assert.Equal(initiale.Select(f => f.TitreFichier), srv.RecupererFichierImporter().Select(f => f.TitreFichier));
        }

        private static bool Accessible(EnumEtape etape)
        {
            return new EtapeSrv().RecupererEtape(etape).Accessible;
        }

        [Fact]
        public void UneEtapeNEstAccessibleQueQuandLesPrecedentesSontValides()
        {
            // With no current establishment, the identification step is reachable and the PMSI
            // import is not.
            Etat.EtabEnCours = null;
            Assert.True(Accessible(EnumEtape.A_IDENT_ETAB));
            Assert.False(Accessible(EnumEtape.ImportPmsi));

            CreerEtablissement("750000010");
            EtapeSrv srv = new EtapeSrv();
            Assert.True(Accessible(EnumEtape.ImportPmsi));
            Assert.False(Accessible(EnumEtape.CorrespondanceUMSAC));
            // The message for an unreachable step lists each missing earlier step as "- " followed
            // by its title and a newline.
            Assert.Equal("- Import des données PMSI\n", srv.GererMessageEtape(EnumEtape.CorrespondanceUMSAC));

            srv.ValiderEtape(EnumEtape.ImportPmsi);
            Assert.True(Accessible(EnumEtape.CorrespondanceUMSAC));
            Assert.False(Accessible(EnumEtape.ImportEnregFichiersEntreeOk));

            srv.ValiderEtape(EnumEtape.CorrespondanceUMSAC);
            // ImportEnregFichiersEntreePasOk is stored as not valid, yet
            // ImportEnregFichiersEntreeOk becomes reachable once the UM-SAC step is valid.
            srv.MAJEtape(new Etape(EnumEtape.ImportEnregFichiersEntreePasOk, false));
            Assert.True(Accessible(EnumEtape.ImportEnregFichiersEntreeOk));
            Assert.False(Accessible(EnumEtape.TransmissionEPop));
            Assert.Equal("- Import des fichiers\n", srv.GererMessageEtape(EnumEtape.TransmissionEPop));
            srv.ValiderEtape(EnumEtape.ImportEnregFichiersEntreeOk);
            Assert.True(Accessible(EnumEtape.TransmissionEPop));

            FichierImportSrv fichiers = new FichierImportSrv();
            fichiers.EnregistrerFichierImporter(1, Chemin("f1.txt"), true, 5, 0, 0);
            fichiers.EnregistrerFichierImporter(9, Chemin("f9.txt"), true, 5, 0, 0);
            // With files 1 and 9 imported OK, invalidating from UM-SAC leaves that step reachable
            // and makes transmission unreachable again. It resets file 9, while file 1 stays OK.
            srv.DevaliderEtapeImportPMSIOUArcanh(EnumEtape.CorrespondanceUMSAC);
            Assert.True(Accessible(EnumEtape.CorrespondanceUMSAC));
            Assert.False(Accessible(EnumEtape.TransmissionEPop));
            Assert.True(fichiers.RecupererFichierImportParId(1).ImportOK);
            Assert.False(fichiers.RecupererFichierImportParId(9).ImportOK);

            // Invalidating from the PMSI import reaches further back: that step is no longer
            // valid, UM-SAC becomes unreachable and file 1 is reset too.
            srv.DevaliderEtapeImportPMSIOUArcanh(EnumEtape.ImportPmsi);
            Assert.False(srv.RecupererEtape(EnumEtape.ImportPmsi).Valide);
            Assert.False(Accessible(EnumEtape.CorrespondanceUMSAC));
            Assert.False(fichiers.RecupererFichierImportParId(1).ImportOK);
        }

        [Fact]
        public void FichierSAEtTableUMSA()
        {
            CreerEtablissement("750000010");
            string fichier = Chemin("sa.txt");
            // Written with Encoding.Default because of the accented labels; the last line is
            // empty.
            File.WriteAllLines(fichier, new[]
            {
                "931111;SAC_SSR;;Rééducation", "932111;SAMTM;;Kinésithérapie", "933111;SAMTP;;Balnéothérapie",
                "934111;SA_SPECIFIQUE;;Appareillage", "931112;SAC_MCO;;Médecine", ""
            }, Encoding.Default);
            SaSrv srv = new SaSrv();
            Assert.True(srv.Enregistrer(fichier));

            // Four SAs are stored; the SAC_MCO line and the empty line add nothing.
            Assert.Equal(new[] { "931111", "932111", "933111", "934111" }, new SaSrv().RecupererTouteSA().Select(s => s.Numero));
            // SAC_SSR is read as TypeSA.SAC and SA_SPECIFIQUE as TypeSA.SpecificationFichier13.
            Assert.Equal(new[] { "931111" }, srv.RecupererSAParType(TypeSA.SAC).Select(s => s.Numero));
            Assert.Equal(new[] { "934111" }, srv.RecupererSAParType(TypeSA.SpecificationFichier13).Select(s => s.Numero));

            srv.MAJUmSAC(new List<SA> { new SA("931111", "1001", "750000010"), new SA("932111", "1002", "750000010") });
            Assert.Equal("931111", srv.RecupererSAParUM("750000010", "1001", true).Numero);
            Assert.Equal(TypeSA.SAMTM, srv.RecupererSAParUM("750000010", "1002", false).Type);
            // An unknown UM, or a known UM under another FINESS, gives null.
            Assert.Null(srv.RecupererSAParUM("750000010", "9999", false));
            Assert.Null(srv.RecupererSAParUM("130000029", "1001", false));
            // The link is kept on the SA record itself, as NumUm read back through
            // RecupererTouteSA shows.
            Assert.Equal("1001", new SaSrv().RecupererTouteSA()[0].NumUm);

            // A new call replaces the whole set of links: UM 1001 moves to 933111 and UM 1002
            // loses its link.
            srv.MAJUmSAC(new List<SA> { new SA("933111", "1001", "750000010") });
            Assert.Equal("933111", srv.RecupererSAParUM("750000010", "1001", true).Numero);
            Assert.Null(srv.RecupererSAParUM("750000010", "1002", false));
        }

        /// <summary>
        /// Each '|'-separated part becomes one LEG line whose last fields are error codes, and the
        /// expected string lists every family as TypeErreur:NbErreur. In the second case, an empty
        /// code, the unknown "X" and an empty line count nothing, yet every family is still listed
        /// at 0 and ErreurExiste stays false.
        /// </summary>
        [Theory]
        [InlineData("0003;0015;0199|0250;0310;0402;1234|R;A;A", "1:1 2:2 3:1 4:1 5:1 A:2 R:1", true)]
        [InlineData("1003;;X|", "1:0 2:0 3:0 4:0 5:0 A:0 R:0", false)]
        public void RapportLEGCompteLesErreursParFamille(string erreurs, string attendu, bool erreurExiste)
        {
            CreerEtablissement("750000010");
            // The XSLT sheets are put in place next to the test host before the report is
            // generated.
            InstallerFeuillesXslt();
            string fichier = Chemin("750000010.2019.12.leg");
            File.WriteAllLines(fichier, erreurs.Split('|').Select((e, i) => "750000010;1;000000" + i + ";001;12;2019;" + e));
            LEGSrv srv = new LEGSrv(new Periode("Déc 2019", 12, 2019, false));

            dsLEG ds = srv.GenererRapportErreurLEG(fichier);
            // Rows are sorted by TypeErreur as strings, so the digit families come before "A" and
            // "R".
            Assert.Equal(attendu, string.Join(" ", ds.ERREUR_LEG.Rows.Cast<dsLEG.ERREUR_LEGRow>().OrderBy(r => r.TypeErreur).Select(r => r.TypeErreur + ":" + r.NbErreur)));
            Assert.Equal(erreurExiste, srv.ErreurExiste);
            Assert.Equal("Erreurs détectées par les contrôles effectués sur un RHS", ds.ERREUR_LEG.Rows.Cast<dsLEG.ERREUR_LEGRow>().Single(r => r.TypeErreur == "2").LibErreur);
            // A path that does not exist raises AramisException, whose message contains "n'existe
            // pas".
            Assert.Contains("n'existe pas", Assert.Throws<Quatevia.ENCC.AramisBase.Common.AramisException>(() => srv.GenererRapportErreurLEG(Chemin("absent.leg"))).Message);
        }
    }
}
