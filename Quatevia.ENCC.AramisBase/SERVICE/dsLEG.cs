/*
 * Typed DataSet with one table, ERREUR_LEG, whose rows hold four text columns per error line. The
 * constructor creates the table and the accessor fetches it by name. The table's row-creation
 * overrides make NewERREUR_LEGRow return a typed row, which stays detached until it is added to
 * Rows.
 */
using System;
using System.Data;

namespace Quatevia.ENCC.AramisBase.SERVICE
{
    /// <summary>
    /// DataSet typé de la synthèse des erreurs du fichier LEG.
    /// </summary>
    public class dsLEG : DataSet
    {
        public dsLEG()
        {
            DataSetName = "dsLEG";
            Tables.Add(new ERREUR_LEGDataTable());
        }

        public ERREUR_LEGDataTable ERREUR_LEG { get { return (ERREUR_LEGDataTable)Tables["ERREUR_LEG"]; } }

        public class ERREUR_LEGDataTable : DataTable
        {
            public ERREUR_LEGDataTable() : base("ERREUR_LEG")
            {
                Columns.Add("Finess", typeof(string));
                Columns.Add("TypeErreur", typeof(string));
                Columns.Add("LibErreur", typeof(string));
                // NbErreur is a string here, unlike the int NbErreur in dsControle's summary, so
                // sorting on it is textual ("12" before "3") and a count has to be converted to
                // text before it is stored.
                Columns.Add("NbErreur", typeof(string));
            }

            public ERREUR_LEGRow NewERREUR_LEGRow() { return (ERREUR_LEGRow)NewRow(); }
            protected override Type GetRowType() { return typeof(ERREUR_LEGRow); }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ERREUR_LEGRow(builder); }
        }

        public class ERREUR_LEGRow : DataRow
        {
            internal ERREUR_LEGRow(DataRowBuilder builder) : base(builder) { }

            /// <summary>
            /// Reading with as string turns an unset column into null rather than throwing.
            /// </summary>
            public string Finess { get { return this["Finess"] as string; } set { this["Finess"] = value; } }
            public string TypeErreur { get { return this["TypeErreur"] as string; } set { this["TypeErreur"] = value; } }
            public string LibErreur { get { return this["LibErreur"] as string; } set { this["LibErreur"] = value; } }
            public string NbErreur { get { return this["NbErreur"] as string; } set { this["NbErreur"] = value; } }
        }
    }
}
