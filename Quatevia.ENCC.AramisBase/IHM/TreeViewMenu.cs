/*
 * Builds and drives the step menu: a single shared TreeView control reads the XML menu definition
 * from Etat and creates one root node with a child per step, each tagged with the ucBase-derived
 * control type it opens. GererAffichageMenu greys out steps the step service reports as not
 * accessible. The selection events then refuse untagged or grey nodes and create the chosen
 * control inside CtrlParent, which must be set before anything can be shown. The last shown type
 * is kept, so a rebuild reselects its node and RechargerUserControle can recreate it.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.SERVICE;

namespace Quatevia.ENCC.AramisBase.IHM
{
    /// <summary>
    /// Menu des étapes, construit à partir du XML de définition du menu (Etat.MenuXMLDefinition) :
    /// &lt;menu titre="..."&gt;&lt;etape nom="IMPORT" titre="..." controle="Namespace.ucControle" /&gt;...&lt;/menu&gt;
    /// </summary>
    public class TreeViewMenu : UserControl
    {
        /// <summary>
        /// Shared instance handed out by GetInstance; replaced once the previous one has been
        /// disposed.
        /// </summary>
        private static TreeViewMenu _instance;
        private TreeView tvMenu;
        /// <summary>
        /// Type of the control currently shown in CtrlParent, null until a display succeeds.
        /// </summary>
        private Type _typeControleAffiche;
        /// <summary>
        /// True while RechargerTreeView rebuilds the nodes, so the selection events neither cancel
        /// nor recreate anything during the programmatic clearing and reselection.
        /// </summary>
        private bool _rechargementEnCours;

        #region Singleton

        private TreeViewMenu()
        {
            InitializeComponent();
        }

        public static TreeViewMenu GetInstance()
        {
            if (_instance == null || _instance.IsDisposed)
            {
                _instance = new TreeViewMenu();
            }
            return _instance;
        }

        #endregion

        /// <summary>
        /// Conteneur dans lequel s'affiche le contrôle de l'étape sélectionnée
        /// </summary>
        public Control CtrlParent { get; set; }

        #region Construction du menu

        /// <summary>
        /// Reconstruit l'arbre : un noeud par étape dont le contrôle existe
        /// </summary>
        public void RechargerTreeView()
        {
            // Set before the nodes change so that the SelectedNode assignment below only
            // highlights the node and does not rebuild the displayed control.
            _rechargementEnCours = true;
            tvMenu.BeginUpdate();
            try
            {
                tvMenu.Nodes.Clear();
                XmlDocument menu = new XmlDocument();
                // A malformed definition makes LoadXml throw; the finally block still ends the
                // update and clears the flag, and the exception reaches the caller.
                menu.LoadXml(Etat.MenuXMLDefinition);
                TreeNode racine = tvMenu.Nodes.Add(menu.DocumentElement.GetAttribute("titre"));
                foreach (XmlElement etape in menu.DocumentElement.SelectNodes("etape"))
                {
                    // A step whose controle attribute is empty or names no ucBase-derived type
                    // gets no node at all.
                    Type typeControle = RechercherTypeControle(etape.GetAttribute("controle"));
                    if (typeControle == null)
                    {
                        continue;
                    }
                    TreeNode noeud = racine.Nodes.Add(etape.GetAttribute("titre"));
                    // The nom attribute becomes the node key that GererAffichageMenu passes to
                    // Etape.ConverToEnumEtape.
                    noeud.Name = etape.GetAttribute("nom");
                    noeud.Tag = typeControle;
                    if (typeControle == _typeControleAffiche)
                    {
                        tvMenu.SelectedNode = noeud;
                    }
                }
                tvMenu.ExpandAll();
            }
            finally
            {
                tvMenu.EndUpdate();
                _rechargementEnCours = false;
            }
        }

        /// <summary>
        /// Grise les étapes qui ne sont pas encore accessibles
        /// </summary>
        public void GererAffichageMenu()
        {
            EtapeSrv srvEtape = new EtapeSrv();
            foreach (TreeNode racine in tvMenu.Nodes)
            {
                // Only second-level nodes are steps; the root is never greyed. Grey also serves as
                // the disabled marker tested in tvMenu_BeforeSelect.
                foreach (TreeNode noeud in racine.Nodes)
                {
                    EnumEtape etape = Etape.ConverToEnumEtape(noeud.Name);
                    // Accessible nodes get the tree colour and an empty tooltip back, so the
                    // method can be re-run whenever a step's state changes.
                    bool accessible = srvEtape.RecupererEtape(etape).Accessible;
                    noeud.ForeColor = accessible ? tvMenu.ForeColor : Color.Gray;
                    noeud.ToolTipText = accessible ? "" : srvEtape.GererMessageEtape(etape);
                }
            }
        }

        /// <summary>
        /// Recrée le contrôle affiché
        /// </summary>
        public void RechargerUserControle()
        {
            // Does nothing if CtrlParent is unset or no control has been shown yet; otherwise
            // replaces the current control with a fresh instance of the same type.
            AfficherControle(_typeControleAffiche);
        }

        private static Type RechercherTypeControle(string nomType)
        {
            if (string.IsNullOrEmpty(nomType))
            {
                return null;
            }
            // Without an assembly-qualified name, Type.GetType only looks in the calling assembly
            // and mscorlib, so each loaded assembly is then asked in turn until one resolves the
            // full name.
            Type type = Type.GetType(nomType);
            Assembly[] assemblages = AppDomain.CurrentDomain.GetAssemblies();
            for (int i = 0; type == null && i < assemblages.Length; i++)
            {
                type = assemblages[i].GetType(nomType);
            }
            return type != null && typeof(ucBase).IsAssignableFrom(type) ? type : null;
        }

        private void AfficherControle(Type typeControle)
        {
            if (CtrlParent == null || typeControle == null)
            {
                return;
            }
            try
            {
                // The children are copied out before Clear so they can be disposed afterwards,
                // since Clear alone removes them without disposing them.
                Control[] anciens = new Control[CtrlParent.Controls.Count];
                CtrlParent.Controls.CopyTo(anciens, 0);
                CtrlParent.Controls.Clear();
                foreach (Control ancien in anciens)
                {
                    ancien.Dispose();
                }

                // Requires a public parameterless constructor; an exception thrown inside it comes
                // wrapped in a TargetInvocationException, hence the inner exception shown below.
                Control controle = (Control)Activator.CreateInstance(typeControle);
                controle.Dock = DockStyle.Fill;
                CtrlParent.Controls.Add(controle);
                controle.Select();
                // Recorded only after the new control is in place, so a failed creation leaves the
                // previous type in place for reload and reselection.
                _typeControleAffiche = typeControle;
            }
            catch (Exception ex)
            {
                ucBase.FormulairePrincipal.AfficherErreur(ex.InnerException ?? ex);
            }
        }

        #endregion

        #region Evenements

        private void tvMenu_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            if (!_rechargementEnCours)
            {
                // Cancels selection of the root, which has no Tag, and of grey steps, leaving the
                // current screen shown.
                e.Cancel = e.Node.Tag == null || e.Node.ForeColor == Color.Gray;
            }
        }

        private void tvMenu_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (!_rechargementEnCours)
            {
                AfficherControle(e.Node.Tag as Type);
            }
        }

        #endregion

        #region Code généré par le Concepteur

        private void InitializeComponent()
        {
            this.tvMenu = new System.Windows.Forms.TreeView();
            this.SuspendLayout();
            // 
            // tvMenu
            // 
            this.tvMenu.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.tvMenu.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tvMenu.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tvMenu.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.tvMenu.HideSelection = false;
            this.tvMenu.Location = new System.Drawing.Point(0, 0);
            this.tvMenu.Name = "tvMenu";
            this.tvMenu.ShowNodeToolTips = true;
            this.tvMenu.Size = new System.Drawing.Size(250, 400);
            this.tvMenu.TabIndex = 0;
            this.tvMenu.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.tvMenu_BeforeSelect);
            this.tvMenu.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvMenu_AfterSelect);
            // 
            // TreeViewMenu
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tvMenu);
            this.Name = "TreeViewMenu";
            this.Size = new System.Drawing.Size(250, 400);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
