/*
 * Typed in-memory DataSet for the results of checking one file: raw errors, their per-code
 * summary, a list of file names and two report tables, plus a reference to the file being checked.
 * The constructor builds all five tables, and each accessor fetches its table back by name. Every
 * table class overrides row creation so that its NewXRow method returns a typed row whose
 * properties read and write columns by name. Rows from those methods stay detached until they are
 * added to the table's Rows.
 */
using System;
using System.Data;
using Quatevia.ENCC.AramisBase.DOMAINE;

namespace Quatevia.ENCC.AramisBase.SERVICE
{
    /// <summary>
    /// DataSet typé des contrôles d'un fichier : erreurs, synthèse, fichiers détail et rapports.
    /// </summary>
    public class dsControle : DataSet
    {
        public dsControle()
        {
            // Tables are added in this order, so Tables[0] is ERREUR and Tables[4] is
            // DATA_RAPPORT.
            DataSetName = "dsControle";
            Tables.Add(new ERREURDataTable());
            Tables.Add(new ERREUR_SYNTHESEDataTable());
            Tables.Add(new FICHIERDataTable());
            Tables.Add(new RAPPORTSDataTable());
            Tables.Add(new DATA_RAPPORTDataTable());
        }

        #region Accesseurs

        /// <summary>
        /// The lookup uses the name passed to each table's base constructor. If the two strings
        /// ever differ, the indexer finds no table and the accessor returns null.
        /// </summary>
        public ERREURDataTable ERREUR { get { return (ERREURDataTable)Tables["ERREUR"]; } }
        public ERREUR_SYNTHESEDataTable ERREUR_SYNTHESE { get { return (ERREUR_SYNTHESEDataTable)Tables["ERREUR_SYNTHESE"]; } }
        public FICHIERDataTable FICHIER { get { return (FICHIERDataTable)Tables["FICHIER"]; } }
        public RAPPORTSDataTable RAPPORTS { get { return (RAPPORTSDataTable)Tables["RAPPORTS"]; } }
        public DATA_RAPPORTDataTable DATA_RAPPORT { get { return (DATA_RAPPORTDataTable)Tables["DATA_RAPPORT"]; } }

        /// <summary>
        /// Fichier en cours de contrôle
        /// </summary>
        public FichierImport FichierEnControl { get; set; }

        #endregion

        #region ERREUR

        /// <summary>
        /// These column names differ from the ERREUR SQL table (Code, Libelle, Ligne, NumLigne),
        /// and there is no IDFichier column, so copying between them means mapping each field by
        /// hand.
        /// </summary>
        public class ERREURDataTable : DataTable
        {
            public ERREURDataTable() : base("ERREUR")
            {
                // Captions give display labels. ERREUR is the only table here that sets them; the
                // other tables' captions default to their column names.
                Columns.Add("CodeControle", typeof(string)).Caption = "Code erreur";
                Columns.Add("NomControle", typeof(string)).Caption = "Libellé erreur";
                Columns.Add("Erreur", typeof(string)).Caption = "Enregistrement en erreur";
                Columns.Add("Bloquant", typeof(bool)).Caption = "Bloquant";
                Columns.Add("NomFichier", typeof(string)).Caption = "Nom du fichier";
                Columns.Add("NumeroLigne", typeof(int)).Caption = "Numéro de ligne";
            }

            /// <summary>
            /// NewRow goes through NewRowFromBuilder, which is why this cast succeeds; without that
            /// override NewRow would build a plain DataRow and the cast would throw. The returned
            /// row is detached until Rows.Add is called.
            /// </summary>
            public ERREURRow NewERREURRow() { return (ERREURRow)NewRow(); }
            protected override Type GetRowType() { return typeof(ERREURRow); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ERREURRow(builder); }
        }

        public class ERREURRow : DataRow
        {
            /// <summary>
            /// The constructor is internal, so only code in this assembly, in practice the table's
            /// NewRowFromBuilder, creates these rows.
            /// </summary>
            internal ERREURRow(DataRowBuilder builder) : base(builder) { }

            /// <summary>
            /// String properties read with as string, so an unset column, which holds DBNull, reads
            /// as null instead of throwing.
            /// </summary>
            public string CodeControle { get { return this["CodeControle"] as string; } set { this["CodeControle"] = value; } }
            public string NomControle { get { return this["NomControle"] as string; } set { this["NomControle"] = value; } }
            public string Erreur { get { return this["Erreur"] as string; } set { this["Erreur"] = value; } }
            /// <summary>
            /// Unlike the strings, this unboxes directly, so reading Bloquant before it is set
            /// throws InvalidCastException on the DBNull cell; NumeroLigne behaves the same way.
            /// </summary>
            public bool Bloquant { get { return (bool)this["Bloquant"]; } set { this["Bloquant"] = value; } }
            public string NomFichier { get { return this["NomFichier"] as string; } set { this["NomFichier"] = value; } }
            public int NumeroLigne { get { return (int)this["NumeroLigne"]; } set { this["NumeroLigne"] = value; } }
        }

        #endregion

        #region ERREUR_SYNTHESE

        public class ERREUR_SYNTHESEDataTable : DataTable
        {
            public ERREUR_SYNTHESEDataTable() : base("ERREUR_SYNTHESE")
            {
                // NbErreur as int can take the COUNT(*) of SELECT_ERREUR_SYNTHESE. That query's
                // MAX(NumLigne) has no column here, and Taux has no counterpart in the query, so
                // whoever fills the table supplies it.
                Columns.Add("Code", typeof(string));
                Columns.Add("Libelle", typeof(string));
                Columns.Add("NbErreur", typeof(int));
                // Taux is text, so a rate is stored already formatted and sorting on it is
                // textual: "10" sorts before "9".
                Columns.Add("Taux", typeof(string));
                Columns.Add("Bloquant", typeof(bool));
            }

            public ERREUR_SYNTHESERow NewERREUR_SYNTHESERow() { return (ERREUR_SYNTHESERow)NewRow(); }
            protected override Type GetRowType() { return typeof(ERREUR_SYNTHESERow); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ERREUR_SYNTHESERow(builder); }
        }

        public class ERREUR_SYNTHESERow : DataRow
        {
            internal ERREUR_SYNTHESERow(DataRowBuilder builder) : base(builder) { }

            public string Code { get { return this["Code"] as string; } set { this["Code"] = value; } }
            public string Libelle { get { return this["Libelle"] as string; } set { this["Libelle"] = value; } }
            /// <summary>
            /// Reading NbErreur or Bloquant before they are set throws, as in ERREURRow.
            /// </summary>
            public int NbErreur { get { return (int)this["NbErreur"]; } set { this["NbErreur"] = value; } }
            public string Taux { get { return this["Taux"] as string; } set { this["Taux"] = value; } }
            public bool Bloquant { get { return (bool)this["Bloquant"]; } set { this["Bloquant"] = value; } }
        }

        #endregion

        #region FICHIER

        /// <summary>
        /// A single-column table with no key, so the same name can be added twice.
        /// </summary>
        public class FICHIERDataTable : DataTable
        {
            public FICHIERDataTable() : base("FICHIER")
            {
                Columns.Add("NomFichier", typeof(string));
            }

            public FICHIERRow NewFICHIERRow() { return (FICHIERRow)NewRow(); }
            protected override Type GetRowType() { return typeof(FICHIERRow); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new FICHIERRow(builder); }
        }

        public class FICHIERRow : DataRow
        {
            internal FICHIERRow(DataRowBuilder builder) : base(builder) { }

            public string NomFichier { get { return this["NomFichier"] as string; } set { this["NomFichier"] = value; } }
        }

        #endregion

        #region RAPPORTS

        /// <summary>
        /// Holds column headings for up to four columns per report. No relation or key is declared
        /// between RAPPORTS and DATA_RAPPORT, so nothing checks any link between their rows.
        /// </summary>
        public class RAPPORTSDataTable : DataTable
        {
            public RAPPORTSDataTable() : base("RAPPORTS")
            {
                Columns.Add("NumRapport", typeof(string));
                Columns.Add("Description", typeof(string));
                Columns.Add("Col1Nom", typeof(string));
                Columns.Add("Col2Nom", typeof(string));
                Columns.Add("Col3Nom", typeof(string));
                Columns.Add("Col4Nom", typeof(string));
            }

            public RAPPORTSRow NewRAPPORTSRow() { return (RAPPORTSRow)NewRow(); }
            protected override Type GetRowType() { return typeof(RAPPORTSRow); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new RAPPORTSRow(builder); }
        }

        public class RAPPORTSRow : DataRow
        {
            internal RAPPORTSRow(DataRowBuilder builder) : base(builder) { }

            public string NumRapport { get { return this["NumRapport"] as string; } set { this["NumRapport"] = value; } }
            public string Description { get { return this["Description"] as string; } set { this["Description"] = value; } }
            public string Col1Nom { get { return this["Col1Nom"] as string; } set { this["Col1Nom"] = value; } }
            public string Col2Nom { get { return this["Col2Nom"] as string; } set { this["Col2Nom"] = value; } }
            public string Col3Nom { get { return this["Col3Nom"] as string; } set { this["Col3Nom"] = value; } }
            public string Col4Nom { get { return this["Col4Nom"] as string; } set { this["Col4Nom"] = value; } }
        }

        #endregion

        #region DATA_RAPPORT

        public class DATA_RAPPORTDataTable : DataTable
        {
            public DATA_RAPPORTDataTable() : base("DATA_RAPPORT")
            {
                // Every value column is a string, so numbers and dates have to be formatted before
                // they are stored.
                Columns.Add("CodeRapport", typeof(string));
                Columns.Add("Col1Valeur", typeof(string));
                Columns.Add("Col2Valeur", typeof(string));
                Columns.Add("Col3Valeur", typeof(string));
                Columns.Add("Col4Valeur", typeof(string));
            }

            public DATA_RAPPORTRow NewDATA_RAPPORTRow() { return (DATA_RAPPORTRow)NewRow(); }
            protected override Type GetRowType() { return typeof(DATA_RAPPORTRow); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new DATA_RAPPORTRow(builder); }
        }

        public class DATA_RAPPORTRow : DataRow
        {
            internal DATA_RAPPORTRow(DataRowBuilder builder) : base(builder) { }

            /// <summary>
            /// All five properties read with as string, so an unset column gives null.
            /// </summary>
            public string CodeRapport { get { return this["CodeRapport"] as string; } set { this["CodeRapport"] = value; } }
            public string Col1Valeur { get { return this["Col1Valeur"] as string; } set { this["Col1Valeur"] = value; } }
            public string Col2Valeur { get { return this["Col2Valeur"] as string; } set { this["Col2Valeur"] = value; } }
            public string Col3Valeur { get { return this["Col3Valeur"] as string; } set { this["Col3Valeur"] = value; } }
            public string Col4Valeur { get { return this["Col4Valeur"] as string; } set { this["Col4Valeur"] = value; } }
        }

        #endregion
    }
}
