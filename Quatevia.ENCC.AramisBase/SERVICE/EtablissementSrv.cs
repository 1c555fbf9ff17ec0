/*
 * Stores and reads the establishment records kept in the ETABLISSEMENT table through the shared
 * Etat.BaseMain connection, and checks FINESS numbers and M0 codes typed in by the user. Reads go
 * through RecupererLesEtablissement, which creates or extends the table as needed, then
 * TransformationEnListEtablissement and TransformationEnEtablissement, which map each row by
 * column position. Writes in Enregistrer place the fields in the same order those readers expect,
 * so the two sides must change together. Building the service fills the shared Etat.EtabEnCours
 * the first time, and each read replaces the cached _listEtablissement. Every failure reaching a
 * public method comes back wrapped in an AramisException naming the operation.
 */
using System;
using System.Collections.Generic;
using Quatevia.ENCC.AramisBase.Common;
using Quatevia.ENCC.AramisBase.DOMAINE;
using System.Text.RegularExpressions;
using System.Security.Principal;
using System.Windows.Forms;


namespace Quatevia.ENCC.AramisBase.SERVICE
{
    public class EtablissementSrv : ControlerSrv
    {
        /// <summary>
        /// Holds the list from the most recent read; both RecupererLesEtablissement and
        /// RecupererEtabEnCours overwrite it.
        /// </summary>
        private QuateviaList<Etablissement> _listEtablissement;
        private dsControle _dsControl = new dsControle();
        private int _idfichier;
        private string _nomfichier;

        #region Constructeur
        public EtablissementSrv()
        {
            // Only the first instance built while Etat.EtabEnCours is null runs the lookup; later
            // instances reuse the shared value, even if the table has changed since.
            if (Etat.EtabEnCours == null)
            {
                Etat.EtabEnCours = RecupererEtabEnCours();
            }
        }

        #endregion

        #region Propriété
        public dsControle DsControl
        {
            get
            {
                return _dsControl;
            }
        }

        public int Idfichier
        {
            get
            {
                return _idfichier;
            }

            set
            {
                _idfichier = value;
            }
        }

        public string Nomfichier
        {
            get
            {
                return _nomfichier;
            }
            set
            {
                _nomfichier = value;
            }
        }

        #endregion

        #region Methode public

        public void Enregistrer(Etablissement etab)
        {
            Enregistrer(etab, false);
        }
        /// <summary>
        /// With SelectEtabCourant set, this record becomes the only current establishment: every
        /// row's flag is cleared inside the same transaction before it is written with EtabCourant
        /// true.
        /// </summary>
        public void Enregistrer(Etablissement etab, bool SelectEtabCourant)
        {
            try
            {

                // Runs before the transaction starts, so the table exists before the insert is
                // attempted.
                CreationTableEtablissement();

                Etat.BaseMain.DemarrerTransaction();
                if (SelectEtabCourant)
                {
                    etab.EtabCourant = true;
                    Etat.BaseMain.ExecuterRequete("UPDATE ETABLISSEMENT set EtabCourant=0;");
                }

                Format Format = new Format();

                Format.ChampFormat.Add(new ChampFormat("Id", 0, 0, System.Data.DbType.Int32, etab.Id));
                Format.ChampFormat.Add(new ChampFormat("FINESS", 0, 9, System.Data.DbType.String, etab.FINESS));
                Format.ChampFormat.Add(new ChampFormat("RaisonSociale", 0, 200, System.Data.DbType.String, etab.RaisonSociale));
                Format.ChampFormat.Add(new ChampFormat("Statut", 0, 5, System.Data.DbType.String, etab.Statut));
                Format.ChampFormat.Add(new ChampFormat("EtabCourant", 0, 0, System.Data.DbType.Boolean, etab.EtabCourant));
                // Month is padded to two digits and the year follows, so month 7 gives "07" plus
                // the four year digits; TransformationEnEtablissement splits it back with
                // Substring(0,2) and Substring(2,4).
                Format.ChampFormat.Add(new ChampFormat("Periode", 0, 0, System.Data.DbType.String,etab.PeriodeMois.ToString("00")+etab.PeriodeAnnee.ToString()));
                Format.ChampFormat.Add(new ChampFormat("PeriodeTest", 0, 0, System.Data.DbType.Boolean, etab.PeriodeModeTest));
                Format.ChampFormat.Add(new ChampFormat("TypeIdentSej", 0, 0, System.Data.DbType.String, etab.IdentSej.ToString()));
                Format.ChampFormat.Add(new ChampFormat("TypeImport", 0, 0, System.Data.DbType.String, etab.TypeImportFichiers.ToString()));
                Format.ChampFormat.Add(new ChampFormat("FichierParam", 0, 0, System.Data.DbType.String, etab.FichierParam));
                Format.ChampFormat.Add(new ChampFormat("RepImportPMSI", 0, 0, System.Data.DbType.String, etab.RepImportPMSI));
                Format.ChampFormat.Add(new ChampFormat("RepSauvegarde", 0, 0, System.Data.DbType.String, etab.RepSauvegarde));
                Format.ChampFormat.Add(new ChampFormat("SignaturePmsi", 0, 0, System.Data.DbType.String, etab.SignaturePmsi));
                Format.ChampFormat.Add(new ChampFormat("Annee", 0, 0, System.Data.DbType.String, etab.Annee));
                Format.ChampFormat.Add(new ChampFormat("ParticipationEnc", 0, 0, System.Data.DbType.Boolean, etab.ParticipationEnc));

                // A false return is turned into an exception so the catch below rolls back the
                // flag reset as well.
                if (!Etat.BaseMain.Insertion(Requete.INSERTION_ETABLISSEMENT, Format))
                {
                    throw new Exception(string.Format(Message.ERREUR_INSERTION_TABLE, Requete.INSERTION_ETABLISSEMENT));
                }
                Etat.BaseMain.ValiderTransaction();
            }
            catch (Exception ex)
            {
                // Rolls back before rethrowing so a failed save leaves no half-cleared EtabCourant
                // flags.
                Etat.BaseMain.AnnulerTransaction();
                throw new AramisException(ex, "Enregistrer Etablissement");
            }
        }

        public QuateviaList<Etablissement> RecupererLesEtablissement()
        {
            try
            {

                _listEtablissement = new QuateviaList<Etablissement>();

                // A missing table is created empty; an existing one is checked for the TypeImport
                // column instead.
                if(!Etat.BaseMain.VerificationTableExist(Requete.TABLE_ETABLISSEMENT))
                {
                    Etat.BaseMain.CreationNouvelleTable(Requete.CREATION_TABLE_ETABLISSEMENT);
                }
                // vérification que le champs TypeImport est bien présent dans la table si non on l'ajoutte
                else if (Etat.BaseMain.SelectionScalar(
                    "SELECT * FROM sqlite_master WHERE type='table' AND name='ETABLISSEMENT' and SQL like '%TypeImport%';") 
                    == null)
                {
                    Etat.BaseMain.ExecuterRequete("alter table ETABLISSEMENT add column TypeImport varchar(20);");
                }

                _listEtablissement = TransformationEnListEtablissement(Etat.BaseMain.Selection(Requete.SELECT_ETABLISSEMENT));                

            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "RecupererLesEtablissements");
            }

            return _listEtablissement;
        }

        /// <summary>
        /// Returns the first row flagged EtabCourant, otherwise the first row read, and null when
        /// the table has no rows.
        /// </summary>
        public Etablissement RecupererEtabEnCours()
        {          

            Etablissement etab = null;

            try
            {
                _listEtablissement = RecupererLesEtablissement();

                foreach (Etablissement item in _listEtablissement)
                {
                    if (item.EtabCourant)
                    {
                        etab = item;
                        break;
                    }
                }

                // si aucun établissement en cours
                if (etab == null && _listEtablissement.Count > 0)
                {
                    etab = _listEtablissement[0];
                }
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "RecupererIdentEnCours");
            }

            return etab;
        }

        public void SupprimerEtablissement(Etablissement etab)
        {
            try
            {
                if (Etat.BaseMain.VerificationTableExist(Requete.TABLE_ETABLISSEMENT))
                {
                    // Rows are matched on FINESS and Annee; single quotes in both are doubled
                    // before being placed in the query text. When the table does not exist nothing
                    // is deleted and no error is raised.
                    if (!Etat.BaseMain.ExecuterRequete(string.Format(Requete.DELETE_ETABLISSEMENT, EchapperSql(etab.FINESS), EchapperSql(etab.Annee))))
                    {
                        throw new Exception("Erreur sur la suppression de l'établissement " + etab.FINESS);
                    }
                }

            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "SupprimerEtablissement");
            }
        }
        #endregion

        #region Methode privee

        /// <summary>
        /// Doubles each single quote so a value such as O'Brien is written as O''Brien inside a
        /// quoted SQL literal; null stays null.
        /// </summary>
        private static string EchapperSql(string valeur)
        {
            return valeur == null ? null : valeur.Replace("'", "''");
        }

        /// <summary>
        /// Reads the row by position, indices 0 to 14, in the same order Enregistrer writes the
        /// fields; a Statut, identifier type or import type text matching no enum name leaves that
        /// property at its default.
        /// </summary>
        private Etablissement TransformationEnEtablissement(List<object> list)
        {
            Etablissement etab = null;
            try
            {
                etab = new Etablissement();
                etab.Id = Convert.ToInt32(list[0]);
                etab.FINESS = list[1].ToString();
                etab.RaisonSociale = list[2].ToString();

                if (list[3].ToString() == Statut.dgf.ToString())
                {
                    etab.Statut = Statut.dgf;
                }
                else if (list[3].ToString() == Statut.oqn.ToString())
                {
                    etab.Statut = Statut.oqn;
                }

                etab.EtabCourant = list[4] != Convert.DBNull ? Convert.ToBoolean(list[4]) : false;
                string periode = list[5] != Convert.DBNull ? Convert.ToString(list[5]) : "";

                if (!string.IsNullOrEmpty(periode))
                {
                    // A period string that is too short or not numeric is ignored, leaving
                    // PeriodeMois and PeriodeAnnee unset rather than failing the whole row.
                    try{
                    etab.PeriodeMois = Convert.ToInt32(periode.Substring(0,2));
                    etab.PeriodeAnnee = Convert.ToInt32(periode.Substring(2,4));
                }catch { }
                
                }

                // Unlike EtabCourant, a null test flag stays null instead of becoming false.
                etab.PeriodeModeTest = !list[6].Equals(Convert.DBNull) ? Convert.ToBoolean(list[6]) : (bool?)null;

                if (list[7].ToString() == TypeIdentSejour.NumAdminPMSI.ToString())
                {
                    etab.IdentSej = TypeIdentSejour.NumAdminPMSI;
                }
                else if (list[7].ToString() == TypeIdentSejour.NumSejInterne.ToString())
                {
                    etab.IdentSej = TypeIdentSejour.NumSejInterne;
                }
                else if (list[7].ToString() == TypeIdentSejour.NumSejourPMSI.ToString())
                {
                    etab.IdentSej = TypeIdentSejour.NumSejourPMSI;
                }

                // On a row whose TypeImport column was just added the value is DBNull, whose text
                // is empty, so neither branch matches and the default import type is kept.
                if (list[8].ToString()==TypeImport.Fichier.ToString())
                {
                    etab.TypeImportFichiers = TypeImport.Fichier;                    
                }
                else if (list[8].ToString() == TypeImport.Dossier.ToString())
                {
                    etab.TypeImportFichiers = TypeImport.Dossier;
                }

                etab.FichierParam = Convert.ToString(list[9]);
                etab.RepImportPMSI = Convert.ToString(list[10]);
                etab.RepSauvegarde = Convert.ToString(list[11]);
                etab.SignaturePmsi = Convert.ToString(list[12]);

                etab.Annee = Convert.ToString(list[13]);
                etab.ParticipationEnc = list[14] != Convert.DBNull ? Convert.ToBoolean(list[14]) : false;

            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "TransformationEnEtablissement");
            }

            return etab;
        }

        /// <summary>
        /// Keeps the row order of the query; the first row that fails to convert aborts the whole
        /// list.
        /// </summary>
        private QuateviaList<Etablissement> TransformationEnListEtablissement(List<List<object>> list)
        {
            QuateviaList<Etablissement> QuateviaListEtablissement = new QuateviaList<Etablissement>();
            try
            {
                foreach (List<object> item in list)
                {
                    Etablissement etab = TransformationEnEtablissement(item);
                    QuateviaListEtablissement.Add(etab);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return QuateviaListEtablissement;
        }

        private void CreationTableEtablissement()
        {
            try
            {
                if (!Etat.BaseMain.VerificationTableExist(Requete.TABLE_ETABLISSEMENT))
                {
                    if (!Etat.BaseMain.CreationNouvelleTable(Requete.CREATION_TABLE_ETABLISSEMENT))
                    {
                        throw new Exception(string.Format(Message.ERREUR_CREATION_TABLE, Requete.TABLE_ETABLISSEMENT));
                    }
                }
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "CreationTableEtablissement");
            }
        }
        #endregion

        /// <summary>
        /// Returns true when the nine-character number passes the format and key checks, or when a
        /// flagged test account accepts it anyway.
        /// </summary>
        public  static bool VerifFiness(string Finess)
        {
            bool Err = false;
            int CleFiness = 0;

            // The first two characters are either digits or "2A"/"2B", followed by seven digits;
            // the ninth character is the check digit.
            if (Finess.Length != 9
                || !Regex.IsMatch(Finess, @"^(\d{2}|[2][AB])\d{7}$")) //2 vérif du format
            {
                Err = true;
            }
            else
            {
                if (!int.TryParse(Finess.Substring(8, 1), out CleFiness)
                    || CalcCleFiness(Finess.Substring(0, 8)) != CleFiness)//3 vérif de la clé
                {
                    Err = true;
                }                
            }
            // Only on a failed nine-character number and only when the Windows account name,
            // upper-cased, starts with the fixed prefix does a Yes/No dialog appear; answering Yes
            // accepts the number.
            if (Err && Finess.Length == 9 && WindowsIdentity.GetCurrent().Name.ToUpper().StartsWith(@"QUATEVIA") // poste quatevia test
                    && MessageBox.Show(" **  MESSAGE SPECIAL QUE SI POSTE QUATEVIA :\n\n Le finess saisie n'est pas valide, voulez vous continuez pour vos test ?", "Finess invalide"
                            ,MessageBoxButtons.YesNo)==DialogResult.Yes)
                {
                    Err = false;
                }

            return !Err;
        }
        /// <summary>
        /// Computes the check digit from the first eight characters: odd positions are added as
        /// they are, even positions are doubled and the digits of the product added. For 12345678
        /// the odd positions give 1+3+5+7=16 and the even ones 4+8+(1+2)+(1+6)=22, total 38, so the
        /// key is 10-8=2.
        /// </summary>
        private static int CalcCleFiness(string NFiness)
        {
            int ctrlKey, CptTemp;
            ctrlKey = CptTemp = 0;

            // Turns "2A" into "21" and "2B" into "22" so every character can be read as a digit.
            NFiness = NFiness.Replace("A", "1").Replace("B", "2");

            for (int i = 1; i < 9; i++)
            {
                if (i % 2 == 0)
                {
                    CptTemp = Convert.ToInt32(NFiness[i - 1].ToString()) * 2;
                    ctrlKey += (CptTemp / 10) + (CptTemp % 10);
                }
                else
                {
                    ctrlKey += Convert.ToInt32(NFiness[i - 1].ToString());
                }
            }
            ctrlKey = 10 - (ctrlKey % 10);
            // A total ending in 0 would give 10, which is folded back to the single digit 0.
            if (ctrlKey == 10) ctrlKey = 0;
            return ctrlKey;
        }

        /// <summary>
        /// Recomputes the expected code from the archive signature via ImporterSrv.CalculerCodeM0
        /// and compares it to the typed code ignoring case, so "ab12" matches "AB12".
        /// </summary>
        public static bool VerifierCodeM0(string CodeSaisi,string signatureArchive)
        {
            try
            {
                bool Ok = false;
                string CodeM0 = ImporterSrv.CalculerCodeM0(signatureArchive);

                StringComparer comparer = StringComparer.OrdinalIgnoreCase;

                Ok = comparer.Compare(CodeSaisi, CodeM0) == 0; 

                // On a mismatch, the same account-name prefix check and Yes/No dialog as in
                // VerifFiness can accept the code anyway.
                if (!Ok && WindowsIdentity.GetCurrent().Name.ToUpper().StartsWith(@"QUATEVIA") // poste quatevia test
                    && MessageBox.Show(" **  MESSAGE SPECIAL QUE SI POSTE QUATEVIA :\n\n Le code M0 n'est pas valide, voulez vous continuez pour vos test"
                        ,"M0 invalide"
                        ,MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    Ok = true;
                }

                return Ok;
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "VerifierCodeM0");
            }

        }

    }
}
