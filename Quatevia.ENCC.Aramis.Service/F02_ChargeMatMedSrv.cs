/*
 * Checks a semicolon-delimited file of medical equipment charges line by line and records each
 * format or consistency error in a control dataset. Each line carries a stay number, an expense
 * type, a start date, an end date and an amount, and its dates are checked against the presence
 * dates of the stay's RHS records. Only when no line has an error does it rebuild the ChargeMatMed
 * table, insert the valid charges and attach two summary reports of amount and day count per
 * expense type. Stored rows can be read back later as ChargeMatMed objects.
 */
using System;
using System.Collections.Generic;
using Quatevia.ENCC.AramisBase.Common;
using System.Data;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.SERVICE;
using Quatevia.ENCC.Aramis.DOMAINE;
using System.IO;
using System.Collections;
using System.Configuration;

namespace Quatevia.ENCC.Aramis.Service
{

  /// <summary>
  /// Builds on FichierEntreeSSRSrv, which supplies the shared control state (_dsControl, Nbligne,
  /// _nomRepFichiers) and the field checks and error helpers used below.
  /// </summary>
  public class F02_ChargeMatMedSrv : FichierEntreeSSRSrv
  {
    #region Variables de classe

    /// <summary>
    /// Holds only the charges whose lines passed every check in the last ControleFichier call, and
    /// ListChargeMatMed returns it directly.
    /// </summary>
    private List<ChargeMatMed> _lstChargeMatMed = new List<ChargeMatMed>();

    #endregion Variables de classe


    #region Propriétés
    /// <summary>
    /// Liste de charges de matériel medical
    /// </summary>
    public List<ChargeMatMed> ListChargeMatMed
    {
      get { return _lstChargeMatMed; }
    }

    #endregion Propriétés


    #region Methodes
    #region LectureFichier
    /// <summary>
    /// Fonction de controle du fichier entree F2.txt
    /// </summary>
    /// <param name="nomfichier"></param>
    /// <returns></returns>
    public dsControle ControleFichier(string nomfichier)
    {
      // The reader starts as null so the finally block can tell whether the file was ever opened
      // before closing it.
      StreamReader sFile = null;
      bool isCtrlerPresenceErreur = false;
      _dsControl = new dsControle();

      _dsControl.FichierEnControl = new FichierImport(TypeFichierImport.ChargeMatMed, nomfichier);

      RHSSrv rhsSrv = new RHSSrv();
      // Reset on each call so charges from an earlier control are not carried into this one.
      _lstChargeMatMed = new List<ChargeMatMed>();

      // The report file name comes from the RAPPORT_CHARGE_MATMED app setting with ".csv"
      // appended, and the finally block passes it to EnregistrerDsControl.
      string nomFichierSortie = ConfigurationManager.AppSettings["RAPPORT_CHARGE_MATMED"] + ".csv";

      VerifierFichierDetailErreurOuvert(_nomRepFichiers + nomFichierSortie);
      try
      {
        string chaine = null;
        int cptligne = 0;
        bool isErreurFormatLigne = false;
        sFile = new StreamReader(nomfichier);
        //Création dictionnaire raports
        ArrayList arrDepense = new ArrayList(new string[] { "1", "2", "3", "4" });
        ArrayList arrLibDepense = new ArrayList(new string[] { "1 - Matériel médical loué - liste traceurs", "2 - Matériel médical acheté ou en crédit bail - liste traceurs", "3 - Matériel médical loué", "4 - Matériel médical loué acheté ou en crédit bail" });
        // Every expense code starts at zero so the += updates after validation never meet a
        // missing key. The type regex allows only codes 1 to 4.
        Dictionary<string, decimal> dicoMontant = new Dictionary<string, decimal>();
        Dictionary<string, long> dicoCpt = new Dictionary<string, long>();
        foreach (string str in arrDepense)
        {
          dicoMontant.Add(str, decimal.Zero);
          dicoCpt.Add(str, 0);
        }

        // Expected column order: stay number;expense type;start date;end date;amount.
        const int INDEXNUMSEJOUR = 0;
        const int INDEXTYPEDEPENSE = 1;
        const int INDEXDATEDEBUT = 2;
        const int INDEXDATEFIN = 3;
        const int INDEXMONTANT = 4;
        // Caches the last stay number looked up, so a run of lines for the same stay reuses lstRHS
        // and calls ObtenirListeRHS only once.
        string numSejour = "";
        var lstRHS = new List<RHS>();
        string sejourDates = "";
        DateTime dtMax = DateTime.MaxValue, dtMin = DateTime.MinValue;
        // Nbligne and cptligne count every physical line, blank ones too, so reported line numbers
        // match the file.
        Nbligne = 0;
        //Parcours du fichier de file
        while ((chaine = sFile.ReadLine()) != null)
        {
          isErreurFormatLigne = false;
          Nbligne++;
          cptligne++;
          // Whitespace-only lines are skipped: they are not validated and never set the error
          // flag.
          if (!string.IsNullOrEmpty(chaine.Trim()))
          {
            ChargeMatMed chargeMatMed = new ChargeMatMed();

            // The field count is checked only when the delimiter check passes, so a line gets at
            // most one of CG001 and CG002.
            if (!controledelimiteur(chaine))
            {
              AjouterErreurDsControl(ref _dsControl, "CG001", Controle.LIB_CG001, chaine, true, cptligne);
              isErreurFormatLigne = true;
            }
            else if (!controleNombreChamp(chaine, 5))
            {
              AjouterErreurDsControl(ref _dsControl, "CG002", Controle.LIB_CG002, chaine, true, cptligne);
              isErreurFormatLigne = true;
            }
            if (!isErreurFormatLigne)
            {
              string[] datas = chaine.Split(';');
              Utils.TransformationParametre(ref datas, ref chaine);

              //Cas où la date de début est non vide
              if (controlChampNonNull(datas[INDEXDATEDEBUT]))
              {
                DateTime dtTemp = DateTime.MinValue;
                if (!ControlerDate(datas[INDEXDATEDEBUT], ref dtTemp))
                {
                  AjouterErreurDsControl(ref _dsControl, "CG003", Controle.LIB_CG003, chaine, true, cptligne);
                  isErreurFormatLigne = true;
                }
                else
                {
                  chargeMatMed.DateDebut = dtTemp;
                }
              }
              //Cas où la date de fin est non vide
              if (controlChampNonNull(datas[INDEXDATEFIN]))
              {
                DateTime dtTemp = DateTime.MinValue;
                if (!ControlerDate(datas[INDEXDATEFIN], ref dtTemp))
                {
                  AjouterErreurDsControl(ref _dsControl, "CG003", Controle.LIB_CG003, chaine, true, cptligne);
                  isErreurFormatLigne = true;
                }
                else
                {
                  chargeMatMed.DateFin = dtTemp;
                }
              }
              //Cas où le numero de sejour est vide
              if (!controlChampNonNull(datas[INDEXNUMSEJOUR]))
              {
                AjouterErreurDsControl(ref _dsControl, "CG006", Controle.LIB_CG006, chaine, true, cptligne);
                isErreurFormatLigne = true;
              }
              else
              {
                // The stay number is compared and looked up in upper case, but it is stored
                // trimmed and not upper-cased.
                if (numSejour != datas[INDEXNUMSEJOUR].ToUpper())
                {
                  lstRHS = ObtenirListeRHS(Etat.EtabEnCours.IdentSej, datas[INDEXNUMSEJOUR].ToUpper());
                  numSejour = datas[INDEXNUMSEJOUR].ToUpper();
                }
                // With no RHS found, Identifiantsejour is never set, so the presence-date block
                // below is skipped for this line.
                if (lstRHS.Count <= 0)
                {
                  AjouterErreurDsControl(ref _dsControl, "CG007", Controle.LIB_CG007, chaine, true, cptligne);
                  isErreurFormatLigne = true;
                }
                else
                {
                  chargeMatMed.Identifiantsejour = datas[INDEXNUMSEJOUR].Trim();
                }
              }
              //Vérification du format du type de dépense
              if (!controlChampNonNull(datas[INDEXTYPEDEPENSE]))
              {
                AjouterErreurDsControl(ref _dsControl, "F2-C01", Controle.LIB_F2_C01, chaine, true, cptligne);
                isErreurFormatLigne = true;
              }
              else if (!controlechamp(new ChampFormat("", 0, 0, DbType.String, datas[INDEXTYPEDEPENSE], "^(1|2|3|4)$")))
              {
                AjouterErreurDsControl(ref _dsControl, "F2-C02", Controle.LIB_F2_C02, chaine, true, cptligne);
                isErreurFormatLigne = true;
              }
              else { chargeMatMed.TypeDepense = Convert.ToInt32(datas[INDEXTYPEDEPENSE]); }
              //Vérification de la date de début
              if (string.IsNullOrEmpty(datas[INDEXDATEDEBUT]))
              {
                AjouterErreurDsControl(ref _dsControl, "F2-C03", Controle.LIB_F2_C03, chaine, true, cptligne);
                isErreurFormatLigne = true;
              }
              //Vérification de la date de fin
              if (string.IsNullOrEmpty(datas[INDEXDATEFIN]))
              {
                AjouterErreurDsControl(ref _dsControl, "F2-C04", Controle.LIB_F2_C04, chaine, true, cptligne);
                isErreurFormatLigne = true;
              }
              //Vérification que date début <= date fin
              if (!string.IsNullOrEmpty(datas[INDEXDATEDEBUT]) && !string.IsNullOrEmpty(datas[INDEXDATEFIN]) && chargeMatMed.DateDebut > chargeMatMed.DateFin)
              {
                AjouterErreurDsControl(ref _dsControl, "F2-C05", Controle.LIB_F2_C05, chaine, true, cptligne);
                isErreurFormatLigne = true;
              }
              // Runs only for a stay that has RHS records, so lstRHS[0] below exists.
              if (controlChampNonNull(chargeMatMed.Identifiantsejour))
              {
                sejourDates = "";
                dtMax = DateTime.MaxValue; dtMin = DateTime.MinValue;
                //On récupère les dates des RHS de la liste
                for (int i = 0; i < lstRHS.Count; i++)
                {
                  // All presence strings are joined into one so each day can be found with a
                  // single substring search.
                  sejourDates += lstRHS[i].DatesPresences;

                  // Récupération de la date min : date d'entrée de la première RHS
                  if (i == 0 && lstRHS[i].DatesPresences != string.Empty)
                  {
                    // The first eight characters of the first RHS's presence string are read as
                    // yyyyMMdd to give the earliest stay date.
                    string d = lstRHS[i].DatesPresences.Substring(0, 8);
                    dtMin = new DateTime(Convert.ToInt32(d.Substring(0, 4)), Convert.ToInt32(d.Substring(4, 2)), Convert.ToInt32(d.Substring(6, 2)));
                  }

                  // Récupération de la date max : date de sortie de la dernière RHS
                  if (i == lstRHS.Count - 1 && lstRHS[i].DatesPresences != string.Empty)
                  {
                    // Splitting "D1;D2;" on ';' gives three elements with an empty last one, so
                    // dates[Length - 2] is D2, the last presence date of the last RHS.
                    string[] dates = lstRHS[i].DatesPresences.Split(';');
                    string d = dates[dates.Length - 2];
                    dtMax = new DateTime(Convert.ToInt32(d.Substring(0, 4)), Convert.ToInt32(d.Substring(4, 2)), Convert.ToInt32(d.Substring(6, 2)));
                  }
                }
                // A charge is linked to the first RHS of its stay, whatever its dates.
                chargeMatMed.IdRHSCorresp = lstRHS[0].Id;
                //Vérification de la cohérence de la date de fin de sejour
                if ((chargeMatMed.DateFin < DateTime.MaxValue) && (chargeMatMed.DateFin > dtMax))
                {
                  AjouterErreurDsControl(ref _dsControl, "F2-C06", Controle.LIB_F2_C06, chaine, true, cptligne);
                  isErreurFormatLigne = true;
                }
                //Vérification de la cohérence de la date de debut de sejour
                if ((chargeMatMed.DateDebut > DateTime.MinValue) && (chargeMatMed.DateDebut < dtMin))
                {
                  AjouterErreurDsControl(ref _dsControl, "F2-C15", Controle.LIB_F2_C15, chaine, true, cptligne);
                  isErreurFormatLigne = true;
                }
                //Vérification période utilisation niveau RPSS
                if ((chargeMatMed.DateDebut > DateTime.MinValue) && (chargeMatMed.DateFin < DateTime.MaxValue) && (chargeMatMed.DateDebut <= chargeMatMed.DateFin))
                {
                  bool isdate = false;
                  // Tries every day of the charge period until one appears in the joined presence
                  // dates. A period from day 3 to day 5 passes if day 3, 4 or 5 was a presence
                  // day, and the loop stops at the first hit.
                  for (DateTime dt = chargeMatMed.DateDebut; dt <= chargeMatMed.DateFin; dt = dt.AddDays(1))
                  {
                    if (sejourDates.IndexOf(dt.ToString("yyyyMMdd")) >= 0)
                    {
                      isdate = true;
                      break;
                    }
                  }
                  //Cas où la date de debut et de fin ne correspondent à aucune date RPSS
                  if (!isdate)
                  {
                    AjouterErreurDsControl(ref _dsControl, "F2-C12", Controle.LIB_F2_C12, chaine, true, cptligne);
                    isErreurFormatLigne = true;
                  }
                }
              }
              //Vérification du Montant
              if (!controlChampNonNull(datas[INDEXMONTANT]))
              {
                AjouterErreurDsControl(ref _dsControl, "F2-C17", Controle.LIB_F2_C17, chaine, true, cptligne);
                isErreurFormatLigne = true;
              }
              else
              {
                decimal decRef = 0;
                if (!controlDecimal(datas[INDEXMONTANT], ref decRef))
                {
                  // CG004 is raised when the amount text is not a valid decimal.
                  AjouterErreurDsControl(ref _dsControl, "CG004", Controle.LIB_CG004, chaine, true, cptligne);
                  isErreurFormatLigne = true;
                }
                else if (decRef <= decimal.Zero)
                {
                  AjouterErreurDsControl(ref _dsControl, "F2-C17", Controle.LIB_F2_C17, chaine, true, cptligne);
                  isErreurFormatLigne = true;
                }
                else
                {
                  chargeMatMed.Montant = decRef;
                }
              }
              // Only lines with no error at all are kept and added to the totals, though any error
              // anywhere still blocks saving below.
              if (!isErreurFormatLigne)
              {
                //Ajout de la charge à la liste
                _lstChargeMatMed.Add(chargeMatMed);
                dicoMontant[chargeMatMed.TypeDepense.ToString()] += chargeMatMed.Montant;

                if (!string.IsNullOrEmpty(datas[INDEXDATEDEBUT]) && !string.IsNullOrEmpty(datas[INDEXDATEFIN]))
                {
                  // Days are counted inclusively: a charge from day D to day D+2 adds 3 to its
                  // expense type.
                  dicoCpt[chargeMatMed.TypeDepense.ToString()] += ((chargeMatMed.DateFin - chargeMatMed.DateDebut).Days) + 1;
                }
              }
            }
            // One faulty line is enough to mark the whole file as failed.
            isCtrlerPresenceErreur |= isErreurFormatLigne;
          }
        }
        // The table is rebuilt and the reports are produced only when every non-blank line is
        // valid, so the table never holds a partial import.
        if (!isCtrlerPresenceErreur)
        {

          //Insertion des données dans la table chargemat
          EnregistrerListeChargeMatMed(_lstChargeMatMed);

          Rapport rap = new Rapport();
          rap.NumRapport = "R002";
          rap.Description = "Montant total par type de dépense";
          DataTable dt = new DataTable();
          dt.Columns.Add("Type de dépense");
          dt.Columns.Add("Montant");
          // The bound is the dictionary size, 4, and rows are written in arrDepense order from 1
          // to 4.
          for (int i = 0; i < dicoMontant.Values.Count; i++)
          {
            string key = arrDepense[i].ToString();
            // Amounts are shown with two decimals, so 12.5 becomes "12.50" using the current
            // culture's separator.
            dt.Rows.Add(arrLibDepense[i], string.Format("{0:0.00}", dicoMontant[key]));
          }
          rap.DonneesRapport = dt;
          AjouterRapportDsControl(ref _dsControl, rap);

          Rapport rap1 = new Rapport();
          rap1.NumRapport = "R003";
          rap1.Description = "Nombre total de jours de location ou d'utilisation par type de dépense";
          DataTable dt1 = new DataTable();
          dt1.Columns.Add("Type de dépense");
          dt1.Columns.Add("Nombre total de jours");
          for (int i = 0; i < dicoCpt.Values.Count; i++)
          {
            string key = arrDepense[i].ToString();
            dt1.Rows.Add(arrLibDepense[i], dicoCpt[key]);
          }
          rap1.DonneesRapport = dt1;
          AjouterRapportDsControl(ref _dsControl, rap1);
        }
      }
      catch (ControlerSrv.AnnulationImportException)
      {
        // A cancelled import is treated as a failed control and is not rethrown, so the method
        // still returns the control dataset.
        isCtrlerPresenceErreur = true;
      }
      catch (Exception e)
      {
        // Any other failure is wrapped in an AramisException. The finally block still runs before
        // it leaves the method.
        throw new AramisException(e, "ControleFichier");
      }
      finally
      {
        // The control results go to the report file only if the input file exists. The reader is
        // then closed, and ValiderEtapFichier runs on every path.
        if (File.Exists(nomfichier))
        {
          EnregistrerDsControl(_dsControl, isCtrlerPresenceErreur, Nbligne, nomFichierSortie);
        }
        if (sFile != null) { sFile.Close(); }
        ValiderEtapFichier();
      }
      return _dsControl;
    }
    #endregion Lecture fichier

    #region SauvegardeListeCharge

    /// <summary>
    /// Enregistrement des charges de matériel médical
    /// </summary>
    /// <param name="lstChargeMatMed"></param>
    public void EnregistrerListeChargeMatMed(List<ChargeMatMed> lstChargeMatMed)
    {
      // Drops and recreates the table before inserting, so the new list replaces all earlier rows.
      // A false return from Insertion becomes an exception, and every failure is wrapped in an
      // AramisException.
      try
      {
        //Suppression du contenu de la table ChargeMatMed
        CreationTableChargeMatMed();

        //Remplissage table ChargeMatMed
        List<Format> lstFormat = new List<Format>();
        foreach (ChargeMatMed chargeMatMed in lstChargeMatMed)
        {
          // Each charge becomes one Format whose fields are named after the table columns, from
          // the stay number to the linked RHS id.
          Format format = new Format();
          format.ChampFormat.Add(new ChampFormat("IdentifiantSejour", 0, 0, DbType.String, chargeMatMed.Identifiantsejour));
          format.ChampFormat.Add(new ChampFormat("DateDebut", 0, 9, DbType.DateTime, chargeMatMed.DateDebut));
          format.ChampFormat.Add(new ChampFormat("DateFin", 0, 200, DbType.DateTime, chargeMatMed.DateFin));
          format.ChampFormat.Add(new ChampFormat("Montant", 0, 5, DbType.Decimal, chargeMatMed.Montant));
          format.ChampFormat.Add(new ChampFormat("TypeDepense", 0, 0, DbType.Int32, chargeMatMed.TypeDepense));
          format.ChampFormat.Add(new ChampFormat("IdRhs", 0, 0, DbType.Int32, chargeMatMed.IdRHSCorresp));
          lstFormat.Add(format);
        }
        // All rows are sent in one Insertion call with the INSERTION_CHARGEMATMED query.
        if (!Etat.BaseEtab.Insertion(RequeteSSR.INSERTION_CHARGEMATMED, lstFormat))
        {
          throw new Exception(string.Format(Message.ERREUR_INSERTION_TABLE, RequeteSSR.INSERTION_CHARGEMATMED));
        }
      }
      catch (Exception ex)
      {
        throw new AramisException(ex, "EnregistrerListeChargeMatMed");
      }
    }
    /// <summary>
    /// Récupération de la liste des charge mat med
    /// </summary>
    /// <returns></returns>
    public List<ChargeMatMed> RecupererChargeMatMed()
    {
      // Returns an empty list instead of failing when the table has never been created.
      try
      {
        // The table exists only after a successful import, because CreationTableChargeMatMed is
        // reached only from EnregistrerListeChargeMatMed.
        if (Etat.BaseEtab.VerificationTableExist(RequeteSSR.TABLE_CHARGEMATMED))
        {
          return TransformationEnListChargeMatMed(Etat.BaseEtab.Selection(RequeteSSR.SELECT_CHARGE_MAT_MED));
        }
        return new List<ChargeMatMed>();
      }
      catch (Exception ex)
      {
        throw new AramisException(ex, "RecupererChargeMatMed");
      }
    }
    /// <summary>
    /// Recréation de la table ChargeMatMed
    /// </summary>
    private void CreationTableChargeMatMed()
    {
      // Drops any existing table first, so creation always starts from an empty table, and a
      // failed creation throws instead of letting the insert run.
      try
      {
        //Suppression de la table si elle existe
        if (Etat.BaseEtab.VerificationTableExist(RequeteSSR.TABLE_CHARGEMATMED))
        {
          Etat.BaseEtab.DropTable(string.Format(Requete.DROP_TABLE, RequeteSSR.TABLE_CHARGEMATMED));
        }
        //Si la table n'a pas été créée on envoi une exception
        if (!Etat.BaseEtab.CreationNouvelleTable(RequeteSSR.CREATION_TABLE_CHARGEMATMED))
        {
          throw new Exception(string.Format(Message.ERREUR_CREATION_TABLE, RequeteSSR.TABLE_CHARGEMATMED));
        }
      }
      catch (Exception ex)
      {
        throw new AramisException(ex, "CreationTableChargeMatMed");
      }
    }
    /// <summary>
    /// Creation des objets de type chargemat à partir du tableau obtenu lors du select sur la table chargemat
    /// </summary>
    /// <param name="list"></param>
    /// <returns></returns>
    private List<ChargeMatMed> TransformationEnListChargeMatMed(List<List<object>> list)
    {
      // Reads each row by column position: 0 Id, 1 stay number, 2 expense type, 3 start date, 4
      // end date, 5 amount, 6 RHS id. The order of SELECT_CHARGE_MAT_MED's columns must match
      // these positions.
      List<ChargeMatMed> lstChargeMatMed = new List<ChargeMatMed>();
      try
      {
        foreach (List<object> l1 in list)
        {
          ChargeMatMed chgMat = new ChargeMatMed();
          chgMat.Id = Convert.ToInt32(l1[0]);
          chgMat.Identifiantsejour = Convert.ToString(l1[1]);
          chgMat.TypeDepense = Convert.ToInt32(l1[2]);
          chgMat.DateDebut = Convert.ToDateTime(l1[3]);
          chgMat.DateFin = Convert.ToDateTime(l1[4]);
          chgMat.Montant = Convert.ToDecimal(l1[5]);
          chgMat.IdRHSCorresp = Convert.ToInt32(l1[6]);
          lstChargeMatMed.Add(chgMat);
        }
      }
      catch (Exception ex)
      {
        // A row whose values cannot be converted stops the whole read with an AramisException, and
        // no partial list is returned.
        throw new AramisException(ex, "TransformationEnListChargeMatMed");
      }
      return lstChargeMatMed;
    }
    #endregion SauvegardeBaseCharge

    #endregion Methodes
  }
}
