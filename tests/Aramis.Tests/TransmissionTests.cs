using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using Quatevia.ENCC.Aramis.Service;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.SERVICE;
using Quatevia.ePMSI;
using Xunit;

namespace Aramis.Tests
{
    /// <summary>
    /// Fichiers de sortie générés depuis une base chargée, archive ePOP exportée et transmise.
    /// </summary>
    public class TransmissionTests : BaseTest
    {
        private const string FINESS = "750000010";
        private string _repPmsi;

        #region Jeu de données

        /// <summary>
        /// Ligne RHS / RHA à positions fixes
        /// </summary>
        private static string Ligne(params object[] champs)
        {
            // Same 151-character layout the RHS reader expects, filled from (position, text)
            // pairs.
            char[] ligne = new string(' ', 151).ToCharArray();
            for (int i = 0; i < champs.Length; i += 2)
            {
                ((string)champs[i + 1]).CopyTo(0, ligne, (int)champs[i], ((string)champs[i + 1]).Length);
            }
            return new string(ligne);
        }

        private static string Rhs(string sejour, string admin, string semaine, string hwe, string um)
        {
            // Only the 5 weekday digits vary. The weekend is always "00" and the exit date stays
            // blank.
            return Ligne(25, sejour, 32, admin, 94, "1", 95, "07012019", 115, semaine, 121, hwe, 126, "00", 128, um, 143, "Z501");
        }

        /// <summary>
        /// Creates the table, then inserts one row from (column, value) pairs. A DateTime is typed
        /// DateTime and anything else String, so numbers are passed as text.
        /// </summary>
        private void Inserer(string creation, string insertion, params object[] valeurs)
        {
            Etat.BaseEtab.CreationNouvelleTable(creation);
            Format f = new Format();
            for (int i = 0; i < valeurs.Length; i += 2)
            {
                f.ChampFormat.Add(new ChampFormat((string)valeurs[i], 0, 0, valeurs[i + 1] is DateTime ? DbType.DateTime : DbType.String, valeurs[i + 1]));
            }
            Assert.True(Etat.BaseEtab.Insertion(insertion, f));
        }

        /// <summary>
        /// Etablissement dont les données PMSI (3 RHS, dont un n° administratif sur 2 séjours) et les fichiers 2 et 10 sont importés
        /// </summary>
        private void ChargerBase()
        {
            Etablissement etab = CreerEtablissement(FINESS);
            etab.PeriodeAnnee = 2019;
            etab.PeriodeMois = 12;
            etab.PeriodeModeTest = false;
            etab.IdentSej = TypeIdentSejour.NumDossier;
            FichierImportSrv srvFichier = new FichierImportSrv();
            // The import file list must exist before files 2 and 10 are marked imported below.
            srvFichier.EnregistrerFichierImporter(srvFichier.ListeFichierImportInitial());

            // The path is built with "\\", and Lire turns it into the platform separator before
            // reading.
            _repPmsi = etab.CheminEtablissement + "PMSI\\";
            Directory.CreateDirectory(_repPmsi);
            string prefixe = _repPmsi + FINESS + ".2019.12.";
            string rhs = prefixe + "rhs.rtt.txt";
            // 0000001 spans weeks 02 and 03, and 0000002 reuses admin number A1. Week 02 "11111"
            // gives 7-11 January, week 03 "11000" 14-15 January, and "00111" 9-11 January.
            File.WriteAllLines(rhs, new[] { Rhs("0000001", "A1", "022019", "11111", "1001"), Rhs("0000001", "A1", "032019", "11000", "1001"), Rhs("0000002", "A1", "022019", "00111", "1002") });
            // The date file below pairs RHA with RHS by position: 0000011/001 with the first RHS,
            // 0000011/002 with the second, 0000012/001 with the third.
            File.WriteAllLines(prefixe + "rha", new[] { Ligne(63, "0000011", 70, "001", 115, "022019"), Ligne(63, "0000011", 70, "002", 115, "032019"), Ligne(63, "0000012", 70, "001", 115, "022019") });
            foreach (string ext in new[] { "sha", "ano", "leg", "med" })
            {
                File.WriteAllText(prefixe + ext, ext + "\r\n");
            }
            new RHSSrv().Enregistrer(rhs);
            new SejourDoublonSrv().ControleDoublonSejour(rhs);

            File.WriteAllLines(Chemin("SA.txt"), new[] { "931111;SAC_SSR;;SAC 1", "931112;SAC_SSR;;SAC 2", "936611;SA_SPECIFIQUE;;Atelier" });
            SaSrv srvSa = new SaSrv();
            srvSa.Enregistrer(Chemin("SA.txt"));
            // UM 1001 maps to SAC 931111 and UM 1002 to 931112. The date file takes each RHA's SAC
            // from its RHS's UM.
            srvSa.MAJUmSAC(new List<SA> { new SA("931111", "1001", FINESS), new SA("931112", "1002", FINESS) });

            VerPMSISRV srvVer = new VerPMSISRV();
            srvVer.EnregistrerSignatureArchive("abc123");
            srvVer.EnregistrerTypeUmSac(VerPMSISRV.TypeImportUMSAC.FichierPatient);
            // The signature "abc123" and the count 4 reappear as-is in the verpmsi line.
            srvVer.EnregistrerNbRhsErrFormat(4);

            // IdRhs "2" is the second RHS. The output line carries 0000011, the RHA séjour in that
            // position, not the 0000001 stored here; IdRHS "3" likewise gives 0000012 in file 10.
            Inserer(RequeteSSR.CREATION_TABLE_CHARGEMATMED, RequeteSSR.INSERTION_CHARGEMATMED, "IdentifiantSejour", "0000001",
                "DateDebut", new DateTime(2019, 1, 7), "DateFin", new DateTime(2019, 1, 9), "Montant", "120", "TypeDepense", "3", "IdRhs", "2");
            srvFichier.EnregistrerFichierImporter(2, "f2.txt", true, 1, 0, 0);
            Inserer(RequeteSSR.CREATION_TABLE_CONSOSAMTP, RequeteSSR.INSERTION_CONSOSAMTP, "IdentifiantSejour", "0000002",
                "NombreUO", "5", "NumeroSAMTP", "932111", "IdRHS", "3", "CodeActe", "ZZQK002");
            srvFichier.EnregistrerFichierImporter(10, "f10.txt", true, 1, 0, 0);
        }

        private string[] Lire(string fichier)
        {
            return File.ReadAllLines(fichier.Replace('\\', Path.DirectorySeparatorChar));
        }

        /// <summary>
        /// Fichiers de sortie, comme les génère l'écran de transmission (hors synthèse d'erreur : sa feuille XSLT est lue à côté de l'exécutable)
        /// </summary>
        private ArrayList GenererFichiersSortie()
        {
            FichierSortieSSRSrv srv = new FichierSortieSSRSrv();
            string prefixe = _repPmsi + FINESS + ".2019.12.";
            string n = FINESS + ".2019.";
            new RHASrv().Enregistrer(prefixe + "rha");
            // The RSFA source must exist even when empty.
            File.WriteAllText(prefixe + "rsfa", "");
            // Callers read this list by index: 0 RHA, 8 date RHA, 9 file 2, 10 file 3, 15 file 10,
            // 19 verpmsi. Reordering it breaks those reads.
            return new ArrayList
            {
                srv.GenererFichierRHA(prefixe + "rha"), srv.GenererFichierSSRHA(prefixe + "sha"), srv.GenererFichierRSFA(prefixe + "rsfa"),
                srv.GenererFichierMED(prefixe + "med"), srv.GenererFichierAno(prefixe + "ano"), srv.GenererFichierLEG(prefixe + "leg"),
                srv.GenererFichierEXPORTPHASE6(), srv.GenererFichierEXPORTRTC(), srv.GenererFichierDateRHA(n + "encssr.daterha"),
                srv.GenererFic2_SejMat(n + "encssr.sejmat"), srv.GenererFic3_SejDat(n + "encssr.sejdat"), srv.GenererFic4_SejNoDat(n + "encssr.sejnodat"),
                srv.GenererFic7_SejHonOqn(n + "encssr.sejhonoqn"), srv.GenererFic8_SejHonoDg(n + "encssr.sejhonodg"), srv.GenererFic9_SejSiips(n + "encssr.sejsiips"),
                srv.GenererFic10_SejUoMt(n + "encssr.sejuomt"), srv.GenererFic11_SejMin(n + "encssr.sejmin"), srv.GenererFic12_SejRoulant(n + "encssr.sejroulant"),
                srv.GenererFic13_SejConf(n + "encssr.sejconf"), srv.GenererFichierVerPmsi(n + "encssr.verpmsi", "SIGAPP")
            };
        }

        #endregion

        /// <summary>
        /// Lignes de chaque fichier d'un zip (imbriqué : chemin des zips séparés par "/")
        /// </summary>
        private static Dictionary<string, string[]> Contenu(Stream flux)
        {
            // Entries ending in ".zip" are opened recursively, and their keys are prefixed with
            // "parent.zip/". Blank lines are dropped from text entries.
            Dictionary<string, string[]> contenu = new Dictionary<string, string[]>();
            using (ZipFile zip = new ZipFile(flux))
            {
                foreach (ZipEntry entree in zip)
                {
                    // ZipFile needs a seekable stream, which an entry's input stream is not.
                    // Copying into memory and rewinding to 0 gives the nested ZipFile one and lets
                    // StreamReader read from the start.
                    MemoryStream memoire = new MemoryStream();
                    zip.GetInputStream(entree).CopyTo(memoire);
                    memoire.Position = 0;
                    if (entree.Name.EndsWith(".zip"))
                    {
                        foreach (KeyValuePair<string, string[]> fichier in Contenu(memoire))
                        {
                            contenu[entree.Name + "/" + fichier.Key] = fichier.Value;
                        }
                    }
                    else
                    {
                        contenu[entree.Name] = new StreamReader(memoire).ReadToEnd().Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
                    }
                }
            }
            return contenu;
        }

        [Fact]
        public void FichiersDeSortieReprennentLesLignesImportees()
        {
            ChargerBase();
            ArrayList fichiers = GenererFichiersSortie();

            Assert.Equal(Lire(_repPmsi + FINESS + ".2019.12.rha"), Lire((string)fichiers[0]));
            Assert.Equal(new[] { "0000011;001;931111;07012019;11012019;2", "0000011;002;931111;14012019;15012019;3", "0000012;001;931112;09012019;11012019;2" },
                Lire((string)fichiers[8]));
            Assert.Equal(new[] { "0000011;3;07012019;09012019;120" }, Lire((string)fichiers[9]));
            Assert.Equal(new[] { "0000012;5;932111;ZZQK002" }, Lire((string)fichiers[15]));
            // File 3 was never imported, so its output has no lines.
            Assert.Empty(Lire((string)fichiers[10]));
            string[] verPmsi = Lire((string)fichiers[19]);
            Assert.Equal("periode;version;signature_logiciel;signature_archive;identifiant;parcours;nb_RHS_err_format;nb_RHS_hors_periode;nb_RHA_pb_unicite", verPmsi[0]);
            // Period "M12 2019", any dotted version, the signature passed in, the stored archive
            // signature, 4 format errors, and an empty out-of-period count.
            Assert.Matches("^M12 2019;[0-9.]+;SIGAPP;abc123;2;1;4;;2$", verPmsi[1]);
        }

        [Theory]
        [InlineData(false, ".2019.pop.zip", "Periode=12")]
        [InlineData(true, ".2019.TEST.pop.zip", "Periode=TEST")]
        public void ArchiveExporteeContientTousLesFichiersDeSortie(bool modeTest, string nomArchive, string periode)
        {
            ChargerBase();
            ArrayList fichiers = GenererFichiersSortie();
            // Test mode changes the archive name to FINESS.2019.TEST.pop.zip and the period in
            // description.txt to "TEST".
            Etat.EtabEnCours.PeriodeModeTest = modeTest;
            Etat.EtabEnCours.RepSauvegarde = Chemin("Sauvegarde");

            TransmissionBaseSrv srv = new TransmissionBaseSrv("SIGAPP");
            Assert.True(srv.ExporterArchiveEpop(fichiers));

            Assert.Equal(Chemin("Sauvegarde/" + FINESS + nomArchive), srv.FichierExportZip.FullName.Replace('\\', '/'));
            string encssr = FINESS + nomArchive.Replace("pop.zip", "encssr.zip") + "/";
            Dictionary<string, string[]> contenu = Contenu(File.OpenRead(srv.FichierExportZip.FullName.Replace('\\', '/')));
            // Every output file plus description.txt. Each output file sits in Data.zip inside the
            // encssr zip, with the same lines.
            Assert.Equal(fichiers.Count + 1, contenu.Count);
            foreach (string fichier in fichiers)
            {
                Assert.Equal(Lire(fichier), contenu[encssr + "Data.zip/" + Path.GetFileName(fichier.Replace('\\', '/'))]);
            }
            Assert.Contains("Finess=" + FINESS, contenu[encssr + "description.txt"]);
            Assert.Contains(periode, contenu[encssr + "description.txt"]);
        }

        [Fact]
        public void ArchiveEnvoyeeEstDeposeeSurLaPlateforme()
        {
            ChargerBase();
            string configuration = EPOPClientConfiguration.CheminFichier;
            try
            {
                EPOPClientConfiguration.CheminFichier = Chemin("EPOPClient.config");
                EPOPClientConfiguration conf = new EPOPClientConfiguration();
                conf.EpmsiURL = Chemin("plateforme");
                conf.SaveToFile();
                Directory.CreateDirectory(conf.EpmsiURL);

                // Sent to a local-folder platform, the archive lands under transmissions with the
                // month in its name (.2019.12.pop.zip), unlike the exported one.
                Assert.True(new TransmissionBaseSrv("SIGAPP").EnvoyerEPMSI(GenererFichiersSortie(), ""));
                string depot = Chemin("plateforme/transmissions/" + FINESS + ".2019.12.pop.zip");
                Assert.Contains(FINESS + ".2019.encssr.zip/Data.zip/" + FINESS + ".2019.encssr.rha", Contenu(File.OpenRead(depot)).Keys);
            }
            finally
            {
                EPOPClientConfiguration.CheminFichier = configuration;
            }
        }

        [Theory]
        [InlineData(false, false)]
        [InlineData(true, false)]
        [InlineData(true, true)]
        public void SASpecifiqueAtelierPresenteDansLeFichier11(bool fichier11Importe, bool saPresente)
        {
            // Three cases: file 11 not imported, imported with another SA (932111), or imported
            // with 936611, the SA_SPECIFIQUE "Atelier" from SA.txt. Only the last finds it.
            ChargerBase();
            if (fichier11Importe)
            {
                Inserer(RequeteSSR.CREATION_TABLE_CONSOSAMTPMETIER, RequeteSSR.INSERTION_CONSOSAMTPMETIER, "IdentifiantSejour", "0000001", "Date", new DateTime(2019, 1, 7),
                    "CodeCdArr", "ZZQK002", "DureeActe", "30", "numerosamtm", "", "numerosamtp", saPresente ? "936611" : "932111", "codeapp", "",
                    "codemodlieu", "", "codemodpat1", "", "codemodpat2", "", "IdRhs", "1", "Flag", "");
            }
            Assert.Equal(saPresente, new F11_ConsoMSAMTPMetierSrv().VerifierPresenceSASpecFic11("936611"));
        }
    }
}
