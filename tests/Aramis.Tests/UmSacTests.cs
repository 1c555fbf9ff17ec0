/*
 * Tests the mapping of each care unit (UM) to a SAC, first from an imported file, then from manual
 * entry, then from a patient-journey file that lists SACs per stay and week. The constructor
 * builds a shared base of three RHS stays and three SA records and validates the first two steps.
 * Screen-level tests reach private controls and methods through Membre, then check what was stored
 * through the services. Each blocking-error case also checks that nothing was stored and that the
 * import record is marked as failed.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Quatevia.ENCC.Aramis;
using Quatevia.ENCC.Aramis.Service;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.IHM;
using Quatevia.ENCC.AramisBase.SERVICE;
using Xunit;

namespace Aramis.Tests
{
    /// <summary>
    /// Correspondance UM-SAC : fichier 1, saisie manuelle, fichier des parcours patients (1b).
    /// Base : séjours 0000001..0000003 en semaine 02 dans les UM 1001..1003, SAC 9001 et 9002, SAMT 9100.
    /// </summary>
    public class UmSacTests : BaseTest
    {
        /// <summary>
        /// Reused as the prefix of the RHS file name and as the establishment key in every SA
        /// lookup.
        /// </summary>
        private const string Finess = "750000010";

        public UmSacTests()
        {
            CreerEtablissement(Finess);
            // Each RHS line puts one stay in one UM, so UMs 1001, 1002 and 1003 are the only ones
            // the UM-SAC file may reference.
            File.WriteAllLines(Chemin("750000010.2019.12.rhs.rtt.txt"), new[] { LigneRHS("0000001", "1001"), LigneRHS("0000002", "1002"), LigneRHS("0000003", "1003") });
            File.WriteAllLines(Chemin("SA_ARCANH.TXT"), new[] { "9001;SAC_SSR;;SAC Neurologie", "9002;SAC_SSR;;SAC Orthopédie", "9100;SAMT_SSR;;SAMT Kiné" });
            new RHSSrv().Enregistrer(Chemin("750000010.2019.12.rhs.rtt.txt"));
            new SaSrv().Enregistrer(Chemin("SA_ARCANH.TXT"));
            // Identification and import are marked valid so the UM-SAC step starts from a base
            // where both are done.
            new EtapeSrv().ValiderEtape(EnumEtape.A_IDENT_ETAB);
            new EtapeSrv().ValiderEtape(EnumEtape.B_IMPORT);
        }

        private static string LigneRHS(string sejour, string um)
        {
            // Builds one fixed-width RHS line: the stay number follows 25 spaces, and the UM
            // follows the fixed fields in the middle. Only sejour and um vary between calls.
            return new string(' ', 25) + sejour + ("A" + sejour).PadRight(20) + new string(' ', 42) + "1" + "31122018  13012019  "
                + "022019" + "11111" + "11" + um + new string(' ', 11) + "Z500    ";
        }

        private string Fichier(string contenu)
        {
            string chemin = Chemin("fichier.txt");
            // Turning "|" into newlines lets InlineData hold multi-line files; a trailing "|"
            // yields a final newline.
            File.WriteAllText(chemin, contenu.Replace("|", "\n"));
            return chemin;
        }

        private static object Membre(object objet, string nom, params object[] args)
        {
            BindingFlags prives = BindingFlags.Instance | BindingFlags.NonPublic;
            FieldInfo champ = objet.GetType().GetField(nom, prives);
            // A private field of that name takes priority over a method; otherwise the private
            // method is invoked with args.
            return champ != null ? champ.GetValue(objet) : objet.GetType().GetMethod(nom, prives).Invoke(objet, args);
        }

        private static string SacDeUm(string um)
        {
            SA sa = new SaSrv().RecupererSAParUM(Finess, um, true);
            // Null when no SA is recorded for the UM, which is how the tests detect that nothing
            // was saved.
            return sa == null ? null : sa.Numero;
        }

        [Fact]
        public void FichierSansErreurBloquanteEnregistreLesCouplesEtValideLEtape()
        {
            ucCorrespondanceUMSAC ecran = new ucCorrespondanceUMSAC();
            // ifUmSac is the screen's private import control; the path is set on it before the
            // private import method runs without arguments.
            ucImportFichier import = (ucImportFichier)Membre(ecran, "ifUmSac");
            import.CheminTextBox = Fichier("1001;9001|1002;9002|1003;9001|");

            Membre(ecran, "ImporterFichierUMSAC");

            Assert.Equal(0, import.DsControle.ERREUR.Rows.Count);
            Assert.Equal(new[] { "9001", "9002", "9001" }, new[] { SacDeUm("1001"), SacDeUm("1002"), SacDeUm("1003") });
            Assert.True(new EtapeSrv().RecupererEtape(EnumEtape.E_UMSAC).Valide);
            // The stored import type must switch to the file mode after a successful import.
            Assert.Equal(VerPMSISRV.TypeImportUMSAC.FichierCorresp, new VerPMSISRV().ObtenirTypeUmSac());
            Assert.True(new FichierImportSrv().RecupererFichierImportParId(1).ImportOK);
        }

        [Theory]
        [InlineData("1001;9001|1002;9002|1003;9100", "F1-C04")]
        [InlineData("1001;9001|1002;9002|1003;9001|1004;9001", "F1-C02")]
        [InlineData("1001;9001|1002;9002|1001;9001|1003;9001", "F1-C01")]
        [InlineData("1001;9001|1002;9002", "F1-C03")]
        [InlineData("1001;9001|1002;9001|1003;9001", "F1-C05")]
        [InlineData("1001;9001|1002;9002|1003;", "F1-C07")]
        [InlineData("1001;9001|1002;9002|1003 9001", "CG001")]
        [InlineData("1001;9001|1002;9002|1003;9001;X", "CG002")]
        public void FichierAvecErreurBloquanteNEnregistreRienEtLaisseLEtapeInvalide(string contenu, string code)
        {
            // The step is validated beforehand so the later assertion shows that a failed import
            // sets it back to invalid.
            new EtapeSrv().ValiderEtape(EnumEtape.E_UMSAC);
            // Example: the first data row maps UM 1003 to 9100, declared SAMT_SSR in the base, and
            // expects F1-C04. The row with 1004 names a UM absent from the RHS file and expects
            // F1-C02.
            ucCorrespondanceUMSAC ecran = new ucCorrespondanceUMSAC();
            ucImportFichier import = (ucImportFichier)Membre(ecran, "ifUmSac");
            import.CheminTextBox = Fichier(contenu);

            Membre(ecran, "ImporterFichierUMSAC");

            Assert.Contains(import.DsControle.ERREUR.Rows.Cast<dsControle.ERREURRow>(), e => e.CodeControle == code && e.Bloquant);
            // Every input starts with the valid couple 1001;9001, so a null here shows that even
            // valid rows were not saved.
            Assert.Null(SacDeUm("1001"));
            Assert.False(new EtapeSrv().RecupererEtape(EnumEtape.E_UMSAC).Valide);
            Assert.Equal(VerPMSISRV.TypeImportUMSAC.ValeurNull, new VerPMSISRV().ObtenirTypeUmSac());
            Assert.False(new FichierImportSrv().RecupererFichierImportParId(1).ImportOK);
        }

        [Theory]
        [InlineData("9001", "9002", "9001", null)]
        [InlineData("9001", "9001", "9001", "F1-C08")]
        [InlineData("9001", "9002", null, "F1-C07")]
        public void SaisieManuelleControleeEnregistreeEtRelueDansLaGrille(string sac1, string sac2, string sac3, string code)
        {
            List<SA> saisie = new List<SA> { new SA(sac1, "1001", Finess), new SA(sac2, "1002", Finess), new SA(sac3, "1003", Finess) };
            F01_CorrespUMSACSrv srv = new F01_CorrespUMSACSrv { Idfichier = 1, Nomfichier = "SAISIE MANUELLE DES UM-SA" };

            dsControle ds = srv.ControleListSA(saisie);

            // Only the first error code is compared, so each case must produce its expected code
            // first. A null code means no error row at all.
            Assert.Equal(code, ds.ERREUR.Rows.Cast<dsControle.ERREURRow>().Select(e => e.CodeControle).FirstOrDefault());
            // The import record counts blocking errors, and the count must be positive exactly
            // when an error is expected.
            Assert.Equal(code != null, new FichierImportSrv().RecupererFichierImportParId(1).NbErreurB > 0);
            if (code == null)
            {
                // Only clean input is saved; the screen then reloads its grid, whose DataSource is
                // read back as a List of SA in UM order.
                new SaSrv().MAJUmSAC(saisie);
                ucCorrespondanceUMSAC ecran = new ucCorrespondanceUMSAC();
                Membre(ecran, "ChargerGrilleUMSA");
                List<SA> grille = (List<SA>)((DataGridView)Membre(ecran, "dataGridView1")).DataSource;
                Assert.Equal(new[] { "1001 9001", "1002 9002", "1003 9001" }, grille.Select(s => s.NumUm + " " + s.Numero));
            }
        }

        [Theory]
        [InlineData("0000001;2;9001;1|0000002;2;9002;2|0000003;2;9001;3", null)]
        [InlineData("0000001;2;9001;1|0000009;2;9002;1", "CG007")]
        [InlineData("0000001;2;9001;1|0000002;2;9999;1", "F1b-C04")]
        [InlineData("0000001;2;9001;1|0000002;5;9002;1", "F1b-C03")]
        [InlineData("0000001;2;9001;1|0000002;;9002;1", "F1b-C01")]
        [InlineData("0000001;2;9001;1|0000002;X;9002;1", "F1b-C01")]
        [InlineData("0000001;2;9001;1|0000002;2;9002;", "F1b-C06")]
        [InlineData("0000001;2;9001;1|0000002;2;9002;X", "F1b-C06")]
        [InlineData("0000001;2;9001;1|0000002;2;9002;1;X", "CG002")]
        public void FichierParcoursPatientControleChaqueSemaineDeSejour(string contenu, string code)
        {
            // The first column of each line holds the stay numbers written by LigneRHS, so stays
            // are identified by SSR stay number.
            Etat.EtabEnCours.IdentSej = TypeIdentSejour.NumSejourSSR;
            F01_ParcoursPatientSrv srv = new F01_ParcoursPatientSrv();

            dsControle ds = srv.ControleFichier(Fichier(contenu));

            List<dsControle.ERREURRow> bloquantes = ds.ERREUR.Rows.Cast<dsControle.ERREURRow>().Where(e => e.Bloquant).ToList();
            // Exactly one blocking error must carry the expected code, and none when the input is
            // valid.
            Assert.Equal(code == null ? 0 : 1, bloquantes.Count(e => e.CodeControle == code));
            Assert.Equal(code == null, new FichierImportSrv().RecupererFichierImportParId(1).ImportOK);
            if (code == null)
            {
                Assert.Empty(bloquantes);
                // Lines kept in ListParcoursPatient are saved and read back as stay, SAC and
                // order.
                srv.Enregistrer(srv.ListParcoursPatient);
                Assert.Equal(new[] { "0000001 9001 1", "0000002 9002 2", "0000003 9001 3" }, srv.RecupererTous().Select(p => p.IdentifiantSejour + " " + p.NumeroSac + " " + p.Ordre));
            }
            else
            {
                // Any failing case also yields the non-blocking F1b-C02.
                Assert.Contains(ds.ERREUR.Rows.Cast<dsControle.ERREURRow>(), e => e.CodeControle == "F1b-C02" && !e.Bloquant);
                // Only the first line, which is valid in every case, remains in the parsed list.
                Assert.Equal(new[] { "0000001" }, srv.ListParcoursPatient.Select(p => p.IdentifiantSejour));
            }
        }
    }
}
