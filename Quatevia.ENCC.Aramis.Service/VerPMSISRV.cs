/*
 * Stores and reads a few settings as text key/value rows in a table of the establishment database:
 * two integer values, an import type and an archive signature. Each Obtenir method reloads every
 * row into the shared static dictionary through ChargerListeData, then converts the value for its
 * key, returning a default when the key is absent. Each Enregistrer method turns its value into
 * text and passes it to EnregistrerVerPmsi. Both paths call CreationTable first, so the table is
 * created on demand and callers need no setup order.
 */
using System;
using System.Collections.Generic;
using System.Data;

using Quatevia.ENCC.AramisBase.SERVICE;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.Common;

namespace Quatevia.ENCC.Aramis.Service
{
  public class VerPMSISRV
  {
    private const string CLE_NBRHSERRFORMAT = "NbRhsErrFormat";
    private const string CLE_NBRHSHORSPERIODE = "NbRhsHorsPeriode";
    private const string CLE_SIGNATURE_ARCHIVE = "SIGNATURE_ARCHIVE";
    private const string CLE_TYPE_UMSAC = "TypeUmSac";
    /// <summary>
    /// Static, so every instance shares it; each read replaces it wholesale, so it reflects the
    /// table only as of the last Obtenir call.
    /// </summary>
    private static Dictionary<string, string> _ListeData = new Dictionary<string, string>();


    /// <summary>
    /// The last three members are aliases, so FichierCorrepondanceUmSac equals FichierCorresp (2),
    /// SaisieManuel equals Manuel (1) and Aucun equals ValeurNull (-1).
    /// </summary>
    public enum TypeImportUMSAC
    {
      Manuel = 1,
      FichierCorresp = 2,
      FichierPatient = 3,
      ValeurNull = -1,
      FichierCorrepondanceUmSac = FichierCorresp,
      SaisieManuel = Manuel,
      Aucun = ValeurNull,
    }

    #region NbRhsErrFormat

    public int ObtenirNbRhsErrFormat()
    {
      int retVal = -1;
      try
      {
        ChargerListeData();
        if (_ListeData.ContainsKey(CLE_NBRHSERRFORMAT))
        {
          // Returns -1 when the key is absent, but a stored value that does not parse, such as
          // "abc", leaves 0 because TryParse zeroes its out argument on failure.
          Int32.TryParse(_ListeData[CLE_NBRHSERRFORMAT], out retVal);
        }        
      }
      catch (Exception ex)
      {
        throw new AramisException(ex, "ObtenirNbRhsErrFormat");
      }
      return retVal;
    }

    public void EnregistrerNbRhsErrFormat(int valeur)
    {
      try
      {
        EnregistrerVerPmsi(CLE_NBRHSERRFORMAT, valeur.ToString());        
      }
      catch (Exception ex)
      {
        throw new AramisException(ex, "EnregistrerNbRhsErrFormat");
      }
    }

    #endregion

    #region NbRhsHorsPeriode

    public int ObtenirNbRhsHorsPeriode()
    {
      int retVal = -1;
      try
      {
        ChargerListeData();
        if (_ListeData.ContainsKey(CLE_NBRHSHORSPERIODE))
        {
          Int32.TryParse(_ListeData[CLE_NBRHSHORSPERIODE], out retVal);
        }        
      }
      catch (Exception ex)
      {
        throw new AramisException(ex, "ObtenirNbRhsHorsPerdiode");
      }
      return retVal;
    }

    public void EnregistrerNbRhsHorsPeriode(int valeur)
    {
      try
      {
        EnregistrerVerPmsi(CLE_NBRHSHORSPERIODE, valeur.ToString());
      }
      catch (Exception ex)
      {
        throw new AramisException(ex, "EnregistrerNbRhsHorsPeriode");
      }
    }

    #endregion

    #region TypeUmSac

    public TypeImportUMSAC ObtenirTypeUmSac()
    {
      TypeImportUMSAC retVal = VerPMSISRV.TypeImportUMSAC.ValeurNull;
      try
      {
        ChargerListeData();
        if (_ListeData.ContainsKey(CLE_TYPE_UMSAC))
        {
          int tmp = -1;
          // An unparsable value sets tmp to 0, which falls to the default case and yields
          // ValeurNull, the same result as a missing key.
          Int32.TryParse(_ListeData[CLE_TYPE_UMSAC], out tmp);
          switch (tmp)
          {
            case 1:
              retVal = VerPMSISRV.TypeImportUMSAC.Manuel;
              break;
            case 2:
              retVal = VerPMSISRV.TypeImportUMSAC.FichierCorresp;
              break;
            case 3:
              retVal = VerPMSISRV.TypeImportUMSAC.FichierPatient;
              break;
            default:
              retVal = VerPMSISRV.TypeImportUMSAC.ValeurNull;
              break;
          }
        }
      }
      catch (Exception ex)
      {
        throw new AramisException(ex, "ObtenirTypeUmSac");
      }
      return retVal;
    }

    public void EnregistrerTypeUmSac(TypeImportUMSAC typeUmSac)
    {
      try
      {
        // Stores the numeric value of the enum, so an alias such as SaisieManuel is written as "1"
        // and reads back as Manuel.
        EnregistrerVerPmsi(CLE_TYPE_UMSAC, Convert.ToInt32(typeUmSac).ToString());
      }
      catch (Exception ex)
      {
        throw new AramisException(ex, "EnregistrerTypeUmSac");
      }
    }

    #endregion

    #region SIGNATURE_ARCHIVE

    public string ObtenirSignatureArchive()
    {
      string retVal = string.Empty;
      try
      {
        ChargerListeData();
        if (_ListeData.ContainsKey(CLE_SIGNATURE_ARCHIVE))
        {
          // The raw text is returned unchanged; an absent key yields an empty string.
          retVal = _ListeData[CLE_SIGNATURE_ARCHIVE];
        }
      }
      catch (Exception ex)
      {
        throw new AramisException(ex, "ObtenirSignatureArchive");
      }
      return retVal;
    }

    public void EnregistrerSignatureArchive(string valeur)
    {
      try
      {
        EnregistrerVerPmsi(CLE_SIGNATURE_ARCHIVE, valeur.ToString());
      }
      catch (Exception ex)
      {
        throw new AramisException(ex, "EnregistrerSignatureArchive");
      }
    }

    #endregion

    #region FONCTIONS PRIVEES

    private void EnregistrerVerPmsi(string cle, string valeur)
    {
      try
      {
        CreationTable();

        Format format = new Format();
        // The two fields carry the key and the value as string parameters for the insertion query.
        format.ChampFormat.Add(new ChampFormat("Cle", 0, 0, DbType.String, cle, null));
        format.ChampFormat.Add(new ChampFormat("Valeur", 0, 0, DbType.String, valeur, null));

        if (!Etat.BaseEtab.ExecuterRequete(RequeteSSR.INSERTION_VERPMSI, format))
        {
          throw new Exception(string.Format(Message.ERREUR_INSERTION_TABLE, RequeteSSR.CREATION_TABLE_VERPMSI));
        }
      }
      catch (Exception ex)
      {
        throw new AramisException(ex, "EnregistrerVerPmsi");
      }
    }

    private void ChargerListeData()
    {
      // The dictionary is replaced before the query, so a failed load leaves it empty or partly
      // filled rather than holding older values.
      _ListeData = new Dictionary<string, string>();
      try
      {
        CreationTable();

        Format format = new Format();

        List<List<Object>> liste = (List<List<Object>>)Etat.BaseEtab.Selection(RequeteSSR.SELECT_VERPMSI, format);

        foreach (List<object> item in liste)
        {
          // Dictionary.Add throws on a repeated key, so two rows with the same key make the load
          // fail with an AramisException.
          _ListeData.Add(Convert.ToString(item[0]), Convert.ToString(item[1]));
        }
      }
      catch (Exception ex)
      {
        throw new AramisException(ex, "ChargerListeData");
      }
    }

    // Creer la table contenant les valeurs enregistrées de VerPMSI
    private void CreationTable()
    {
      try
      {
        // The table is created only when it is missing, unlike the UCD table, which is dropped and
        // rebuilt.
        if (!Etat.BaseEtab.VerificationTableExist(RequeteSSR.TABLE_VERPMSI))
        {
          if (!Etat.BaseEtab.CreationNouvelleTable(RequeteSSR.CREATION_TABLE_VERPMSI))
            throw new Exception(string.Format(Message.ERREUR_CREATION_TABLE, RequeteSSR.CREATION_TABLE_VERPMSI));
        }
      }
      catch (Exception ex)
      {
        throw new AramisException(ex, "CreationTable");
      }
    }

    #endregion
  }
}
