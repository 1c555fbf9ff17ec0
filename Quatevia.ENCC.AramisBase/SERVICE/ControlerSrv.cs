/*
 * Validates the lines and fields of imported files and gathers the findings in a dsControle
 * dataset, which is then saved and exported as CSV. Each boolean control method tests one rule.
 * When the rule fails, it stores the offending value in a shared error field, and it wraps
 * unexpected exceptions in AramisException. Callers record each failure with
 * AjouterErreurDsControl, which also keeps the blocking and non-blocking counters of the file
 * under control, and they attach extra tables with AjouterRapportDsControl. EnregistrerDsControl
 * writes the detail file, replaces the stored errors for that file and rebuilds the synthesis
 * table, and GenererCSVStandard can then export that table together with the reports.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Linq;
using System.Text;
using Quatevia.ENCC.AramisBase.Common;
using Quatevia.ENCC.AramisBase.ISERVICE;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.COMMON;
using System.Xml;

namespace Quatevia.ENCC.AramisBase.SERVICE
{
    /// <summary>
    /// Méthodes permettant le controler les données des fichiers importés. 
    /// </summary>
    public class ControlerSrv : IControlerSrv
    {
        /// <summary>
        /// Thrown from AjouterErreurDsControl when the user declines to continue after the error
        /// cap is reached, so callers can tell a cancelled import apart from other failures.
        /// </summary>
        public class AnnulationImportException : Exception
        {
            public AnnulationImportException(string message)
                : base(message)
            { }
        }

        private int _nbligne;
        /// <summary>
        /// Holds the value or line that made the most recent control fail; each control method
        /// overwrites it on failure and leaves it unchanged on success.
        /// </summary>
        private string _erreur;
        /// <summary>
        /// When true, the detail error file written by EnregistrerDsControl includes the NomFichier
        /// column in both its header and its rows.
        /// </summary>
        public bool ImportMultiFichiers;
        /// <summary>
        /// Its Name fills the NomFichier column of each error row added by AjouterErreurDsControl;
        /// when it is null that column is left empty.
        /// </summary>
        private FileInfo _nomFichierImport;
        /// <summary>
        /// French culture used by ControlerDate for its exact date parses.
        /// </summary>
        private CultureInfo _cultureInfoFR = new CultureInfo("fr-FR");
        /// <summary>
        /// Read from the current establishment when the instance is built. EnregistrerDsControl
        /// appends the detail file name directly to it with no separator, so the value needs its
        /// own trailing separator.
        /// </summary>
        private string _repTravailFichiers = Etat.EtabEnCours.CheminFichiers; 

        #region Accesseurs 
        /// <summary>
        /// Accède au nombre de ligne
        /// </summary>
        public int Nbligne
        {
            get { return _nbligne; }
            set { _nbligne = value; }
        }

        public string RepTravailFichiers
        {
            get { return _repTravailFichiers; }
            set { _repTravailFichiers = value; }
        }

        public FileInfo NomFichierImportEnCours
        {
            get { return _nomFichierImport; }
            set { _nomFichierImport = value; }
        }
        #endregion Accesseurs 

        #region Méthodes de contrôle
        /// <summary>
        /// Contrôle si la ligne correspondant au fichier importe le bon nombre de caractère.
        /// </summary>
        /// <param name="ligne"></param>
        /// <returns></returns>
        public bool controleformat(string ligne, int longueur) 
        {
            bool resultat = true;
            try
            {
                // The comparison is exact, so a line one character shorter or longer than the
                // expected length fails. A null line throws and is wrapped in AramisException.
                if (ligne.Length != longueur)
                {
                    _erreur = ligne;
                    resultat = false;
                }	 
            }
            catch (Exception ex )
            {
                throw new AramisException(ex , "controleformat" );
            }
            return resultat;
        }

        /// <summary>
        /// Contrôle si le délimiteur ';' est présent dans la ligne.
        /// </summary>
        /// <param name="ligne"></param>
        /// <returns></returns>
        public bool controledelimiteur(string ligne)
        {
            bool resultat = true;
            try
            {
                // Only checks that at least one ';' exists somewhere in the line; counting the
                // fields is left to controleNombreChamp.
                if (ligne.IndexOf(";") < 0)
                {
                    _erreur = ligne;
                    resultat = false;
                }	 
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "controledelimiteur");
            }
            return resultat;
        }

        /// <summary>
        /// Contrôle le nombre de champs de la ligne.
        /// </summary>
        /// <param name="ligne"></param>
        /// <param name="nombrechamp"></param>
        /// <returns></returns>
        public bool controleNombreChamp(string ligne, int nombrechamp)
        {
            bool resultat = true;
            try
            {
                string[] tableau;
                // Split returns one more element than there are delimiters, so "a;b;c" gives 3 and
                // "a;b;" also gives 3, with an empty last field.
                tableau = ligne.Split(';');

                if (tableau.Length != nombrechamp)
                {
                    _erreur = ligne;
                    resultat = false;
                }
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "controleNombreChamp");
            }
            return resultat;
        }

        /// <summary>
        /// Contrôle le champ entré en parametre sur le type entier, décimal, date.
        /// </summary>
        /// <param name="champ"></param>
        /// <returns></returns>
        public bool controlechamp(ChampFormat champ)
        {
            bool resultat = true;
            try
            {
                // Regex.IsMatch succeeds on a match anywhere in the value, so the pattern in
                // Controle must carry its own anchors to check the whole field.
                if (!(Regex.IsMatch(champ.Valeur.ToString(), champ.Controle)))
                {
                    _erreur = champ.Valeur.ToString();
                    resultat = false;
                }
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "controlechamp");
            }
            return resultat;
        }

        /// <summary>
        /// Contrôle tous les champs du format sur la ligne entrée en parametre.
        /// </summary>
        /// <param name="format"></param>
        /// <param name="ligne"></param>
        /// <returns></returns>
        public bool controletousChamps(Format format, string ligne)
        {
            bool resultat = true;
            try
            {
                // Every field is checked even after one fails, so the result stays false once any
                // field fails and _erreur holds the whole line.
                foreach (ChampFormat champ in format.ChampFormat)
                {
                    // Position is a zero-based offset into the fixed-width line. A field that runs
                    // past the end makes Substring throw, which surfaces as an AramisException
                    // rather than a false result.
                    if (!(Regex.IsMatch(ligne.Substring(champ.Position, champ.Longueur), champ.Controle)))
                    {
                        _erreur = ligne;
                        resultat = false;                     
                    }
                }
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "controletousChamps");
            }
            return resultat;
        }

        /// <summary>
        /// Contrôle le champ ds sur le type date.
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public bool controlDate(string date)
        {
            bool resultat = false;
            try
            {
                try
                {
                    // Only the trimmed length is tested; any other length returns false without
                    // setting _erreur.
                    if (date.Trim().Length == 8)
                    {
                        // The eight characters are read as ddMMyyyy and rebuilt as dd/MM/yyyy,
                        // then parsed with DateTime.Parse under the current culture; a parse
                        // failure is caught below and gives false.
                        DateTime varDate = DateTime.Parse(date.Substring(0, 2) + "/" + date.Substring(2, 2) + "/" + date.Substring(4, 4));
                        resultat = true;
                    }
                }
                catch
                {
                    _erreur = date;
                    resultat = false;
                }
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "controlDate");
            }
            return resultat;
        }

        /// <summary>
        /// Contrôle le champ sur le type date.
        /// </summary>
        /// <param name="dateContrl">dateContrl.Length = 8 -> ddMMyyyy, Contains("/") -> d/M/yyyy, Contains("-") -> d-M-yyyy</param>
        /// <returns></returns>
        public bool ControlerDate(string dateContrl, ref DateTime dateRetour)
        {
            try
            {
                // An empty string is accepted: the method returns true and leaves dateRetour as
                // the caller passed it. A null value passes this test, then fails on Trim and
                // surfaces as AramisException.
                if (dateContrl != String.Empty)
                {
                    dateRetour = new DateTime();
                    dateContrl = dateContrl.Trim();

                    // Length is tested before the separators, so an eight-character slash form
                    // such as d/M/yyyy with a one-digit day and month is only tried as ddMMyyyy,
                    // and it fails.
                    if (dateContrl.Length == 8)
                    {
                        if (!DateTime.TryParseExact(dateContrl, "ddMMyyyy", _cultureInfoFR, System.Globalization.DateTimeStyles.None, out dateRetour))
                            return false;
                    }
                    else if (dateContrl.Contains("/"))
                    {
                        // The pattern d/M/yyyy accepts a day and month of one or two digits but
                        // needs a four-digit year; the dash branch below follows the same rule.
                        if (!DateTime.TryParseExact(dateContrl, "d/M/yyyy", _cultureInfoFR, System.Globalization.DateTimeStyles.None, out dateRetour))
                            return false;
                    }
                    else if (dateContrl.Contains("-"))
                    {
                        if (!DateTime.TryParseExact(dateContrl, "d-M-yyyy", _cultureInfoFR, System.Globalization.DateTimeStyles.None, out dateRetour))
                            return false;
                    }
                    else
                        return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "ControlerDate");
            }
        }
        /// <summary>
        /// Accepts a comma or a dot as the decimal mark: the comma is turned into a dot before an
        /// invariant-culture parse, so "12,50" gives 12.50. On failure the result is false,
        /// TryParse sets valeur to 0, and _erreur is not set. A null value throws on Replace and is
        /// wrapped.
        /// </summary>
        public bool controlDecimal(string champ, ref decimal valeur)
        {
            bool resultat = false;
            try
            {
                // Because every comma becomes a dot, a value that uses a comma as thousands
                // separator, such as "1,234.5", becomes "1.234.5" and fails.
                champ = champ.Replace(",", ".");

                if (decimal.TryParse(champ, NumberStyles.Number, CultureInfo.InvariantCulture, out valeur))
                    resultat = true;
            }
            catch (Exception ex)
            {
                _erreur = champ;
                throw new AramisException(ex, "controlDecimal");
            }
            return resultat;
        }

        /// <summary>
        /// Same parse as controlDecimal, except that when videAutorise is set an empty string is
        /// read as 0 and passes; a null value is not treated as empty.
        /// </summary>
        public bool ControlerDecimal(string champ, ref decimal valeur, bool videAutorise)
        {
            bool resultat = false;
            try
            {
                if (videAutorise && champ == "")
                    champ = "0";

                champ = champ.Replace(",", ".");

                if (decimal.TryParse(champ, NumberStyles.Number, CultureInfo.InvariantCulture, out valeur))
                    resultat = true;
            }
            catch (Exception ex)
            {
                _erreur = champ;
                throw new AramisException(ex, "ControlerDecimal");
            }

            return resultat;
        }

        /// <summary>
        /// Contrôle le champ entré en parametre sur le type entier.
        /// </summary>
        /// <param name="champ"></param>
        /// <returns></returns>
        public bool controlInteger(string champ)
        {
            bool resultat = false;
            try
            {
                try
                {
                    // Parsed into a long under the current culture, so values outside the 64-bit
                    // range or with a decimal part fail. Convert.ToInt64 returns 0 for a null
                    // string, so null passes.
                    long varInt = Convert.ToInt64(champ);
                    resultat = true;
                }
                catch
                {
                    _erreur = champ;
                    resultat = false;
                }
            }
            catch (Exception ex)
            {
                _erreur = champ;
                throw new AramisException(ex, "controlInteger");
            }
            return resultat;
        }

        public bool controlFormatSa(string Sa)
        {
            bool resultat = true;
            try
            {
                // Any dot anywhere in the value makes it fail; a null value throws and is wrapped.
                if (Sa.Contains("."))
                {
                    _erreur = Sa;
                    resultat = false;
                }	 
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "controlFormatSa");
            }
            return resultat;
        }

        /// <summary>
        /// Contrôle si le champ n'est pas nul.
        /// </summary>
        /// <param name="Champ"></param>
        /// <returns></returns>
        public bool controlChampNonNull(string Champ)
        {
            bool resultat = true;
            try
            {
                // An empty string fails as well as null, and _erreur then holds that null or empty
                // value.
                if (string.IsNullOrEmpty(Champ))
                {
                    _erreur = Champ;
                    resultat = false;
                }
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "controlChampNonNull");
            }
            return resultat;
        }
        #endregion Méthodes de contrôle

        #region Méthodes génériques
        /// <summary>
        /// Appends one error row and counts it on FichierEnControl. Once the table passes the cap,
        /// rows are no longer stored, but the blocking and non-blocking counters still grow on
        /// every call. The totals stay complete while the detail is cut short.
        /// </summary>
        public void AjouterErreurDsControl(ref dsControle dsctrl, string CodeControle, string LibControle, string LigneEnErreur, bool Bloquant, int numligne)
        {
            try
            {
                // The row count is checked before adding, so up to 650001 rows can be stored;
                // after that, later calls add no rows.
                if (dsctrl.ERREUR.Rows.Count <= 650000)
                {
                    dsControle.ERREURRow dsCtrlErreurRow = dsctrl.ERREUR.NewERREURRow();
                    dsCtrlErreurRow.CodeControle = CodeControle;
                    dsCtrlErreurRow.NomControle = LibControle;
                    try
                    {
                        // VerifyXmlChars throws when the text holds characters that XML does not
                        // allow, and the line is then replaced by a fixed message instead of being
                        // stored.
                        LigneEnErreur = XmlConvert.VerifyXmlChars(LigneEnErreur);
                    }
                    catch 
                    {
                        LigneEnErreur = "La ligne en erreur contient des caractères invalides";
                    }
                    // The stored text is wrapped in double quotes, and these quotes also appear in
                    // the detail file written later.
                    dsCtrlErreurRow.Erreur = "\"" + LigneEnErreur + "\"";
                    dsCtrlErreurRow.Bloquant = Bloquant;
                    dsCtrlErreurRow.NomFichier = _nomFichierImport != null ? _nomFichierImport.Name : "";
                    dsCtrlErreurRow.NumeroLigne = numligne;
                    dsctrl.ERREUR.Rows.Add(dsCtrlErreurRow);

                    // The prompt fires once, on the call whose row brings the table to exactly
                    // this size.
                    if (dsctrl.ERREUR.Rows.Count == 650000)
                    {
                        if (!MessageEnc.MessageAsk("Import", "Le fichier contient plus de 65000 erreurs.\n\nVoulez vous poursuivre l'import ?\n\nNb : Les erreurs supplémentaires ne seront pas affichées dans le rapport des erreurs."))
                        {
                            // On refusal, a blocking marker row with line number -1 is added
                            // before throwing; the -1 makes EnregistrerDsControl leave the line
                            // number empty in the detail file. The counters are not incremented
                            // for this call because the throw comes first.
                            dsCtrlErreurRow = dsctrl.ERREUR.NewERREURRow();
                            dsCtrlErreurRow.CodeControle = "";
                            dsCtrlErreurRow.NomControle = "Import interrompu";
                            dsCtrlErreurRow.Erreur = "Import interrompu par l'utilisateur";
                            dsCtrlErreurRow.Bloquant = true;
                            dsCtrlErreurRow.NumeroLigne = -1;
                            dsctrl.ERREUR.Rows.Add(dsCtrlErreurRow);
                            throw new AnnulationImportException("Import annulé.");
                        }
                    }
                }

                if (Bloquant)
                    dsctrl.FichierEnControl.NbErreurB++;
                else
                    dsctrl.FichierEnControl.NbErreurNB++;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Copies a report table into RAPPORTS and DATA_RAPPORT, keeping only its first four
        /// columns. The report needs at least one column, otherwise Columns[0] throws and is
        /// wrapped. Each data row carries NumRapport as CodeRapport, which is the key
        /// GenererCSVStandard filters on to find the rows of a report.
        /// </summary>
        public void AjouterRapportDsControl(ref dsControle dsctrl, Rapport rapport)
        {
            try
            {
                dsControle.RAPPORTSRow dsCtrlRow = dsctrl.RAPPORTS.NewRAPPORTSRow();
                dsCtrlRow.NumRapport = rapport.NumRapport;
                dsCtrlRow.Description = rapport.Description;
                dsCtrlRow.Col1Nom = rapport.DonneesRapport.Columns[0].Caption;
                if (rapport.DonneesRapport.Columns.Count > 1)
                    dsCtrlRow.Col2Nom = rapport.DonneesRapport.Columns[1].Caption;
                if (rapport.DonneesRapport.Columns.Count > 2)
                    dsCtrlRow.Col3Nom = rapport.DonneesRapport.Columns[2].Caption;
                if (rapport.DonneesRapport.Columns.Count > 3)
                    dsCtrlRow.Col4Nom = rapport.DonneesRapport.Columns[3].Caption;
                
                dsctrl.RAPPORTS.Rows.Add(dsCtrlRow);

                foreach (DataRow dr in rapport.DonneesRapport.Rows)
                {
                    dsControle.DATA_RAPPORTRow drData = dsctrl.DATA_RAPPORT.NewDATA_RAPPORTRow();
                    drData.CodeRapport = rapport.NumRapport;
                    // Values are stored as text through ToString, so a DBNull cell becomes an
                    // empty string.
                    drData.Col1Valeur = dr[0].ToString();
                    if (rapport.DonneesRapport.Columns.Count > 1)
                        drData.Col2Valeur = dr[1].ToString();
                    if (rapport.DonneesRapport.Columns.Count > 2)
                        drData.Col3Valeur = dr[2].ToString();
                    if (rapport.DonneesRapport.Columns.Count > 3)
                        drData.Col4Valeur = dr[3].ToString();
                    dsctrl.DATA_RAPPORT.Rows.Add(drData);
                }
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "AjouterRapportDsControl");
            }
        }

        /// <summary>
        /// Appel EnregistrerDsControl avec mise à jour de la table des fichiers.
        /// </summary>
        public void EnregistrerDsControl(dsControle dsctrl, bool erreursBloquantes, int nbLigneFichier, string nomfichierDetail)
        {
            // Passes majTableFichier as true, so calls through this overload also refresh the
            // import table entry.
            this.EnregistrerDsControl(dsctrl, erreursBloquantes, nbLigneFichier, nomfichierDetail, true);
        }

        public void EnregistrerDsControl(dsControle dsctrl, bool erreursBloquantes, int nbLigneFichier, string nomfichierDetail, bool majTableFichier)
        {
            try
            {
                // Nothing is saved when the path names neither an existing file nor an existing
                // directory. The exception is one of three fixed labels used for controls that
                // have no source file.
                if (!File.Exists(dsctrl.FichierEnControl.CheminFichier) && !Directory.Exists(dsctrl.FichierEnControl.CheminFichier) && dsctrl.FichierEnControl.CheminFichier != "SAISIE MANUELLE DES UM-SA" && dsctrl.FichierEnControl.CheminFichier != "ControleDoublonSejour" && dsctrl.FichierEnControl.CheminFichier != "ControleUmNull")
                    return;

                if (string.IsNullOrEmpty(dsctrl.FichierEnControl.CheminFichier))
                    throw new Exception("Nom de fichier non renseigné");

                if (dsctrl.FichierEnControl.Id < 0)
                    throw new Exception("Id de fichier non renseigné");
                    
                // Records the file with its line count and both counters; the file is marked valid
                // only when erreursBloquantes is false.
                if (majTableFichier)
                {
                    FichierImportSrv fichierSrv = new FichierImportSrv();
                    fichierSrv.EnregistrerFichierImporter(dsctrl.FichierEnControl.Id, dsctrl.FichierEnControl.CheminFichier, !erreursBloquantes, nbLigneFichier, dsctrl.FichierEnControl.NbErreurB, dsctrl.FichierEnControl.NbErreurNB);
                }

                ErreurSrv erreurSrv = new ErreurSrv();
                // Stored errors for this file id are deleted before the new ones are saved, so
                // saving the same control twice does not duplicate them.
                erreurSrv.SupprimerErreurParIdFichier(dsctrl.FichierEnControl.Id);

                List<Erreur> listErreur = new List<Erreur>();

                StreamWriter writer = null;
                try
                {
                    if (!Directory.Exists(_repTravailFichiers))
                        Directory.CreateDirectory(_repTravailFichiers);

                    // The detail file is overwritten, not appended, and is written in the system
                    // default encoding. If it is open elsewhere, the IOException becomes the
                    // message asking the user to close the reports.
                    writer = new StreamWriter(_repTravailFichiers + nomfichierDetail, false, Encoding.Default);

                    string Enreg = "";
                    foreach (DataColumn dc in dsctrl.ERREUR.Columns)
                    {
                        // The header takes the captions of ERREUR in column order and keeps a
                        // trailing ';'; NomFichier is left out unless several files are imported.
                        if ((dc.ColumnName != "NomFichier") || (ImportMultiFichiers == true))
                            Enreg = Enreg + dc.Caption + ";";
                    }

                    writer.WriteLine(Enreg);

                    foreach (DataRow dataRow in dsctrl.ERREUR.Rows)
                    {
                        // Columns are read by position, so the ERREUR table must keep this order:
                        // code, label, line text, blocking flag, file name, line number.
                        Erreur Err = new Erreur();
                        Err.Code = dataRow[0].ToString();
                        Err.Libelle = dataRow[1].ToString();
                        Err.Ligne = dataRow[2].ToString();
                        Err.Bloquant = Convert.ToBoolean(dataRow[3]);
                        Err.NomFichier = dataRow[4].ToString();
                        Err.NumLigne = Convert.ToInt32(dataRow[5]);
                        Err.IDFichier = dsctrl.FichierEnControl.Id;

                        string Bloquant = "Oui";
                        if (Err.Bloquant == false) Bloquant = "Non";

                        // A negative line number, such as the -1 of the cancellation row, is
                        // written as an empty field.
                        Enreg = Err.Code + ";" + Err.Libelle + ";" + Err.Ligne + ";" + Bloquant + ";" + (ImportMultiFichiers == true ? Err.NomFichier + ";" : "") + (Err.NumLigne < 0 ? "" : Err.NumLigne.ToString());
                        writer.WriteLine(Enreg);

                        listErreur.Add(Err);
                    }
                }
                finally
                {
                    // Closing in finally releases the file even when writing fails, so a later
                    // attempt can open it again.
                    if (writer != null)
                        writer.Close();
                }

                // Errors are stored only after the detail file has been fully written.
                erreurSrv.EnregistrerErreur(listErreur);

                // ajout du fichier détail dans le dataset du rapport.
                dsControle.FICHIERRow dsCtrlFichierRow = dsctrl.FICHIER.NewFICHIERRow();
                dsCtrlFichierRow.NomFichier = nomfichierDetail;
                dsctrl.FICHIER.Rows.Add(dsCtrlFichierRow);

                // The synthesis is read back through ErreurSrv for this file id rather than built
                // from the dataset. The table is cleared first so that rows from a previous call
                // do not remain.
                List<List<object>> erreurSyntheseData = erreurSrv.RecupererListeErreurSynthese(dsctrl.FichierEnControl.Id);

                dsctrl.ERREUR_SYNTHESE.Clear();
                foreach (List<Object> dataRow in erreurSyntheseData)
                {
                    // Each entry is read by position: code, label, count, blocking flag, and a
                    // fifth value that decides whether a rate is shown.
                    dsControle.ERREUR_SYNTHESERow dsCtrlErrSynthRow = dsctrl.ERREUR_SYNTHESE.NewERREUR_SYNTHESERow();
                    dsCtrlErrSynthRow.Code = Convert.ToString(dataRow[0]);
                    dsCtrlErrSynthRow.Libelle = Convert.ToString(dataRow[1]);
                    dsCtrlErrSynthRow.NbErreur = Convert.ToInt32(dataRow[2]);
                    dsCtrlErrSynthRow.Taux = "";
                    // When the fifth value is positive, the rate is the count divided by the
                    // file's line count. For example, 15 errors in 600 lines give 0.025, shown as
                    // "2.50 %" with the current culture's decimal mark. A zero nbLigneFichier
                    // makes this division throw.
                    if (Convert.ToInt32(dataRow[4]) > 0)
                    {
                        decimal tauxdec = Convert.ToDecimal(dsCtrlErrSynthRow.NbErreur) / nbLigneFichier;
                        dsCtrlErrSynthRow.Taux = (tauxdec * 100).ToString("0.00") + " %";
                    }
                    dsCtrlErrSynthRow.Bloquant = Convert.ToBoolean(dataRow[3]);
                    dsctrl.ERREUR_SYNTHESE.Rows.Add(dsCtrlErrSynthRow);
                }
            }
            catch (IOException)
            {
                throw new AramisInfoException("Fermer les rapports avant import.", "Fichier détails des erreurs");
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "AjouterRapportDsControl");
            }
        }

        /// <summary>
        /// Writes the synthesis table, then each report, as consecutive blocks in one file. The
        /// writer is created before the try, so a failure to open the file escapes without being
        /// wrapped; once the file is open, it is always flushed and closed.
        /// </summary>
        public void GenererCSVStandard(dsControle dsctrl, string nomFic)
        {
            StreamWriter writer = new StreamWriter(nomFic, false, Encoding.Default);
            try
            {
                if (dsctrl.ERREUR_SYNTHESE != null)
                {
                    string EnteteER = "\"Code erreur\";\"Libellé erreur\";\"Nombre\";\"% ligne\";\"Bloquant\"";
                    GenererTabCSV("Synthèse des erreurs", EnteteER, dsctrl.ERREUR_SYNTHESE.Select(), writer);
                }

                if (dsctrl.RAPPORTS != null)
                {
                    foreach (dsControle.RAPPORTSRow dtRapportRow in dsctrl.RAPPORTS.Rows)
                    {
                        string nomTableau = "Rapport " + dtRapportRow.NumRapport + " - " + dtRapportRow.Description;
                        string ligneEntete = "";
                        ligneEntete = dtRapportRow.Col1Nom;
                        // Positions 3 to 5 of a RAPPORTS row are tested for the second to fourth
                        // column names, so the header lists only the names that
                        // AjouterRapportDsControl filled in.
                        if (!string.IsNullOrEmpty(dtRapportRow[3].ToString()))
                            ligneEntete += ";" + dtRapportRow.Col2Nom;
                        if (!string.IsNullOrEmpty(dtRapportRow[4].ToString()))
                            ligneEntete += ";" + dtRapportRow.Col3Nom;
                        if (!string.IsNullOrEmpty(dtRapportRow[5].ToString()))
                            ligneEntete += ";" + dtRapportRow.Col4Nom;

                        // The filter quotes NumRapport as text, matching the CodeRapport value
                        // copied from it.
                        DataRow[] LignesData = dsctrl.DATA_RAPPORT.Select("CodeRapport='" + dtRapportRow.NumRapport + "'");
                        GenererTabCSV(nomTableau, ligneEntete, LignesData, writer);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "GenererCSVStandard");
            }
            finally
            {
                writer.Flush();
                writer.Close();
            }
        }

        /// <summary>
        /// Builds the header from all column captions and uses the table's name as the block title.
        /// </summary>
        private void GenererTabCSV(DataTable table, StreamWriter writer)
        {
            string ligneEntete = "";
            foreach (DataColumn dc in table.Columns)
            {
                ligneEntete += dc.Caption + ";";
            }

            GenererTabCSV(table.ToString(), ligneEntete, table.Select(), writer);
        }

        /// <summary>
        /// Writes one block: a title line, the header without its trailing ';', one line per row,
        /// then an empty line.
        /// </summary>
        private void GenererTabCSV(string nomTableau, string ligneEntete, DataRow[] lignesData, StreamWriter writer)
        {
            try
            {
                writer.WriteLine("TABLEAU : " + nomTableau);

                writer.WriteLine(ligneEntete.TrimEnd(';'));

                foreach (DataRow dr in lignesData)
                {
                    // Each row is rendered through a composite format such as "{0};{1};{2}" built
                    // from its column count, with the cell values passed as format arguments.
                    object[] newDr = new object[dr.ItemArray.Length];
                    string enreg = "";
                    for (int i = 0; i < dr.ItemArray.Length; i++)
                    {
                        // For DATA_RAPPORT the first column is skipped, so a five-column row uses
                        // "{1};{2};{3};{4}" and newDr[0] is never used. The table name is read
                        // from the first row, which always exists whenever the loop body runs.
                        if ((lignesData[0].Table.TableName == "DATA_RAPPORT") && (i == 0))
                            //Ne rien faire du premier champ du rapport qui est l'identifiant du rapport.
                        { }
                        else
                        {
                            newDr[i] = dr[i];
                            if (i != dr.ItemArray.Length - 1)
                                enreg = enreg + "{" + i + "};";
                            else
                                enreg = enreg + "{" + i + "}";

                        }
                    }
                    writer.WriteLine(string.Format(enreg, newDr));
                }
                // The blank line separates this block from the next one in the file.
                writer.WriteLine("");
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "GenererTabCSV");
            }
        }

        /// <summary>
        /// Detects a detail file held open by another program by opening it for writing; the
        /// resulting IOException becomes an information message that names the file. Opening with
        /// append set to false truncates an existing file, so a successful check leaves it empty. A
        /// file that does not exist is not checked.
        /// </summary>
        public void VerifierFichierDetailErreurOuvert(string nomFic)
        {
            StreamWriter writer = null;

            try
            {
                if (File.Exists(nomFic))
                {
                    writer = new StreamWriter(nomFic, false, Encoding.Default);
                }
            }
            catch (IOException)
            {
                throw new AramisInfoException("Veuillez fermer le fichier des détails d'erreurs : " + nomFic, "Fichier ouvert");
            }
            finally
            {
                if (writer != null)
                    writer.Close();
            }
        }

        /// <summary>
        /// Raises an information error when the path is not a file and the directory holds no files
        /// at its top level; subfolders are not searched.
        /// </summary>
        protected void RepertoireVide(string nomFic)
        {
            try
            {
                // A path that is neither an existing file nor an existing directory makes GetFiles
                // throw, and that exception is wrapped in AramisException.
                if (!File.Exists(nomFic) && new DirectoryInfo(nomFic).GetFiles().Length == 0)
                    throw new AramisInfoException("Le répertoire choisi est vide, aucun fichier à importer.", "Répertoire vide");
            }
            catch (AramisInfoException)
            {
                // The information exception is rethrown unchanged so the general handler below
                // does not wrap it.
                throw;
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "RepertoireVide");     
            }
        }
        #endregion Méthodes génériques
    }
}
