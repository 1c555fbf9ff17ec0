/*
 * Covers the SSR input files 0 and 2 to 13 through their control services. PreparerEtablissement
 * builds the shared data: fixed-width RHS for two stays, the SA file, UM-to-SA links and the
 * referentials. The main theory imports valid and then faulty content for each file, checking rows
 * loaded, the report total, the blocking error, the detail CSV and the stored import state. Other
 * tests cover honoraria read back by statut, the stay number used to identify a stay, the screen
 * that imports every file, the files step, and the presence-date rule through a subclass probe.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Quatevia.ENCC.Aramis;
using Quatevia.ENCC.Aramis.DOMAINE;
using Quatevia.ENCC.Aramis.Service;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.IHM;
using Quatevia.ENCC.AramisBase.SERVICE;
using Xunit;

namespace Aramis.Tests
{
    /// <summary>
    /// Fichiers d'entrée 0 et 2 à 13 : contrôles, chargement, rapports, état du fichier
    /// </summary>
    public class FichiersEntreeTests : BaseTest
    {
        private const string FINESS = "750000010";

        /// <summary>
        /// Etablissement de 2019 avec deux séjours : 1000001 en hospitalisation complète (UM U001, semaines 10 et 11),
        /// 1000002 hors hospitalisation complète (UM U002, lundi 4 et mercredi 6 mars) ; SA de l'ARCAnH, UM-SA et référentiels
        /// </summary>
        private void PreparerEtablissement()
        {
            // PeriodeAnnee is set so that the PMSI year bounds apply to the current year.
            Etablissement etab = CreerEtablissement(FINESS);
            etab.PeriodeAnnee = Etat.ANNEE_EN_COURS;

            // Stay 1000001 has two RHS of hospitalisation type 1 on UM U001, the first without an
            // exit date. Stay 1000002 has a single RHS of type 2 on U002.
            string rhs = Ecrire("sejours.rhs.rtt.txt",
                LigneRHS("1000001", "A1", "1", "04032019", "", "102019", "1111111", "U001") + "\n"
                + LigneRHS("1000001", "A1", "1", "04032019", "15032019", "112019", "1111100", "U001") + "\n"
                + LigneRHS("1000002", "A2", "2", "04032019", "06032019", "102019", "1010000", "U002"));
            // The static RHS dictionary on FichierEntreeSSRSrv is cleared after loading, so
            // nothing from an earlier test remains in it.
            new RHSSrv().Enregistrer(rhs);
            FichierEntreeSSRSrv.ListeTousRHS_Dico = null;

            SaSrv saSrv = new SaSrv();
            saSrv.Enregistrer(Ecrire("arcanh.sa.txt",
                "931111;SAMTM;;Kinesitherapie\n932111;SAMTP;;Balneotherapie\n933111;SAMT_SSR;;Imagerie\n"
                + "934111;SAC_SSR;;Hospitalisation complete\n934112;SAC_SSR;;Hopital de jour\n936611;SA_SPECIFIQUE;;Atelier d'appareillage\n"
                + "936612P;SA_SPECIFIQUE;;Appareils roulants achetes\n936612Q;SA_SPECIFIQUE;;Appareils roulants loues"));
            // U001 is linked to SAC 934111 and U002 to SAC 934112.
            saSrv.MAJUmSAC(new List<SA> { new SA("934111", "U001", FINESS), new SA("934112", "U002", FINESS) });

            new UCDSrv().Enregistrer();
            new CCAMSrv().Enregistrer();
            new CSARRSrv().Enregistrer();
            new CSARRCodeABCSrv().Enregistrer();
            new CSARRCollectifSrv().Enregistrer();
            new CSARRModulateurSrv().Enregistrer();
        }

        private static string LigneRHS(string sejour, string numAdm, string typeHospit, string entree, string sortie, string semaine, string presences, string um)
        {
            // Starts from a line of 151 spaces. placer overwrites it from each value's zero-based
            // offset, so unset fields stay blank; a value running past index 150 makes CopyTo
            // throw.
            char[] ligne = new string(' ', 151).ToCharArray();
            Action<int, string> placer = (position, valeur) => valeur.CopyTo(0, ligne, position, valeur.Length);
            placer(25, sejour);
            placer(32, numAdm);
            placer(94, typeHospit);
            placer(95, entree);
            placer(105, sortie);
            placer(115, semaine);
            placer(121, presences);
            placer(128, um);
            placer(143, "Z500");
            return new string(ligne);
        }

        private string Ecrire(string nom, string contenu)
        {
            string chemin = Chemin(nom);
            // Creates the working folder on first use, since the constructor only chooses its
            // path.
            Directory.CreateDirectory(Path.GetDirectoryName(chemin));
            File.WriteAllText(chemin, contenu);
            return chemin;
        }

        private dsControle Importer(int numero, string contenu)
        {
            string chemin = Ecrire("fichier" + numero + ".txt", contenu);
            // Files 7 and 8 share one service and differ only by the statut passed in; any other
            // number, 13 included, goes to the file 13 service.
            switch (numero)
            {
                case 0: return new F00_CorrespSejourSrv().ControleFichierIdentificationSejour(chemin);
                case 2: return new F02_ChargeMatMedSrv().ControleFichier(chemin);
                case 3: return new F03_ChargeSpePharmaSrv().ControleFichier(chemin);
                case 4: return new F04_ChargeDispoMedSrv().ControleFichier(chemin);
                case 7: return new F07_8_ChargeActLibSrv().ControleFichier(chemin, Statut.OQNSSR);
                case 8: return new F07_8_ChargeActLibSrv().ControleFichier(chemin, Statut.DGFSSR);
                case 9: return new F09_ConsoSIIPSSACSrv().ControleFichier(chemin);
                case 10: return new F10_ConsoUOSAMTPSrv().ControleFichier(chemin);
                case 11: return new F11_ConsoMSAMTPMetierSrv().ControleFichier(chemin);
                case 12: return new F12_AppareilRoulantSrv().ControleFichier(chemin);
                default: return new F13_ConsoProtheseSrv().ControleFichier(chemin);
            }
        }

        private static int Compter(string tableEtCondition)
        {
            // The argument is a table name, optionally followed by a WHERE clause, appended to the
            // SQL text.
            return Convert.ToInt32(Etat.BaseEtab.SelectionScalar("SELECT COUNT(*) FROM " + tableEtCondition));
        }

        /// <summary>
        /// Each row gives the file number, valid content, the table to count, the expected rows, a
        /// total expected in the report (null skips that check), faulty content, and the blocking
        /// code it must raise. For file 0 the count is 3 because stay 1000001 has two RHS. For file
        /// 3, both "12,50" and "3.20" are accepted as amounts.
        /// </summary>
        [Theory]
        [InlineData(0, "1000001;INT1\n1000002;INT2", "RHS WHERE NumSejourInterneAramis <> ''", 3, null,
            "1000001;INT1", "F0-C02")]
        [InlineData(2, "1000001;1;04032019;08032019;150,00\n1000002;3;04032019;06032019;20", "CHARGEMATMED", 2, "150.00",
            "1000001;1;04032019;20032019;10", "F2-C06")]
        [InlineData(3, "1000001;11;05032019;12,50;9000071\n1000002;12;06032019;3.20;", "CHARGESPEPHARMA", 2, "12.50",
            "1000001;11;05032019;10;1234567", "F3-C11")]
        [InlineData(4, "1000001;29;250.00\n1000002;21;40", "CHARGEDISPOMED", 2, "250.00",
            "1000001;22;10", "F4-C02")]
        [InlineData(7, "1000001;05032019;50;100\n1000002;;52;30", "CHARGEACTLIB", 2, "100.00",
            "1000001;;50;100", "F7-C01")]
        [InlineData(8, "1000001;05032019;60;80\n1000002;06032019;61;20", "CHARGEACTLIB", 2, "80.00",
            "1000001;05032019;50;80", "F8-C03")]
        [InlineData(9, "1000001;U001;04032019;1111111;4;4;4\n1000001;U001;11032019;1111100;1;1;1\n1000002;U002;04032019;1010000;10;10;10", "CONSOSIIPSSAC", 3, "99",
            "1000001;U001;04032019;1111111;4;4;4\n1000001;U001;11032019;1111100;1;1;1\n1000002;U002;04032019;1010000;10;10;3", "F9-C09")]
        [InlineData(10, "1000001;3;933111;ABCD\n1000002;2;933111;", "CONSOSAMTP", 2, "5",
            "1000001;0;933111;", "F10-C08")]
        [InlineData(11, "1000001;05032019;ALQ002;30;931111;932111;;ZV;BN;\n1000002;06032019;DEQP003;15;931111;;;;;", "CONSOSAMTPMETIER", 2, "45",
            "1000001;05032019;ALR030;30;931111;;;ZV;;\n1000002;06032019\n1000002;06032019;ZZZ999", "F11-C23")]
        [InlineData(12, "1000001;936612P\n1000002;936612Q", "APPAREILROULANT", 2, "1",
            "1000001;936611\n1000002;936612Q", "F12-C02")]
        [InlineData(13, "1000001;936611;45\n1000002;936611;30", "CONSOPROTHESE", 2, "75",
            "1000001;936611;0", "F13-C02")]
        public void FichierBonChargeEtFichierFautifRapporte(int numero, string bon, string table, int lignes, string total, string fautif, string code)
        {
            PreparerEtablissement();
            FichierImportSrv srvFichier = new FichierImportSrv();

            dsControle ds = Importer(numero, bon);
            Assert.Equal(0, ds.FichierEnControl.NbErreurB);
            Assert.Equal(lignes, Compter(table));
            Assert.True(srvFichier.RecupererFichierImportParId(numero).ImportOK);
            // The total must appear in column 2 or column 3 of some report row.
            if (total != null)
                Assert.Contains(ds.DATA_RAPPORT.Rows.Cast<dsControle.DATA_RAPPORTRow>(), r => r.Col2Valeur == total || r.Col3Valeur == total);

            ds = Importer(numero, fautif);
            // The first error row with the expected code must be blocking and must also appear as
            // a blocking synthesis row.
            dsControle.ERREURRow erreur = ds.ERREUR.Rows.Cast<dsControle.ERREURRow>().First(r => r.CodeControle == code);
            Assert.True(erreur.Bloquant);
            Assert.Contains(ds.ERREUR_SYNTHESE.Rows.Cast<dsControle.ERREUR_SYNTHESERow>(), r => r.Code == code && r.Bloquant);
            // The detail CSV, named in the FICHIER row and written under CheminFichiers, holds
            // code;name; for that error.
            Assert.Contains(code + ";" + erreur.NomControle + ";", File.ReadAllText(Etat.EtabEnCours.CheminFichiers + ((dsControle.FICHIERRow)ds.FICHIER.Rows[0]).NomFichier));
            FichierImport etat = srvFichier.RecupererFichierImportParId(numero);
            Assert.False(etat.ImportOK);
            Assert.True(etat.NbErreurB > 0);
            // The faulty import leaves the rows from the valid import in place.
            Assert.Equal(lignes, Compter(table));

            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // The valid content is checked again under fr-FR. The previous culture is restored in
            // finally so later tests are unaffected.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("fr-FR");
            try
            {
                Assert.Equal(0, Importer(numero, bon).FichierEnControl.NbErreurB);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Theory]
        [InlineData(7, Statut.OQN, Statut.OQNSSR)]
        [InlineData(8, Statut.DGN, Statut.DGFSSR)]
        public void HonorairesSeRelisentSousLeStatutDeLaSortie(int numero, Statut statutLu, Statut statutCharge)
        {
            PreparerEtablissement();
            Importer(numero, "1000001;05032019;" + (numero == 7 ? "50" : "60") + ";100");

            F07_8_ChargeActLibSrv srv = new F07_8_ChargeActLibSrv();
            // File 7, loaded as OQNSSR, is found under OQN; file 8, loaded as DGFSSR, is found
            // under DGN. The other statut finds nothing.
            ChargeActLib charge = Assert.Single(srv.RecupererTous(statutLu));
            Assert.Equal(statutCharge, charge.StatutFichier);
            Assert.Empty(srv.RecupererTous(statutLu == Statut.OQN ? Statut.DGN : Statut.OQN));
        }

        [Theory]
        [InlineData(TypeIdentSejour.NumSejourPMSI, "1000001", "1000002")]
        [InlineData(TypeIdentSejour.NumAdminPMSI, "A1", "A2")]
        [InlineData(TypeIdentSejour.NumSejInterne, "INT1", "INT2")]
        public void SejoursTrouvesParLeNumeroChoisiParLEtablissement(TypeIdentSejour identSej, string sejour1, string sejour2)
        {
            PreparerEtablissement();
            // File 0 gives the internal numbers INT1 and INT2 to the two stays, so all three
            // numbering modes are usable.
            Importer(0, "1000001;INT1\n1000002;INT2");
            Etat.EtabEnCours.IdentSej = identSej;
            // The new mode is saved and the establishment is reloaded; PeriodeAnnee is then set
            // again on the reloaded object.
            new EtablissementSrv().Enregistrer(Etat.EtabEnCours, true);
            Etat.EtabEnCours = new EtablissementSrv().RecupererEtabEnCours();
            Etat.EtabEnCours.PeriodeAnnee = Etat.ANNEE_EN_COURS;
            Assert.Equal(identSej, Etat.EtabEnCours.IdentSej);

            // Under each mode, the same lines written with that mode's numbers import without
            // blocking errors.
            Assert.Equal(0, Importer(3, sejour1 + ";11;05032019;12,50;9000071").FichierEnControl.NbErreurB);
            Assert.Equal(0, Importer(9, sejour1 + ";U001;04032019;1111111;4;4;4\n" + sejour1 + ";U001;11032019;1111100;1;1;1\n"
                + sejour2 + ";U002;04032019;1010000;10;10;10").FichierEnControl.NbErreurB);
            Assert.Equal(3, Compter("CONSOSIIPSSAC"));
        }

        [Theory]
        [InlineData(Statut.dgf, 8)]
        [InlineData(Statut.oqn, 7)]
        public void EcranImporteChaqueFichierDuStatutParSonService(Statut statut, int honoraires)
        {
            PreparerEtablissement();
            Etat.EtabEnCours.Statut = statut;
            string vide = Ecrire("vide.txt", "");

            ucFichiersEntree ecran = new ucFichiersEntree();
            // pnlFichiers is private, so it is read through reflection.
            Panel panneau = (Panel)typeof(ucFichiersEntree).GetField("pnlFichiers", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(ecran);
            List<ucImportFichier> imports = panneau.Controls.Cast<ucImportFichier>().ToList();
            // One import control exists per file of the statut, with 8 for dgf or 7 for oqn placed
            // between 4 and 9.
            Assert.Equal(new[] { 0, 2, 3, 4, honoraires, 9, 10, 11, 12, 13 }, imports.Select(i => i.FicImport.Id));
            foreach (ucImportFichier import in imports)
            {
                import.CheminTextBox = vide;
                import.MethodeImport();
                // Even for an empty input, each control's result refers to its own file and its
                // CSV export exists.
                Assert.Equal(import.FicImport.Id, import.DsControle.FichierEnControl.Id);
                Assert.True(import.NomFichierExportCSV.Exists);
            }
        }

        [Fact]
        public void EtapeDesFichiersValideQuandLesFichiersAttendusSontCharges()
        {
            PreparerEtablissement();
            // File 9 alone leaves the files step invalid. Once file 11 is also imported OK the
            // step is valid, which matches the two files flagged to import.
            Importer(9, "1000001;U001;04032019;1111111;4;4;4\n1000001;U001;11032019;1111100;1;1;1\n1000002;U002;04032019;1010000;10;10;10");
            Assert.False(new EtapeSrv().RecupererEtape(EnumEtape.F_FICHIER).Valide);

            Importer(11, "1000001;05032019;ALQ002;30;931111;;;;;");
            Assert.True(new EtapeSrv().RecupererEtape(EnumEtape.F_FICHIER).Valide);

            // A quantity of 0 in file 13 fails control (F13-C02 in the theory above) and makes the
            // step invalid again.
            Importer(13, "1000001;936611;0");
            Assert.False(new EtapeSrv().RecupererEtape(EnumEtape.F_FICHIER).Valide);
        }

        /// <summary>
        /// Expose la règle des jours de présence d'un fichier daté
        /// </summary>
        private class SondeDatePresence : FichierEntreeSSRSrv
        {
            /// <summary>
            /// Sets the file under control so that errors are coded for that file number.
            /// </summary>
            public SondeDatePresence(int idFichier)
            {
                _dsControl.FichierEnControl = new FichierImport(idFichier, "");
            }

            public int Controler(List<RHS> sejours, DateTime date, ref bool bloquant, ref string flag)
            {
                return ControlerDatePresence(sejours, date, "ligne", 1, ref bloquant, ref flag);
            }
        }

        private static RHS Rhs(int id, string typeHospit, DateTime entree, params string[] presences)
        {
            RHS rhs = new RHS();
            rhs.Id = id;
            rhs.TypeHospit = typeHospit;
            rhs.DateEntree = entree;
            // Each presence is followed by ';', so two dates give "d1;d2;".
            rhs.DatesPresences = string.Concat(presences.Select(p => p + ";"));
            return rhs;
        }

        /// <summary>
        /// Séjours : "hc" = RHS 1 (présent les lundi 4, mardi 5 et samedi 9 mars) et RHS 2 (jeudi 7, lundi 11 et dimanche 17 mars)
        /// en hospitalisation complète, "partiel" = les mêmes hors hospitalisation complète, "debut" = séjour couvrant le 31/12/2018, premier jour PMSI
        /// </summary>
        [Theory]
        [InlineData("vide", 3, "2019-03-05", -1, "", "CG007")]
        [InlineData("hc", 3, "2019-03-05", 1, "", null)]
        [InlineData("partiel", 3, "2019-03-06", -1, "", "F3-C14")]
        [InlineData("partiel", 11, "2019-03-06", -1, "", "F11-C11")]
        [InlineData("hc", 3, "2019-03-18", 2, "S-1", null)]
        [InlineData("hc", 3, "2019-03-03", 1, "S+1", null)]
        [InlineData("hc", 3, "2019-03-06", 2, "", null)]
        [InlineData("hc", 3, "2019-03-10", 1, "", null)]
        [InlineData("hc", 3, "2019-03-13", -1, "", "F3-C15")]
        [InlineData("hc", 5, "2019-03-13", -1, "", "F5-C13")]
        [InlineData("hc", 8, "2019-03-13", -1, "", "F8-C08")]
        [InlineData("hc", 11, "2019-03-13", -1, "", "F11-C12")]
        [InlineData("hc", 3, "2019-12-29", 2, "S-1", null)]
        [InlineData("hc", 7, "2018-12-31", -1, "", "F7-C09")]
        [InlineData("debut", 3, "2018-12-31", -1, "", "F3-C15bis")]
        public void DatePresence(string sejours, int idFichier, string date, int idAttendu, string flagAttendu, string code)
        {
            Etat.EtabEnCours.PeriodeAnnee = Etat.ANNEE_EN_COURS;
            List<RHS> liste = new List<RHS>();
            if (sejours == "debut")
            {
                // The "debut" stay is entered before the PMSI year, with one presence and an exit
                // in January.
                liste.Add(Rhs(1, "1", new DateTime(2018, 12, 20), "20190105"));
                liste[0].DateSortie = new DateTime(2019, 1, 10);
            }
            else if (sejours != "vide")
            {
                string type = sejours == "hc" ? "1" : "2";
                liste.Add(Rhs(1, type, new DateTime(2019, 3, 4), "20190304", "20190305", "20190309"));
                liste.Add(Rhs(2, type, new DateTime(2019, 3, 7), "20190307", "20190311", "20190317"));
            }
            SondeDatePresence sonde = new SondeDatePresence(idFichier);
            bool bloquant = false;
            // The flag starts as "x" so the assert proves the method overwrites it, even with "".
            string flag = "x";

            // Returns the id of the RHS the date falls to, or -1, and sets a flag. In "hc", a day
            // of presence gives its RHS with "". The Monday right after RHS 2's last presence
            // gives 2 with "S-1", and the Sunday right before RHS 1's first day gives 1 with
            // "S+1". A later day outside both RHS gives -1 with a file-specific code. Stays
            // outside full hospitalisation give -1 on a day without presence, and no stay at all
            // gives CG007.
            Assert.Equal(idAttendu, sonde.Controler(liste, DateTime.Parse(date), ref bloquant, ref flag));
            Assert.Equal(flagAttendu, flag);
            Assert.Equal(code != null, bloquant);
            // At most one error row is expected, so SingleOrDefault yields null when the date is
            // accepted.
            Assert.Equal(code, sonde.DsControl.ERREUR.Rows.Cast<dsControle.ERREURRow>().Select(r => r.CodeControle).SingleOrDefault());
        }
    }
}
