using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Quatevia.ENCC.AramisBase.SERVICE;
using Quatevia.ENCC.AramisBase.Common;
using Quatevia.Outils.ParamRep;
using Quatevia.ePMSI;
using System.Threading.Tasks;
using Quatevia.ePMSI.ePmsiInfo;
using System.Text.RegularExpressions;
using Quatevia.ePMSI.Tools;
using Quatevia.ENCC.AramisBase.COMMON;
using System.Security.Principal;
using ePmsiInfo = Quatevia.ePMSI.ePmsiInfo;

namespace Quatevia.ENCC.AramisBase.IHM
{
    public partial class frmAramisBase : frmBase
    {
        private EtablissementSrv _srvIdentification;
        private ParamSrv _srvParam;
        private ParamRepertoire _paramRep = new ParamRepertoire();

        #region Gestion Appli

        /// <summary>
        /// This constructor neither calls InitializeComponent nor sets up the working directory;
        /// only the overload taking the menu prepares the form.
        /// </summary>
        public frmAramisBase()
        {
        }

        public frmAramisBase(string menuXML)
        {
            InitializeComponent();

            //Sauvegarder le menu de l'applications
            Etat.MenuXMLDefinition = menuXML;

            ParamRepertoire paramRepp = new ParamRepertoire(Etat.RepTravailDefaut, ConfigurationManager.AppSettings["REP_BD"] + ConfigurationManager.AppSettings["NOM_BD"], "");
            // The base path is REP_BD and NOM_BD joined without a separator, so REP_BD must end
            // with its own separator, as must RepTravailDefaut on the next test.
            ParamRepertoire.FichierVerifPresence = ConfigurationManager.AppSettings["REP_BD"] + ConfigurationManager.AppSettings["NOM_BD"];

            //Gerer le cas de la migration, si le fichier de la nouvelle base n'est pas existant
            //alors il va falloir remettre la valeur du répertoire de Travail par défaut dans le fichier d'Initialisation
            if (!File.Exists(Etat.RepTravailDefaut + ConfigurationManager.AppSettings["REP_BD"] + ConfigurationManager.AppSettings["NOM_BD"]))
            {
                //Supprimer le fichier de paramétrage pour supprimer la variable dans le fichier de paramétrage
                Quatevia.Outils.ParamRep.Properties.Settings.Default.Reset();
                // After the reset, the default working directory is saved again so the settings
                // file holds a usable value.
                ParamRepertoire.SaveParamRepertoire(Etat.RepTravailDefaut, "", ""); 
            }
            //Sinon, c'est peut être au cas ou il a été effectué une réinstallation de l'application
            //sans la désinstallation de la version précédente.
            //Dans ce cas Quatevia.Outils.ParamRep.Properties.Settings.Default.RepertoireTravail="" existe 
            //mais il faut aller checker la version précédente pour voir si elle contient le chemin du
            //RepertoireTravail
            else if (Assembly.GetEntryAssembly().GetName().Version.Major == Etat.ANNEE_EN_COURS)
            {   //L'application est en version N

                //Tester si le 'RepTravail' n'est pas renseignée  
                if (Quatevia.Outils.ParamRep.Properties.Settings.Default.RepertoireTravail == "")
                {   //si la variable 'RepTravail' n'est pas renseignée Tester la variable de la version précedente

                    // Reads the value stored by the previously installed version's settings, which
                    // a reinstall without uninstall leaves behind.
                    object repTravailVersionPrec = Quatevia.Outils.ParamRep.Properties.Settings.Default.GetPreviousVersion("RepertoireTravail");
                    //si la valeur existe et n'est pas vide affecter le repertoire de Travail à l'application
                    if (repTravailVersionPrec != null && repTravailVersionPrec.ToString() != string.Empty)
                    {
                        Quatevia.Outils.ParamRep.Properties.Settings.Default.RepertoireTravail = repTravailVersionPrec.ToString();
                        // Save is needed to persist the recovered directory; without it the value
                        // would be lost at the next start.
                        Quatevia.Outils.ParamRep.Properties.Settings.Default.Save();
                    }
                    //sinon affecter le repertoire par défaut à l'application
                    else
                    {
                        ParamRepertoire.SaveParamRepertoire(Etat.RepTravailDefaut, "","");
                    }
                }
            }
                
            //Recup du répertoire de travali de l'utilisateur
            if (!String.IsNullOrEmpty(Quatevia.Outils.ParamRep.Properties.Settings.Default.RepertoireTravail))
            {
                // An empty setting leaves CheminTravail at whatever Etat already holds.
                Etat.CheminTravail = Quatevia.Outils.ParamRep.Properties.Settings.Default.RepertoireTravail;
            }
            //si le répertoire de travail de l'utilisateur n'existe pas on utilise le repertoire par defaut
            if (!Directory.Exists(Etat.CheminTravail))
            {
                // If the directory cannot be created, the application falls back to the default
                // directory and saves it, so the next start does not fail the same way.
                try
                {
                    Directory.CreateDirectory(Etat.CheminTravail);
                }
                catch (Exception)
                {
                    MessageEnc.MessageError("Erreur application", "Le répertoire de travail contenant les données du logiciel ne peut pas être atteint : \n"
                        + Etat.CheminTravail + "\n\nLe logiciel utilisera le répertoire par défaut suivant :\n" + Etat.RepTravailDefaut + "\n\n"
                        + "NB : Le répetoire de travail est modifiable via le menu Paramétrage");
                    
                    Etat.CheminTravail = Etat.RepTravailDefaut;
                    ParamRepertoire.SaveParamRepertoire(Etat.RepTravailDefaut, "", "");
                }
            }

            //Ajout de la methode gerant l'initialisation de la base de l'établissement
            Etat.EventInit = new Etat.RoutineInitBase(InitBaseEtab);
            // Etat calls back through these delegates to initialise the establishment base and to
            // rebuild the menu.
            Etat.EventRechargeMenu = new Etat.RoutineRechargeMenu(RechargerMenu);

            //On tente de corriger la pb des virgules/points en modifiant temporairement les culture-info au chargement du programme
            System.Globalization.CultureInfo ci = (System.Globalization.CultureInfo)System.Windows.Forms.Application.CurrentCulture.Clone();
            // The culture is cloned because the current culture may be read-only; only the decimal
            // separator changes, everything else is kept.
            ci.NumberFormat.NumberDecimalSeparator = ".";
            System.Windows.Forms.Application.CurrentCulture = ci;
         }

        #endregion

        private void Aramis_Load(object sender, EventArgs e)
        {
            try
            {
                //Gestion du verrou utilisateur
                GererVerrouUtilisateur(true);
                // On a conflict the close is already queued by GererVerrouUtilisateur, so loading
                // stops here.
                if (Etat.ConflitUtilisateur) return;
                
                TreeViewMenu ltvMenu = TreeViewMenu.GetInstance();

                _srvIdentification = new EtablissementSrv();
                Etat.EtabEnCours = _srvIdentification.RecupererEtabEnCours();
                // An empty establishment replaces null so the title and menu code that follows
                // always has an object.
                if (Etat.EtabEnCours == null)
                {
                    Etat.EtabEnCours = new DOMAINE.Etablissement();
                }
                RechargerMenu();

                MAJ_InfoTitre();

                messageDAccueilToolStripMenuItem.Visible = (Etat.ChampPMSI == DOMAINE.champPMSI.SSR);

                if (Etat.ChampPMSI == DOMAINE.champPMSI.SSR)
                {
                    MAJ_MessageAccueil();
                }

                // The version check runs on a pool thread so the form is not held up by the
                // network call.
                Task ltaskVerifVersion = new Task(ControlerVersionDispo);
                ltaskVerifVersion.Start();
            }
            catch (Exception ex)
            {
                AfficherErreur(ex);
            }
        }

        private void ControlerVersionDispo()
        {
            // Every error is swallowed: a failed version check must never disturb the user.
            try
            {
                Version version = Assembly.GetEntryAssembly().GetName().Version;

                string ctlAppli = "aramis";
                // The establishment status stays at its enum default.
                ePmsiInfo.EnumParamEpmsi.StatutEtab statutEtab = default(ePmsiInfo.EnumParamEpmsi.StatutEtab);
                ePmsiInfo.EnumParamEpmsi.ChampPMSI pmsiChamp = default(ePmsiInfo.EnumParamEpmsi.ChampPMSI);

                // A field other than SSR, HAD or MCO leaves the champ at its enum default.
                if (Etat.ChampPMSI == DOMAINE.champPMSI.SSR) pmsiChamp = ePmsiInfo.EnumParamEpmsi.ChampPMSI.SSR;
                if (Etat.ChampPMSI == DOMAINE.champPMSI.HAD) pmsiChamp = ePmsiInfo.EnumParamEpmsi.ChampPMSI.HAD;
                if (Etat.ChampPMSI == DOMAINE.champPMSI.MCO) pmsiChamp= ePmsiInfo.EnumParamEpmsi.ChampPMSI.MCO;

                int annee = Etat.ANNEE_EN_COURS;

                //On contrôle la dernière version dispo
                ePmsiInfo.GetVersions infosVersion = new ePmsiInfo.GetVersions(ctlAppli, statutEtab, pmsiChamp, annee, null);

                ImporterSrv srv = new ImporterSrv();
                EPOPClientConfiguration epopSetting = srv.ConfigParamEpop;
                // Without a connection the check is silently skipped.
                if (!srv.TestConnexion()) return;
                if (epopSetting.UseProxy) infosVersion.Proxy = Library.CreateProxy(epopSetting.UseProxy, epopSetting.ProxyHost, epopSetting.ProxyPort, epopSetting.UseProxyAutentification, epopSetting.ProxyUser, epopSetting.ProxyPassword);

                List<ePmsiInfo.VersionLogiciel> listVersionsAramis = infosVersion.ListeVersionsLogiciel;

                if (listVersionsAramis.Count>0)
                {
                    // The last entry of the list is taken as the latest available version, so this
                    // relies on the list's order.
                    ePmsiInfo.VersionLogiciel laVersionDispo =listVersionsAramis[listVersionsAramis.Count-1];
                    // Anything other than digits and dots is stripped, e.g. "v2.3.1b" gives
                    // "2.3.1". The result must have 2 to 4 components, or the constructor throws
                    // and the check stops silently.
                    Version versionDispo = new Version(Regex.Replace(laVersionDispo.Version, "[^0-9.]", ""));

                    //Vérifier si la version du logiciel figure dans la liste des versions
                    bool versionConnue = false;
                    foreach (ePmsiInfo.VersionLogiciel v in listVersionsAramis)
                    {
                        Version versionListe = new Version(Regex.Replace(v.Version, "[^0-9.]", ""));
                        if (version == versionListe) versionConnue = true;
                    }

                    // The user is prompted only when the running version is older than the latest
                    // and is absent from the list.
                    if (version < versionDispo && !versionConnue)
                    {
                        string titre = "Nouvelle version disponible";
                        if (MessageBox.Show("Une nouvelle version du logiciel est disponible sur le site de téléchargement \n"
                            + " Version : " + laVersionDispo.Version
                            + "\n\n" + "Si vous souhaitez être redirigé sur l'espace de téléchargement pour procéder à la mise à jour du logiciel maintenant, " +
                            "cliquez sur « OK »", titre, MessageBoxButtons.OKCancel, MessageBoxIcon.Information) == DialogResult.OK)
                        {
                            Process.Start("http://www.telechargement.example/plateformes-de-transmission-et-logiciels/logiciels-espace-de-telechargement#A");
                            // This runs on a worker thread, so Close must be marshalled to the UI
                            // thread.
                            this.Invoke(new Action(this.Close));
                        }
                    }
                }
            }
            catch 
            {
            }
        }

        /// <summary>
        /// The lock is released only if this session holds it. It is written to the base, so it
        /// must be cleared before the bases are closed. _srvParam is set by GererVerrouUtilisateur.
        /// </summary>
        private void Aramis_FormClosed(object sender, FormClosedEventArgs e)
        {
            //Effacer verrouUtilisateur en base (sauf si on est dans le cas d'une suppression de conflit utilisateur)
            if (!Etat.ConflitUtilisateur) _srvParam.EnregistrerUtilEnCours("");

            //Fermer bdd
            Etat.BaseMain.FermetureBase();
            Etat.BaseEtab.FermetureBase();
        }

        #region Mise à jour titre et menus

        /// <summary>
        /// The menu singleton is re-parented on every call; adding a control already in Panel1 does
        /// not duplicate it.
        /// </summary>
        public void RechargerMenu()
        {
            TreeViewMenu ltvMenu = TreeViewMenu.GetInstance();
            ltvMenu.CtrlParent = spcAramis.Panel2;

            ltvMenu.Dock = DockStyle.Fill;
            spcAramis.Panel1.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;

            ltvMenu.RechargerTreeView();

            spcAramis.Panel1.Controls.Add(ltvMenu);

            ltvMenu.GererAffichageMenu();
        }

        public void MAJ_InfoTitre()
        {
            Text = Application.ProductName.ToUpper() + " v" + Application.ProductVersion.Substring(0, Application.ProductVersion.LastIndexOf("."));

            // The year banner appears only when the establishment's year is ANNEE_EN_COURS + 1.
            if (Etat.EtabEnCours != null && !string.IsNullOrEmpty(Etat.EtabEnCours.FINESS) 
                && Etat.EtabEnCours.Annee == Convert.ToString(Etat.ANNEE_EN_COURS + 1))
            {
                Text += "  -  " + Etat.EtabEnCours.FINESS + "  " + Etat.EtabEnCours.RaisonSociale + "  ~~~~~~~~    ANNEE " + Convert.ToString(Etat.ANNEE_EN_COURS + 1) + "    ~~~~~~~~";
            }
            else if (Etat.EtabEnCours != null)
            {
                Text += "  -  " + Etat.EtabEnCours.FINESS + "  " + Etat.EtabEnCours.RaisonSociale;
            }
        }

        public void MAJ_MessageAccueil()
        {
            frmAccueil fenetreAccueil = new frmAccueil();
            // The welcome window is shown only while the preference is empty, and it is disposed
            // either way.
            if (string.IsNullOrEmpty(new ParamSrv().Obtenir_AfficherAccueil()))
            {
                fenetreAccueil.ShowDialog();
            }
            fenetreAccueil.Dispose();
        }

        public void OuvrirParametrage()
        {
            // The handler does not read its EventArgs, so null is passed.
            paramétrageToolStripMenuItem_Click(this, null);
        }

        /// <summary>
        /// Takes the single-user lock stored in the param table. On a conflict it sets
        /// ConflitUtilisateur and queues a close, and callers must check that flag.
        /// </summary>
        private void GererVerrouUtilisateur(bool deverouillageAutorise)
        {
            //Récup nom utilisateur en cours
            string nomUtil = WindowsIdentity.GetCurrent().Name;
            _srvParam = new ParamSrv();

            //Tester le nom de l'utilisateur en cours à l'enregistrement de la ligne "utilisateurEnCours" dans la table param 
            string utilisateurEnCours = _srvParam.ObtenirUtilEnCours();
            // An empty value means nobody holds the lock. The same Windows user, for example after
            // a crashed session, takes it back without a prompt.
            if (utilisateurEnCours != "" && nomUtil != utilisateurEnCours)
            {
                string messErreur = "L'application est en cours de modification par un autre utilisateur : " + utilisateurEnCours + "\nNous vous invitons à lui demander de quitter l'application pour pouvoir continuer."
                    + "\n\nSi toutefois le problème persiste, vous devrez contacter l'QUATEVIA et transférer le fichier de la base de données : " + Etat.CheminTravail + ConfigurationManager.AppSettings["REP_BD"];
                MessageEnc.MessageInfo("Conflit utilisateur", messErreur);

                //Permettre à l'admin de supprimer le message d'erreur s'il est sur qu'il n'y a pas de problème : Touche control et touche shift appuyé lors de l'ouverture ou du contection
                if ((ModifierKeys & Keys.Control) == Keys.Control && (ModifierKeys & Keys.Shift) == Keys.Shift)
                {
                    //Afficher le msg de confirmation
                    if (!MessageEnc.MessageAsk("Suppression du conflit utilisateur", 
                        "ATTENTION : la suppression du conflit utilisateur est a utiliser seulement si vous avez la certitude que la personne concernée ne travaille plus sur les données du logiciel.\nSinon des incohérences et des écrasements de données pourraient survenir.\n\nEtes vous certains de vouloir continuer ?"))
                    {
                        Etat.ConflitUtilisateur = true;
                        // BeginInvoke defers the close until the current handler returns, so the
                        // caller can still test ConflitUtilisateur.
                        this.BeginInvoke(new Action(this.Close));
                        return;
                    }
                }
                else
                {
                    Etat.ConflitUtilisateur = true;
                    this.BeginInvoke(new Action(this.Close));
                    return;
                }
            }
            // This also overwrites another user's name when the conflict was forced.
            _srvParam.EnregistrerUtilEnCours(nomUtil);
        }
        #endregion

        #region Gestion des Clicks

        private void fermerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void aProposToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                //Fenêtre descriptive pour l'appli Aramis Base
                frmAPropos APropos = new frmAPropos();
                try
                {
                    string EnvironnementPMSI = new ParamSrv().ObtenirEnvironnementPMSI();
                    APropos.SignatureApplication = CalcCtlVersion(EnvironnementPMSI);
                }
                catch (Exception lEx)
                {
                    // Any failure to compute the signature is rethrown with an empty context and
                    // then shown by AfficherErreur.
                    throw new AramisException(lEx, "");
                }

                APropos.SignatureEPop = Basket.CalculateEpopSigning();

                APropos.ShowDialog();
            }
            catch (Exception ex)
            {
                AfficherErreur(ex);
            }
        }

        private void messageDAccueilToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (Etat.ChampPMSI == DOMAINE.champPMSI.SSR)
            {
                frmAccueil fenetreAccueil = new frmAccueil();
                fenetreAccueil.ShowDialog();
            }
        }

        private void manuelDutilisationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string CheminManuel = Etat.CheminApplication + "\\manuel.pdf";
            if (File.Exists(CheminManuel))
            {
                frmReportView.OuvrirFichier(CheminManuel);
            }
        }

        private void manuelEnqueteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string CheminManuel = Etat.CheminApplication + "\\EnquetesCSARR.pdf";
            if (File.Exists(CheminManuel))
            {
                frmReportView.OuvrirFichier(CheminManuel);
            }
        }

        private void paramétrageToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                //Pour la méthode d'enregistrement après validation du formulaire de paramétrage
                ParamRepertoire.MethodeDelegEnregistrer = EnregistrerModifRepertoire;

                frmParam fenetreParam = new frmParam();
                fenetreParam.ShowDialog();
            }
            catch (Exception ex)
            {
                AfficherErreur(ex);
            }
        }

        private void EnregistrerModifRepertoire()
        {
            // Nothing happens unless the working directory actually changed.
            if (Etat.CheminTravail != _paramRep.RepertoireTravail)
            {
                //Effacer verrouUtilisateur en base
                _srvParam.EnregistrerUtilEnCours("");

                Etat.CheminTravail = _paramRep.RepertoireTravail;

                //Positionner la base comme null en retirant l'accès pour qu'au prochain click il réinitalise la base et recréer les tables si besoin avec les nouvelles infos
                Etat.BaseMain = null;
                Etat.BaseMain.CreationBase();

                Etat.EtabEnCours = null;
                Etat.BaseEtab.CreationBase();

                //Refixer le verrou utilisateur en base
                GererVerrouUtilisateur(false);
                if (Etat.ConflitUtilisateur)
                {
                    Application.Exit();
                    return;
                }

                TreeViewMenu.GetInstance().RechargerUserControle();

                //Récupérer l'établissement en cours
                Etat.EtabEnCours = _srvIdentification.RecupererEtabEnCours();
                MAJ_InfoTitre();
            }
        }
        #endregion
    }
}
