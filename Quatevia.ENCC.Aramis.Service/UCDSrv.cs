/*
 * Rebuilds the UCD code table in the main database from text embedded in the service's resources,
 * and reports whether a given code is in that table. Enregistrer drops any existing table,
 * recreates it through CreationTableUCD and bulk-inserts the resource lines. VerifExistUcd reads
 * all codes once per instance into a cached list and answers later lookups from memory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using Quatevia.ENCC.AramisBase.SERVICE;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.Common;


namespace Quatevia.ENCC.Aramis.Service
{
  public class UCDSrv
  {
    /// <summary>  
    /// LE REPERTOIRE DE TRAVAIL PAR DEFAUT EST LE REPERTOIRE DE L'ETABLISSEMENT
    /// si une propriété différente est utilisée, ce cas doit être utilisée. 
    /// </summary>  
    #region Propriétés

    private List<string> _listeUCD;

    private string _repTrav;
    public string RepTrav
    {
      get
      {
        // A null backing value, including one assigned through the setter, makes the next read
        // fall back to the current establishment's path again.
        if (_repTrav == null)        
          _repTrav = AramisBase.SERVICE.Etat.EtabEnCours.CheminEtablissement;
        
        return _repTrav;
      }
      set
      {
        _repTrav = value;
      }
    }

    #endregion

    #region Méthodes

    public void Enregistrer()
    {
      StreamWriter fileW = null;
      StreamReader fileR = null;

      try
      {

        // Dropping first means each run starts from an empty table, so afterwards the table holds
        // only the resource contents.
        if (AramisBase.SERVICE.Etat.BaseMain.VerificationTableExist(RequeteSSR.TABLE_UCD))
        {
          AramisBase.SERVICE.Etat.BaseMain.DropTable(string.Format(Requete.DROP_TABLE, RequeteSSR.TABLE_UCD));
        }

        CreationTableUCD();

        // ASCIIEncoding.Default is the inherited Encoding.Default, so the resource text is
        // converted with the system's default code page.
        MemoryStream fichierResSrc = new MemoryStream(ASCIIEncoding.Default.GetBytes(Quatevia.ENCC.Aramis.Service.Properties.Resources.UCD));

        fileR = new StreamReader(fichierResSrc);
          
        Format formatUCD = new Format();

        formatUCD.ChampFormat.Clear();
        formatUCD.ChampFormat.Add(new ChampFormat("Code", 0, 0, System.Data.DbType.String, null, null));

        AramisBase.SERVICE.Etat.BaseMain.InsertionParFichierParFormat(RequeteSSR.INSERTION_UCD, fileR, formatUCD);

      }
      catch (Exception ex)
      {
        throw new AramisException(ex,"UCD-Enregistrer");
      }
      finally
      {
        if (fileW != null)
          fileW.Close();

        if (fileR != null)
          fileR.Close();
      }
    }

    public bool VerifExistUcd(string code)
    {
      try
      {
        // The code list is loaded on first use and never refreshed, so codes written by a later
        // Enregistrer are not seen by this instance.
        if (this._listeUCD == null)
        {
          this._listeUCD = new List<string>();

          List<List<object>> listRses = AramisBase.SERVICE.Etat.BaseMain.Selection("select code from UCD");

          foreach (List<object> list in listRses)
          {
            this._listeUCD.Add(list[0].ToString());
          }
        }

        // List.Contains uses the default string comparer, so the match is exact and
        // case-sensitive.
        if (this._listeUCD.Contains(code))
        {
          return true;
        }

        return false;
      }
      catch (Exception ex)
      {
        throw new AramisException(ex,"VerifExistUcd");
      }
    }

    #endregion
    #region Fonctions

    private void CreationTableUCD()
    {
      
      try
      {
        if (!AramisBase.SERVICE.Etat.BaseMain.CreationNouvelleTable(RequeteSSR.CREATE_TABLE_UCD))
          throw new Exception(string.Format(Message.ERREUR_CREATION_TABLE, RequeteSSR.TABLE_UCD));
      }
      catch (Exception ex)
      {
        throw new AramisException(ex,"CreationTableUCD");
      }
    }

    #endregion

  }
}
