/*
 * Shows a report in a dialog. When a DataSet is supplied, its XML is written next to the target
 * HTML file, transformed into that HTML by an XSLT sheet chosen from the module and table name,
 * and then deleted. The HTML is read back, flattened to aligned plain text and shown in the
 * read-only box. The link opens the HTML file with the system's associated application. The CSV
 * button opens either a CSV file supplied by the caller or one written from the named table beside
 * the HTML. Callers set the properties before showing the form, because Load reads all of them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml.Xsl;
using Quatevia.ENCC.AramisBase.COMMON;

namespace Quatevia.ENCC.AramisBase.IHM
{
    /// <summary>
    /// Affichage d'un rapport : le HTML produit par la feuille XSLT du module à partir du XML du DataSet, et son export CSV
    /// </summary>
    public class frmReportView : frmBase
    {
        /// <summary>
        /// Drives the choice of XSLT sheet in GenererHtml: ImportationPMSI always uses the same
        /// sheet, while Controle picks one from NomDataTable.
        /// </summary>
        public enum Module { Controle, ImportationPMSI }

        #region Controles
        private System.Windows.Forms.TextBox txtRapport;
        private System.Windows.Forms.LinkLabel lnkFichierHtml;
        private System.Windows.Forms.Button btnCSV;
        private System.Windows.Forms.Button btnFermer;
        #endregion

        public frmReportView()
        {
            InitializeComponent();
        }

        #region Accesseurs
        public Module ModuleRapport { get; set; }
        public DataSet DataSetXml { get; set; }
        public string NomDataTable { get; set; }
        /// <summary>
        /// Load reads this file whether or not a DataSet is given. With no DataSet it must already
        /// exist; with one, GenererHtml writes it first. The CSV and XML names are derived from it.
        /// </summary>
        public FileInfo Nomfichierhtml { get; set; }
        /// <summary>
        /// When set, the CSV button opens this file as it is instead of writing one from the
        /// DataSet, and NomDataTable is then not needed for export.
        /// </summary>
        public FileInfo NomfichierCSVPerso { get; set; }
        public string TitreFenetre { get; set; }
        #endregion

        #region Gestion des évènements
        private void frmReportView_Load(object sender, EventArgs e)
        {
            try
            {
                Text = TitreFenetre;
                if (DataSetXml != null)
                {
                    // Regenerated only when a DataSet is given; otherwise the HTML file already on
                    // disk is displayed unchanged.
                    GenererHtml();
                }
                lnkFichierHtml.Text = Nomfichierhtml.FullName;
                txtRapport.Text = TexteHtml(File.ReadAllText(Nomfichierhtml.FullName, Encoding.UTF8));
                // Leaves the caret at the start with nothing selected, so the box opens at the top
                // of the report.
                txtRapport.Select(0, 0);
                // Export needs either a ready CSV file or a DataSet to build one from. With
                // neither, the button stays disabled.
                btnCSV.Enabled = NomfichierCSVPerso != null || DataSetXml != null;
            }
            catch (Exception ex) { AfficherErreur(ex, TitreFenetre); }
        }

        private void lnkFichierHtml_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            OuvrirFichier(Nomfichierhtml.FullName);
        }

        private void btnFermer_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void btnCSV_Click(object sender, EventArgs e)
        {
            try
            {
                FileInfo fichierCSV = NomfichierCSVPerso;
                if (fichierCSV == null)
                {
                    // The derived name replaces the extension, so report.html gives report.csv in
                    // the same folder. Any existing file of that name is overwritten, because
                    // EcrireCSV opens it with append set to false.
                    fichierCSV = new FileInfo(Path.ChangeExtension(Nomfichierhtml.FullName, ".csv"));
                    EcrireCSV(DataSetXml.Tables[NomDataTable], fichierCSV.FullName);
                }
                OuvrirFichier(fichierCSV.FullName);
            }
            catch (Exception ex) { AfficherErreur(ex, TitreFenetre); }
        }
        #endregion

        #region Méthodes publiques
        /// <summary>
        /// Ouvre le fichier avec l'application associée à son type (xdg-open hors Windows)
        /// </summary>
        public static void OuvrirFichier(string fichier)
        {
            try
            {
                // A '/' separator is taken as a Unix-like system. There the path is handed to
                // xdg-open in quotes, with backslashes turned into slashes. Otherwise the shell
                // opens the file through its type association.
                if (Path.DirectorySeparatorChar == '/')
                {
                    Process.Start("xdg-open", "\"" + fichier.Replace('\\', '/') + "\"");
                }
                else
                {
                    Process.Start(fichier);
                }
            }
            catch (Exception ex) { MessageEnc.MessageError("Ouverture du fichier", fichier + "\n\n" + ex.Message); }
        }
        #endregion

        #region Méthodes privées
        /// <summary>
        /// Transforme le XML du DataSet en HTML avec la feuille IHM\*.xslt du module
        /// </summary>
        private void GenererHtml()
        {
            // ImportationPMSI gives SyntheseLEG.xslt. For other modules, table ERREUR gives
            // Erreur.xslt and any other table gives SyntheseErreur.xslt.
            string feuille = ModuleRapport == Module.ImportationPMSI ? "SyntheseLEG.xslt" : (NomDataTable == "ERREUR" ? "Erreur.xslt" : "SyntheseErreur.xslt");
            string fichierXml = Path.ChangeExtension(Nomfichierhtml.FullName, ".xml");
            // The transform reads from a file, so the DataSet is first written as XML beside the
            // output (report.html gives report.xml) and deleted once the HTML exists.
            DataSetXml.WriteXml(fichierXml);
            XslCompiledTransform xslt = new XslCompiledTransform();
            xslt.Load(Application.StartupPath + @"\IHM\" + feuille);
            xslt.Transform(fichierXml, Nomfichierhtml.FullName);
            File.Delete(fichierXml);
            // Refreshes the cached FileInfo so that later reads of it reflect the file just
            // written.
            Nomfichierhtml.Refresh();
        }

        /// <summary>
        /// Texte du HTML : un paragraphe par ligne, les cellules des tableaux alignées en colonnes
        /// </summary>
        private static string TexteHtml(string html)
        {
            // Removes head, style and script blocks together with their content. It also collapses
            // every whitespace run, including the source's own line breaks, to one space. After
            // this step only the tags handled below create line and column structure.
            html = Regex.Replace(html, @"<(head|style|script)\b.*?</\1>|\s+", " ", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            // Each closing cell tag becomes a tab, which marks a column boundary.
            html = Regex.Replace(html, @"</t[dh]>", "\t", RegexOptions.IgnoreCase);
            // Closing row, heading, paragraph, div, table and caption tags, and br tags, become
            // line breaks.
            html = Regex.Replace(html, @"</(tr|h\d|p|div|table|caption)>|<br\s*/?>", "\n", RegexOptions.IgnoreCase);
            // Remaining tags are stripped and entities decoded before the text is split into
            // lines. Each line is trimmed of edge spaces and tabs, then split on tabs. For
            // example, '<tr><td>A</td><td>BB</td></tr>' becomes 'A\tBB\t\n', which gives the cells
            // [A, BB] and an empty line.
            List<string[]> lignes = WebUtility.HtmlDecode(Regex.Replace(html, "<[^>]*>", "")).Split('\n')
                .Select(l => l.Trim(' ', '\t').Split('\t').Select(c => c.Trim()).ToArray()).ToList();
            // Holds one width per column position, sized for the widest line. Split always returns
            // at least one line, so Max never runs on an empty sequence.
            int[] largeurs = new int[lignes.Max(l => l.Length)];
            // Single-cell lines are plain text rather than table rows, so they do not widen column
            // 0.
            foreach (string[] cellules in lignes.Where(l => l.Length > 1))
            {
                for (int i = 0; i < cellules.Length; i++)
                {
                    largeurs[i] = Math.Max(largeurs[i], cellules[i].Length);
                }
            }
            // Table rows are padded to the column widths and joined with ' | '. For example, rows
            // [A, BB] and [CCC, D] give widths 3 and 2, producing 'A   | BB' and 'CCC | D '.
            // Single-cell lines are written unchanged.
            string texte = string.Join(Environment.NewLine, lignes.Select(l => l.Length > 1 ? string.Join(" | ", l.Select((c, i) => c.PadRight(largeurs[i]))) : l[0]));
            // Any run of three or more line breaks shrinks to two, which leaves at most one blank
            // line between blocks.
            return Regex.Replace(texte.Trim(), @"(\r?\n){3,}", Environment.NewLine + Environment.NewLine);
        }

        private static void EcrireCSV(DataTable table, string fichier)
        {
            // Writes with Encoding.Default and replaces any existing file of that name.
            using (StreamWriter writer = new StreamWriter(fichier, false, Encoding.Default))
            {
                // The header comes from the column captions. Each row's values are joined with ';'
                // using their string form, with no quoting or escaping.
                writer.WriteLine(string.Join(";", table.Columns.Cast<DataColumn>().Select(c => c.Caption)));
                foreach (DataRow ligne in table.Rows)
                {
                    writer.WriteLine(string.Join(";", ligne.ItemArray));
                }
            }
        }

        #endregion

        #region Code généré par le Concepteur Windows Form
        private void InitializeComponent()
        {
            this.txtRapport = new System.Windows.Forms.TextBox();
            this.lnkFichierHtml = new System.Windows.Forms.LinkLabel();
            this.btnCSV = new System.Windows.Forms.Button();
            this.btnFermer = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // txtRapport
            // 
            this.txtRapport.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtRapport.BackColor = System.Drawing.Color.White;
            this.txtRapport.Font = new System.Drawing.Font("Courier New", 9F);
            this.txtRapport.Location = new System.Drawing.Point(12, 12);
            this.txtRapport.Multiline = true;
            this.txtRapport.Name = "txtRapport";
            this.txtRapport.ReadOnly = true;
            this.txtRapport.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtRapport.Size = new System.Drawing.Size(760, 400);
            this.txtRapport.TabIndex = 0;
            this.txtRapport.WordWrap = false;
            // 
            // lnkFichierHtml
            // 
            this.lnkFichierHtml.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lnkFichierHtml.AutoEllipsis = true;
            this.lnkFichierHtml.Location = new System.Drawing.Point(12, 423);
            this.lnkFichierHtml.Name = "lnkFichierHtml";
            this.lnkFichierHtml.Size = new System.Drawing.Size(520, 15);
            this.lnkFichierHtml.TabIndex = 1;
            this.lnkFichierHtml.TabStop = true;
            this.lnkFichierHtml.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkFichierHtml_LinkClicked);
            // 
            // btnCSV
            // 
            this.btnCSV.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCSV.Location = new System.Drawing.Point(546, 418);
            this.btnCSV.Name = "btnCSV";
            this.btnCSV.Size = new System.Drawing.Size(130, 23);
            this.btnCSV.TabIndex = 2;
            this.btnCSV.Text = "Fichier CSV";
            this.btnCSV.UseVisualStyleBackColor = true;
            this.btnCSV.Click += new System.EventHandler(this.btnCSV_Click);
            // 
            // btnFermer
            // 
            this.btnFermer.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnFermer.Location = new System.Drawing.Point(682, 418);
            this.btnFermer.Name = "btnFermer";
            this.btnFermer.Size = new System.Drawing.Size(90, 23);
            this.btnFermer.TabIndex = 3;
            this.btnFermer.Text = "Fermer";
            this.btnFermer.UseVisualStyleBackColor = true;
            this.btnFermer.Click += new System.EventHandler(this.btnFermer_Click);
            // 
            // frmReportView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnFermer;
            this.ClientSize = new System.Drawing.Size(784, 453);
            this.Controls.Add(this.btnFermer);
            this.Controls.Add(this.btnCSV);
            this.Controls.Add(this.lnkFichierHtml);
            this.Controls.Add(this.txtRapport);
            this.MinimizeBox = false;
            this.Name = "frmReportView";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Rapport";
            this.Load += new System.EventHandler(this.frmReportView_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
