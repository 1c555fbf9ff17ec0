/*
 * Base of every test fixture. The constructor points the static Etat at an SSR 2019 context with a
 * new temporary working folder, no-op callbacks, no main database and no current establishment.
 * Dispose closes the main database and removes the folder. Because Etat is static and shared, the
 * assembly-level setting that disables parallel runs keeps tests from overwriting each other's
 * state.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.SERVICE;

namespace Aramis.Tests
{
    /// <summary>
    /// Répertoire de travail temporaire et bases SQLite neuves pour chaque test.
    /// </summary>
    public abstract class BaseTest : IDisposable
    {
        protected readonly string RepTravail;

        protected BaseTest()
        {
            // A GUID in "N" form makes each folder unique. The path ends with a backslash, which
            // Chemin and Dispose trim away.
            RepTravail = Path.Combine(Path.GetTempPath(), "aramis_" + Guid.NewGuid().ToString("N")) + "\\";
            Etat.ChampPMSI = champPMSI.SSR;
            Etat.ANNEE_EN_COURS = 2019;
            Etat.CheminTravail = RepTravail;
            Etat.EventInit = () => { };
            Etat.EventRechargeMenu = () => { };
            Etat.BaseMain = null;
            Etat.EtabEnCours = null;
        }

        protected string Chemin(string nom)
        {
            return Path.Combine(RepTravail.TrimEnd('\\'), nom);
        }

        /// <summary>
        /// Les feuilles IHM\*.xslt sont livrées à côté de l'exécutable, qui est ici l'hôte des tests
        /// </summary>
        protected static void InstallerFeuillesXslt()
        {
            // Copies the IHM\*.xslt files from the test output folder into an IHM folder under
            // Application.StartupPath, overwriting existing copies.
            string cible = Path.Combine(Application.StartupPath, "IHM");
            Directory.CreateDirectory(cible);
            foreach (string feuille in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "IHM"), "*.xslt"))
            {
                File.Copy(feuille, Path.Combine(cible, Path.GetFileName(feuille)), true);
            }
        }

        /// <summary>
        /// Saves a DG establishment for the current year, identified by PMSI stay number, then
        /// makes it the current one in Etat.
        /// </summary>
        protected Etablissement CreerEtablissement(string finess)
        {
            Etablissement etab = new Etablissement();
            etab.FINESS = finess;
            etab.RaisonSociale = "Centre " + finess;
            etab.Statut = Statut.dgf;
            etab.Annee = Etat.ANNEE_EN_COURS.ToString();
            etab.IdentSej = TypeIdentSejour.NumSejourPMSI;
            new EtablissementSrv().Enregistrer(etab, true);
            Etat.EtabEnCours = etab;
            return etab;
        }

        public void Dispose()
        {
            Etat.EtabEnCours = null;
            // The main database is closed first, then the folder is deleted recursively.
            Etat.BaseMain.FermetureBase();
            Etat.BaseMain = null;
            if (Directory.Exists(RepTravail.TrimEnd('\\')))
                Directory.Delete(RepTravail.TrimEnd('\\'), true);
        }
    }
}
