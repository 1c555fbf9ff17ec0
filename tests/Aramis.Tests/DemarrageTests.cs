/*
 * Drives the WinForms start-up and the step menu. The first test runs the real message loop on the
 * main window while a timer closes each dialog that appears and then the window itself, recording
 * the dialog title and the user lock read while the dialog was open. The second test builds the
 * tree menu from an XML definition inside a plain form and checks which steps are grey, their
 * tooltips, and whether selecting a step loads a screen. EcranDeTest is an empty ucBase subclass
 * that the XML names as the screen to load.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Security.Principal;
using System.Windows.Forms;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.IHM;
using Quatevia.ENCC.AramisBase.SERVICE;
using Xunit;

namespace Aramis.Tests
{
    public class EcranDeTest : ucBase
    {
    }

    public class DemarrageTests : BaseTest
    {
        private static void Appeler(frmAramisBase fenetre, string methode, params object[] parametres)
        {
            // Invokes a private instance method of frmAramisBase by name through reflection.
            typeof(frmAramisBase).GetMethod(methode, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(fenetre, parametres);
        }

        [Theory]
        [InlineData(@"POSTE\autre", "Conflit utilisateur", @"POSTE\autre")]
        [InlineData("", "Bienvenue", null)]
        [InlineData(null, "Bienvenue", null)]
        public void VerrouDUnAutreUtilisateurSignaleEtLeSienEffaceALaSortie(string verrouEnPlace, string boiteAttendue, string verrouGarde)
        {
            string moi = WindowsIdentity.GetCurrent().Name;
            Etat.ConflitUtilisateur = false;
            Etat.MenuXMLDefinition = "<menu titre=\"Enquête ENC SSR\" />";
            // A null lock stands for the current account, so the three cases are another user's
            // lock, an empty lock and one's own lock.
            new ParamSrv().EnregistrerUtilEnCours(verrouEnPlace ?? moi);
            frmAramisBase fenetre = new frmAramisBase();
            Appeler(fenetre, "InitializeComponent");
            string boite = null, verrouPendant = null;
            // The WinForms timer ticks on the UI thread inside Application.Run every 200 ms. Each
            // tick closes every visible form other than the main window; once none is left, it
            // closes the main window, which ends Application.Run.
            using (Timer minuterie = new Timer { Interval = 200 })
            {
                minuterie.Tick += (s, e) =>
                {
                    List<Form> boites = Application.OpenForms.Cast<Form>().Where(f => f != fenetre && f.Visible).ToList();
                    foreach (Form f in boites)
                    {
                        boite = f.Text;
                        // The ?? keeps the lock read at the first dialog.
                        verrouPendant = verrouPendant ?? new ParamSrv().ObtenirUtilEnCours();
                        f.Close();
                    }
                    if (boites.Count == 0 && fenetre.Visible) fenetre.Close();
                };
                minuterie.Start();
                Application.Run(fenetre);
            }
            // Another user's lock brings up the conflict box and stays in place. Otherwise the
            // welcome box shows, the lock holds the current account while the window runs, and it
            // is cleared to "" after closing.
            Assert.Equal(boiteAttendue, boite);
            Assert.Equal(verrouGarde ?? moi, verrouPendant);
            Assert.Equal(verrouGarde ?? "", new ParamSrv().ObtenirUtilEnCours());
        }

        [Fact]
        public void MenuGriseLesEtapesPasEncoreAccessibles()
        {
            CreerEtablissement("750000010");
            // Four steps are defined, one of which names a control type that does not exist.
            Etat.MenuXMLDefinition = "<menu titre=\"Enquête ENC SSR\">"
                + "<etape nom=\"IMPORT\" titre=\"Import PMSI\" controle=\"Aramis.Tests.EcranDeTest\" />"
                + "<etape nom=\"FICHIER\" titre=\"Absent\" controle=\"Aramis.Tests.Inexistant\" />"
                + "<etape nom=\"UMSAC\" titre=\"UM-SAC\" controle=\"Aramis.Tests.EcranDeTest\" />"
                + "<etape nom=\"TRANSMISSION\" titre=\"Transmission\" controle=\"Aramis.Tests.EcranDeTest\" /></menu>";
            Panel droite = new Panel();
            TreeViewMenu menu = TreeViewMenu.GetInstance();
            menu.CtrlParent = droite;
            menu.RechargerTreeView();
            menu.GererAffichageMenu();
            using (Form fenetre = new Form())
            {
                fenetre.Controls.AddRange(new Control[] { menu, droite });
                fenetre.Show();

                TreeView arbre = menu.Controls.OfType<TreeView>().Single();
                Assert.Equal("Enquête ENC SSR", arbre.Nodes[0].Text);
                TreeNode[] noeuds = arbre.Nodes[0].Nodes.Cast<TreeNode>().ToArray();
                // The step whose control type does not exist is left out of the tree.
                Assert.Equal(new[] { "IMPORT", "UMSAC", "TRANSMISSION" }, noeuds.Select(n => n.Name));
                // Only IMPORT is reachable at first and the later steps are grey. The UM-SAC
                // tooltip repeats the text of GererMessageEtape.
                Assert.Equal(new[] { false, true, true }, noeuds.Select(n => n.ForeColor == Color.Gray));
                Assert.Equal("- Import des données PMSI\n", noeuds[1].ToolTipText);

                // Selecting a grey step is refused: the selection is not that node, and the right
                // panel stays empty.
                arbre.SelectedNode = noeuds[1];
                Assert.NotSame(noeuds[1], arbre.SelectedNode);
                Assert.Empty(droite.Controls);
                arbre.SelectedNode = noeuds[0];
                // Selecting IMPORT puts a single EcranDeTest into the right panel.
                Assert.IsType<EcranDeTest>(droite.Controls.Cast<Control>().Single());

                new EtapeSrv().ValiderEtape(EnumEtape.ImportPmsi);
                // Validating the PMSI import recolours the same node objects, so UM-SAC is no
                // longer grey and can now be selected.
                Assert.Equal(new[] { false, false, true }, noeuds.Select(n => n.ForeColor == Color.Gray));
                arbre.SelectedNode = noeuds[1];
                Assert.Same(noeuds[1], arbre.SelectedNode);
            }
        }
    }
}
