/*
 * Imports SA records from a semicolon-separated file, stores them in the SA table and reads them
 * back as SA objects. It also maintains a table that links each UM, identified by its FINESS and
 * number, to an SA number. It builds an in-memory lookup from that link table and answers which SA
 * is attached to an UM. The full SA list and the UM lookup are both cached in fields. They are
 * loaded on first use, and the UM lookup is rebuilt only on request. Every failure is rethrown as
 * an AramisException carrying a context label.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using Quatevia.ENCC.AramisBase.Common;
using Quatevia.ENCC.AramisBase.DOMAINE;

namespace Quatevia.ENCC.AramisBase.SERVICE
{
    public class SaSrv : ControlerSrv
    {
        /// <summary>
        /// Maps "FINESS|NumUm" keys to the SA linked to that UM. It stays null until
        /// ChargerListeSA_UM first runs and is replaced as a whole on each reload.
        /// </summary>
        private Dictionary<string, SA> _lstUMSAC;
        /// <summary>
        /// Holds the SA list after the first successful RecupererTouteSA. Later calls return this
        /// same list without reading the table again.
        /// </summary>
        private List<SA> _lstToutesSA;

        /// <summary>
        /// Création de la table des SA si elle n'existe pas
        /// </summary>
        public void CreationTableSA()
        {
            try
            {
                // The && short-circuits, so creation is attempted only when the table is missing.
                // An existing table is left as it is, and only a failed creation throws.
                if (!Etat.BaseEtab.VerificationTableExist(Requete.TABLE_SA) && !Etat.BaseEtab.CreationNouvelleTable(Requete.CREATION_TABLE_SA))
                {
                    throw new Exception(string.Format(Message.ERREUR_CREATION_TABLE, Requete.TABLE_SA));
                }
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "CreationTableSA");
            }
        }

        /// <summary>
        /// Suppression de la table des SA
        /// </summary>
        public void SupprimerTableSA()
        {
            try
            {
                // A missing table is not an error here. Only a drop that is attempted and fails
                // throws.
                if (Etat.BaseEtab.VerificationTableExist(Requete.TABLE_SA) && !Etat.BaseEtab.DropTable(string.Format(Requete.DROP_TABLE, Requete.TABLE_SA)))
                {
                    throw new Exception(string.Format(Message.ERREUR_DROP_TABLE, Requete.TABLE_SA));
                }
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "SupprimerTableSA");
            }
        }

        /// <summary>
        /// Enregistrement des SA à partir d'un fichier
        /// </summary>
        public bool Enregistrer(string fileName)
        {
            StreamReader lecteur = null;
            bool ret = false;
            try
            {
                CreationTableSA();
                // CreationTableUmSA always drops and recreates the link table, so every import
                // clears all existing UM/SA links.
                CreationTableUmSA();
                // Encoding.Default reads the file with the system's default code page.
                lecteur = new StreamReader(fileName, Encoding.Default);
                string ligne = "";
                int numLigne = 0;
                List<Format> lstFormat = new List<Format>();
                while ((ligne = lecteur.ReadLine()) != null)
                {
                    numLigne++;
                    if (ligne != string.Empty)
                    {
                        // Expected columns are 0 number, 1 type, 2 HAD stay follow-up and 3 name.
                        // A line with fewer than four columns throws IndexOutOfRangeException,
                        // which aborts the whole import.
                        string[] colonnes = ligne.Split(new char[] { ';' });
                        Format format = new Format();
                        string type = colonnes[1];

                        // Each of the three checks passes trivially when the current field is a
                        // different one, so only the active field's list applies. For example,
                        // with ChampPMSI = SSR, a line "S1;SAC_MCO;...;Nom" fails the SSR check
                        // and is skipped. A field that is none of HAD, SSR or MCO keeps every
                        // line.
                        bool typeHadValide = Etat.ChampPMSI != champPMSI.HAD
                            || type == TypeSA.SA_INTERVENANT_INTERIM.ToString()
                            || type == TypeSA.SA_INTERVENANT_PERS_EXT.ToString()
                            || type == TypeSA.SA_INTERVENANT_SALARIE.ToString()
                            || type == TypeSA.SAMT_HAD.ToString();
                        if (!typeHadValide)
                            continue;

                        bool typeSsrValide = Etat.ChampPMSI != champPMSI.SSR
                            || type == TypeSA.SAC_SSR.ToString()
                            || type == TypeSA.SAMT_SSR.ToString()
                            || type == TypeSA.SAMTM.ToString()
                            || type == TypeSA.SAMTP.ToString()
                            || type == TypeSA.SA_SPECIFIQUE.ToString();
                        if (!typeSsrValide)
                            continue;

                        bool typeMcoValide = Etat.ChampPMSI != champPMSI.MCO
                            || type == TypeSA.SAC_MCO.ToString()
                            || type == TypeSA.SAMT_MCO.ToString();
                        if (!typeMcoValide)
                            continue;

                        format.ChampFormat.Add(new ChampFormat("Numero", 0, 0, DbType.String, colonnes[0], null));
                        format.ChampFormat.Add(new ChampFormat("Nom", 0, 0, DbType.String, colonnes[3], null));
                        // NumUm is stored empty at import. The UM link lives in the separate link
                        // table.
                        format.ChampFormat.Add(new ChampFormat("NumUm", 0, 0, DbType.String, null, null));
                        format.ChampFormat.Add(new ChampFormat("Type", 0, 0, DbType.String, colonnes[1], null));
                        format.ChampFormat.Add(new ChampFormat("SuiviSejourHAD", 0, 0, DbType.String, colonnes[2], null));
                        lstFormat.Add(format);
                    }
                }

                // All kept lines go in one Insertion call after the whole file is read. Nothing is
                // written if any line threw earlier.
                if (!Etat.BaseEtab.Insertion(Requete.INSERTION_SA, lstFormat))
                {
                    throw new Exception("Problème insertion table " + Requete.TABLE_SA);
                }
                ret = true;
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "SaSrv - Enregistrer à partir de fichier");
            }
            finally
            {
                if (lecteur != null)
                {
                    lecteur.Close();
                }
            }
            return ret;
        }

        /// <summary>
        /// Récupération de toutes les SA
        /// </summary>
        public List<SA> RecupererTouteSA()
        {
            try
            {
                if (_lstToutesSA == null)
                {
                    // The list is set to an empty list before loading. A failed load would
                    // therefore leave an empty cache, which is why the catch resets it to null.
                    _lstToutesSA = new List<SA>();
                    CreationTableSA();
                    _lstToutesSA = TransformationEnSA(Etat.BaseEtab.Selection(Requete.SELECT_SA));
                }
            }
            catch (Exception ex)
            {
                // Resetting to null makes the next call retry the load instead of returning a
                // partial or empty list.
                _lstToutesSA = null;
                throw new AramisException(ex, "RecupererTouteSA");
            }
            return _lstToutesSA;
        }

        /// <summary>
        /// Récupération des SA d'un type donné
        /// </summary>
        public List<SA> RecupererSAParType(TypeSA type)
        {
            List<SA> lstSA = new List<SA>();
            try
            {
                // Both tables are created when missing, but the creation results are not checked
                // here. The query then runs against whatever exists.
                if (!Etat.BaseEtab.VerificationTableExist(Requete.TABLE_UMSA))
                {
                    Etat.BaseEtab.CreationNouvelleTable(Requete.CREATION_TABLE_UMSA);
                }
                if (!Etat.BaseEtab.VerificationTableExist(Requete.TABLE_SA))
                {
                    Etat.BaseEtab.CreationNouvelleTable(Requete.CREATION_TABLE_SA);
                }
                // The enum name, such as "SAMT_SSR", is placed into the query text as the type
                // filter.
                lstSA = TransformationEnSA(Etat.BaseEtab.Selection(string.Format(Requete.SELECT_SA_PAR_TYPE, type.ToString())));
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "RecupererTouteSA");
            }
            return lstSA;
        }

        /// <summary>
        /// (Re)création de la table de liaison UM / SA
        /// </summary>
        public void CreationTableUmSA()
        {
            try
            {
                // Unlike CreationTableSA, this drops any existing table first. Each call therefore
                // yields an empty link table.
                if (Etat.BaseEtab.VerificationTableExist(Requete.TABLE_UMSA))
                {
                    Etat.BaseEtab.DropTable(string.Format(Requete.DROP_TABLE, Requete.TABLE_UMSA));
                }
                if (!Etat.BaseEtab.CreationNouvelleTable(Requete.CREATION_TABLE_UMSA))
                {
                    throw new Exception(string.Format(Message.ERREUR_CREATION_TABLE, Requete.TABLE_UMSA));
                }
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "CreationTableUmSA");
            }
        }

        /// <summary>
        /// Suppression de la table de liaison UM / SA
        /// </summary>
        public void SupprimerTableUMSA()
        {
            try
            {
                if (Etat.BaseEtab.VerificationTableExist(Requete.TABLE_UMSA) && !Etat.BaseEtab.DropTable(string.Format(Requete.DROP_TABLE, Requete.TABLE_UMSA)))
                {
                    throw new Exception(string.Format(Message.ERREUR_DROP_TABLE, Requete.TABLE_UMSA));
                }
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "SupprimerTableUMSA");
            }
        }

        /// <summary>
        /// Mise à jour de la liaison UM / SA
        /// </summary>
        public bool MAJUmSAC(List<SA> lstSA)
        {
            // Never set to false. Any failure surfaces as an AramisException instead of a false
            // result.
            bool ret = true;
            try
            {
                // The link table is rebuilt solely from lstSA, so an UM whose SA is not in the
                // list loses its link.
                CreationTableUmSA();
                foreach (SA sa in lstSA)
                {
                    Format format = new Format();
                    format.ChampFormat.Add(new ChampFormat("FinessUM", 0, 0, DbType.String, sa.Finess_UM, null));
                    format.ChampFormat.Add(new ChampFormat("NumUm", 0, 0, DbType.String, sa.NumUm, null));
                    format.ChampFormat.Add(new ChampFormat("NumSA", 0, 0, DbType.String, sa.Numero, null));
                    if (!Etat.BaseEtab.Insertion(Requete.INSERTION_UMSA, format))
                    {
                        // The message carries the insertion request followed by the SA's NumUm and
                        // Id.
                        throw new Exception(string.Format(Message.ERREUR_INSERTION_UMSA, Requete.INSERTION_UMSA + sa.NumUm + sa.Id.ToString()));
                    }
                }
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "MAJUmSAC");
            }
            return ret;
        }

        /// <summary>
        /// Chargement de la liste des SA par UM
        /// </summary>
        private void ChargerListeSA_UM()
        {
            try
            {
                // A fresh dictionary replaces the previous lookup. The SA objects come from the
                // cached list of RecupererTouteSA.
                _lstUMSAC = new Dictionary<string, SA>();
                List<SA> lstSA = RecupererTouteSA();
                foreach (List<object> ligne in Etat.BaseEtab.Selection(Requete.SELECT_UMSA))
                {
                    // A link row ("123", "U01", "S5") gives the key "123|U01", which is attached
                    // to the SA whose Numero is "S5".
                    string cle = ligne[0].ToString() + "|" + ligne[1].ToString();
                    foreach (SA sa in lstSA)
                    {
                        // Only the first match is kept. A later link row with the same FINESS and
                        // UM is ignored, and a row with no matching SA number adds no key.
                        if (!_lstUMSAC.ContainsKey(cle) && ligne[2].ToString() == sa.Numero)
                        {
                            _lstUMSAC.Add(cle, sa);
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "MAJUmSA");
            }
        }

        /// <summary>
        /// Récupération de la SA rattachée à une UM
        /// </summary>
        public SA RecupererSAParUM(string finess, string numum, bool rechargerListUMSAC)
        {
            try
            {
                // The lookup is rebuilt when asked, or when it has never been loaded. Otherwise
                // the previous lookup is reused even if the link table changed.
                if (rechargerListUMSAC)
                {
                    ChargerListeSA_UM();
                }
                else if (_lstUMSAC == null)
                {
                    ChargerListeSA_UM();
                }

                // Returns null when the UM has no linked SA rather than throwing.
                if (!_lstUMSAC.ContainsKey(finess + "|" + numum))
                {
                    return null;
                }
                return _lstUMSAC[finess + "|" + numum];
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "RecupererSAParUM");
            }
        }

        /// <summary>
        /// Transformation des lignes de la base en SA
        /// </summary>
        private List<SA> TransformationEnSA(List<List<object>> list)
        {
            List<SA> lstSA = new List<SA>();
            try
            {
                // The table's existence is checked once before the loop. When the table is
                // missing, Finess_UM and NumUm stay unset for every SA.
                bool tableUmSAExiste = false;
                if (Etat.BaseEtab.VerificationTableExist(Requete.TABLE_UMSA))
                {
                    tableUmSAExiste = true;
                }

                foreach (List<object> ligne in list)
                {
                    SA sa = new SA();
                    // Row columns are 0 Id, 1 Numero, 2 Nom, 3 type name and 4 HAD stay follow-up.
                    sa.Id = Convert.ToInt32(ligne[0]);
                    sa.Numero = Convert.ToString(ligne[1]);
                    sa.Nom = ligne[2].ToString();

                    string type = ligne[3].ToString();
                    // The stored text is matched against each enum name. A value matching none
                    // leaves sa.Type at its default.
                    if (type == TypeSA.SAC_MCO.ToString())
                        sa.Type = TypeSA.SAC_MCO;
                    else if (type == TypeSA.SAC_SSR.ToString())
                        sa.Type = TypeSA.SAC_SSR;
                    else if (type == TypeSA.SAMT_MCO.ToString())
                        sa.Type = TypeSA.SAMT_MCO;
                    else if (type == TypeSA.SAMT_SSR.ToString())
                        sa.Type = TypeSA.SAMT_SSR;
                    else if (type == TypeSA.SAMT_HAD.ToString())
                        sa.Type = TypeSA.SAMT_HAD;
                    else if (type == TypeSA.SAMTM.ToString())
                        sa.Type = TypeSA.SAMTM;
                    else if (type == TypeSA.SAMTP.ToString())
                        sa.Type = TypeSA.SAMTP;
                    else if (type == TypeSA.SA_SPECIFIQUE.ToString())
                        sa.Type = TypeSA.SA_SPECIFIQUE;
                    else if (type == TypeSA.SA_INTERVENANT_SALARIE.ToString())
                        sa.Type = TypeSA.SA_INTERVENANT_SALARIE;
                    else if (type == TypeSA.SA_INTERVENANT_PERS_EXT.ToString())
                        sa.Type = TypeSA.SA_INTERVENANT_PERS_EXT;
                    else if (type == TypeSA.SA_INTERVENANT_INTERIM.ToString())
                        sa.Type = TypeSA.SA_INTERVENANT_INTERIM;

                    sa.SuiviSejourHad = ligne[4].ToString();

                    Format format = new Format();
                    format.ChampFormat.Add(new ChampFormat("NumSA", 0, 0, DbType.String, sa.Numero, null));
                    if (tableUmSAExiste)
                    {
                        // One query runs per SA, and only the first link row is used when the SA
                        // number is linked to several UMs.
                        List<List<object>> lignesUm = Etat.BaseEtab.Selection(Requete.SELECT_NUMUM_UMSA, format);
                        if (lignesUm != null && lignesUm.Count > 0)
                        {
                            sa.Finess_UM = lignesUm[0][0].ToString();
                            sa.NumUm = lignesUm[0][1].ToString();
                        }
                    }
                    lstSA.Add(sa);
                }
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "TransformationEnIdentification");
            }
            return lstSA;
        }
    }
}
