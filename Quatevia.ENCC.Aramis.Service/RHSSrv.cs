using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Quatevia.ENCC.Aramis.DOMAINE;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.SERVICE;
using Quatevia.ENCC.AramisBase.Common;

namespace Quatevia.ENCC.Aramis.Service
{
    /// <summary>
    /// Service de gestion des RHS
    /// </summary>
    public class RHSSrv : ControlerSrv
    {

        /// <summary>
        /// liste unité médical
        /// </summary>
        List<RHS> _lstUm = null;
        /// <summary>
        /// Gestion des anomalies pour la mission du controle
        /// </summary>
        public bool ErreurUMVide = false;

        /// <summary>
        /// Gestion des anomalies pour la journee de presence
        /// </summary>
        public bool ErreurJourPresence = false;

        /// <summary>
        /// nb lignes fichier RHS
        /// </summary>
        int _nbligne = 0;

        /// <summary>
        /// retourne le nom et le chemin du fichier
        /// </summary>
        public FileInfo FichierRHSAvecErreur
        {
            // A new FileInfo is built on each access, so Exists and Directory reflect the disk at
            // that moment. The name is appended directly to CheminFichiers, which must therefore
            // end with a separator.
            get
            {
                return new FileInfo(Etat.EtabEnCours.CheminFichiers + "ErreurRHS.csv");
            }
        }

        /// <summary>
        /// retourne le nombre de lignes lues
        /// </summary>
        public int NbLigne
        {
            get
            {
                return _nbligne;
            }
        }

        /// <summary>
        /// Enregistrement des RHS envoyé par l'etablissement
        /// </summary>
        /// <param name="fileName">dossier + Nom du fichier des RHS</param>
        public void Enregistrer(string fileName)
        {
            StreamReader reader = null;

            //reinitialiser la variable bool erreur UM
            ErreurUMVide = false;
            ErreurJourPresence = false;

            StreamWriter writerErreur = null;

            // The error file is recreated on each import with only its header line. Setup failures
            // here happen before the try, so they reach the caller without being wrapped.
            if (!FichierRHSAvecErreur.Directory.Exists)
            {
                FichierRHSAvecErreur.Directory.Create();
            }
            if (FichierRHSAvecErreur.Exists)
            {
                FichierRHSAvecErreur.Delete();
            }
            writerErreur = new StreamWriter(FichierRHSAvecErreur.FullName, false, Encoding.Default);
            writerErreur.WriteLine("Code_erreur;Libelle_erreur;Ligne_en_erreur;Bloquant;Numero_Ligne");

            //Numero de ligne pour le fichier de controle
            int numeroLigneRHS = 0;
            try
            {
                //On vérifie la table RHS et la table d'industrialisation
                CreationTableRHS();
                reader = new StreamReader(fileName);

                //Pattern du fichier RHS
                Format format = new Format();
                // The order matters. NumSejourSSR must come before the UM and presence checks that
                // log it. NumeroSemaine, JourneeHWE and JourneeWE must precede DatesPresences,
                // which is computed from them. DP must stay at index 10.
                format.ChampFormat.Add(new ChampFormat("NumSejourSSR", 25, 7, DbType.String, null));
                format.ChampFormat.Add(new ChampFormat("NumAdministratif", 32, 20, DbType.String, null));
                format.ChampFormat.Add(new ChampFormat("TypeHospit", 94, 1, DbType.String, null));
                format.ChampFormat.Add(new ChampFormat("NumeroSemaine", 115, 6, DbType.String, null));
                format.ChampFormat.Add(new ChampFormat("JourneeHWE", 121, 5, DbType.String, null));
                format.ChampFormat.Add(new ChampFormat("JourneeWE", 126, 2, DbType.String, null));
                format.ChampFormat.Add(new ChampFormat("NumUm", 128, 4, DbType.String, null));
                format.ChampFormat.Add(new ChampFormat("DateEntree", 95, 8, DbType.DateTime, null));
                format.ChampFormat.Add(new ChampFormat("DateSortie", 105, 8, DbType.DateTime, null));
                // DatesPresences has no position in the line; its value is computed in the loop
                // below.
                format.ChampFormat.Add(new ChampFormat("DatesPresences", 0, 0, DbType.String, ""));
                format.ChampFormat.Add(new ChampFormat("DP", 143, 8, DbType.String, null));

                try
                {

                    //Demarrer transaction
                    Etat.BaseEtab.DemarrerTransaction();
                    //Creation d'un commande pour insertion
                    Etat.BaseEtab._cmd = Etat.BaseEtab._connexion.CreateCommand();
                    Etat.BaseEtab._cmd.CommandText = RequeteSSR.INSERTION_RHS;
                    string ligne = "";

                    //Creation de la liste des parametres pour le remplissage par la suite
                    Etat.BaseEtab._cmd.Parameters.Clear();
                    for (int i = 0; i < format.ChampFormat.Count; i++)
                    {
                        Etat.BaseEtab._cmd.Parameters.Add(Etat.BaseEtab.CreerParametreSQL(format.ChampFormat[i]));
                    }

                    while ((ligne = reader.ReadLine()) != null)
                    {
                        numeroLigneRHS++;
                        bool enregistrerRHS = true;
                        String numSemaine = "";
                        String journeesHWE = "";
                        String journeesWE = "";
                        //remplissage des parametres 
                        for (int i = 0; i < format.ChampFormat.Count; i++)
                        {
                            // This relies on parameter names of the form '@' plus the field name.
                            if (Etat.BaseEtab._cmd.Parameters[i].ParameterName != "@DatesPresences")
                            {

                                Etat.BaseEtab._cmd.Parameters[i].Value = Etat.BaseEtab.RecupererValeurParametreSQL(format.ChampFormat[i], ligne);
                                //Contrôle de l'année du numéro de semaine des RHS
                                if (Etat.BaseEtab._cmd.Parameters[i].ParameterName == "@NumeroSemaine")
                                {
                                    numSemaine = Etat.BaseEtab._cmd.Parameters[i].Value.ToString();
                                    Int32 annee = 0;
                                    // An empty week skips the parse and leaves annee at 0. A
                                    // non-empty week shorter than six characters makes Substring
                                    // throw, which aborts the whole import.
                                    if (((numSemaine == String.Empty) || Int32.TryParse(numSemaine.Substring(2, 4), out annee)) && annee >= Etat.ANNEE_EN_COURS)
                                    {
                                        //L'année de la semaine du rhs ne doit pas être inférieure à l'année en cours
                                    }
                                    else
                                    {
                                        enregistrerRHS = false;
                                        // Leaving early skips the UM and presence checks for this
                                        // line. Parameters after this one keep the previous line's
                                        // values, but the insert is skipped because enregistrerRHS
                                        // is false.
                                        break;//Sortie de la boucle
                                    }
                                }
                                else if (Etat.BaseEtab._cmd.Parameters[i].ParameterName == "@JourneeHWE")
                                {
                                    journeesHWE = Etat.BaseEtab._cmd.Parameters[i].Value.ToString();
                                }
                                else if (Etat.BaseEtab._cmd.Parameters[i].ParameterName == "@JourneeWE")
                                {
                                    journeesWE = Etat.BaseEtab._cmd.Parameters[i].Value.ToString();
                                }

                                // A missing UM is logged as blocking, yet the row is still
                                // inserted.
                                if (Etat.BaseEtab._cmd.Parameters[i].ParameterName == "@NumUm" && Etat.BaseEtab._cmd.Parameters[i].Value.ToString().Trim() == String.Empty)
                                {
                                    //L'unité médicale n'est pas renseignée
                                    ErreurUMVide = true;
                                    writerErreur.WriteLine("CPMSI08;Numéro d'UM non renseigné;Numéro de séjour SSR : " + Etat.BaseEtab._cmd.Parameters["@NumSejourSSR"].Value.ToString() + ";Oui;" + numeroLigneRHS);
                                }
                            }
                            //contrôle journee presence : chaine de 7 chiffres
                            else if (!Regex.IsMatch(journeesWE.Trim() + journeesHWE.Trim(), @"^([01]{7})$"))
                            {
                                //Au moins une journee de presence n'est pas à 0 ou 1
                                ErreurJourPresence = true;
                                Etat.BaseEtab._cmd.Parameters[i].Value = String.Empty;
                                writerErreur.WriteLine("CPMSI10;Au moins une journée de présence n’est pas à 0 ou 1;Numéro de séjour SSR : " + Etat.BaseEtab._cmd.Parameters["@NumSejourSSR"].Value.ToString() + ";Oui;" + numeroLigneRHS);
                            }
                            else
                            {
                                Etat.BaseEtab._cmd.Parameters[i].Value = CalculerChampDatesPresences(numSemaine, journeesHWE, journeesWE);
                            }
                        }
                        //On n'enregistre pas les RHS des années antérieures à l'année en cours
                        if (enregistrerRHS && format.ChampFormat[10].Valeur.ToString()!="RHSABS" && Etat.BaseEtab._cmd.ExecuteNonQuery() == 0)
                        {
                            throw new Exception(String.Format("Erreur Insertion RHS : {0}", (Etat.BaseEtab._cmd.CommandText + Etat.BaseEtab._cmd.Parameters.ToString())));
                        }
                    }

                    //Validation de la transaction
                    Etat.BaseEtab.ValiderTransaction();
                }
                catch (Exception ex)
                {
                    // Every line already inserted is rolled back, while the error file keeps what
                    // was written so far.
                    Etat.BaseEtab.AnnulerTransaction();
                    throw new AramisException("Erreur sur l'enregistrement des RHS - " + ex.Message, "EnregistrerRHS");
                }
                finally
                {

                    if (writerErreur != null)
                    {
                        writerErreur.Close();
                    }
                    // The error file is kept only if a UM or presence error was logged, and this
                    // check also runs after a failure. Closing it again in the outer finally has
                    // no effect, since Close is idempotent.
                    if (!ErreurUMVide && !ErreurJourPresence)
                    {
                        FichierRHSAvecErreur.Delete();
                    }
                    if (Etat.BaseEtab._cmd != null) Etat.BaseEtab._cmd.Dispose();
                }
            }
            catch (Exception e)
            {
                throw new AramisException(e, "EnregistrerRHS à partir de fichier");
            }
            finally
            {

                if (reader != null) reader.Close();
                if (writerErreur != null) writerErreur.Close();

            }
        }

        /// <summary>
        /// Enregistrement des dates de presences
        /// </summary>
        /// <param name="lstRHS">liste des RHS</param>
        public void EnregistrerDate(List<RHS> lstRHS)
        {

            try
            {
                //Créer la table des Dates de rhs 
                CreationTableDateRHS();
                List<Format> listeFormat = new List<Format>();
                foreach (RHS rhs in lstRHS)
                {
                    // NumeroSemaine holds the week in its first two characters and the year in the
                    // next four.
                    DateTime debut; 
                    //Récuperation des 7 journées de la semaine
                    debut = Utils.RecupererDateLundi(Convert.ToInt32(rhs.NumeroSemaine.Substring(0, 2)), Convert.ToInt16(rhs.NumeroSemaine.Substring(2, 4)));
                    // j is the day offset from the date RecupererDateLundi returns. Offsets 0 to 4
                    // follow the five JourneeHWE digits, and 5 to 6 the two JourneeWE digits. For
                    // example, HWE 10100 and WE 01 give offsets 0, 2 and 6.
                    Int32 j = 0;
                    for (int i = 0; i < 5; i++)
                    {
                        if (rhs.JourneeHWE.Substring(i, 1) == "1")
                        {
                            //Present
                            DateTime date = debut.AddDays(j);
                            Format formatDate = new Format();
                            formatDate.ChampFormat.Add(new ChampFormat("id", 0, 0, DbType.Int32, rhs.Id, ""));
                            formatDate.ChampFormat.Add(new ChampFormat("Date", 0, 0, DbType.DateTime, date));
                            listeFormat.Add(formatDate);
                        }
                        j++;
                    }
                    for (int i = 0; i < 2; i++)
                    {
                        if (rhs.JourneeWE.Substring(i, 1) == "1")
                        {
                            //Present
                            DateTime date = debut.AddDays(j);
                            Format formatDate = new Format();
                            formatDate.ChampFormat.Add(new ChampFormat("id", 0, 0, DbType.Int32, rhs.Id, ""));
                            formatDate.ChampFormat.Add(new ChampFormat("Date", 0, 0, DbType.DateTime, date));
                            listeFormat.Add(formatDate);
                        }
                        j++;
                    }
                }
                // All dates of all RHS go in one call after the table is rebuilt, so each call
                // replaces the previous date rows.
                Etat.BaseEtab.Insertion(RequeteSSR.INSERT_TABLE_DATERHS, listeFormat); //Exécution de la requete 
            }
            catch (Exception e)
            {
                throw new AramisException(e, "EnregistrerDate");
            }
        }


        /// <summary>
        /// met a jour le numéro de séjour interne Aramis dans la table RHS
        /// </summary>
        /// <param name="filename">fichier contenant le numéro de séjour SSR et le numéro staff</param>
        public void MiseAjourNumSejourInterneAramis(string filename)
        {
            StreamReader reader = null;

            try
            {
                reader = new StreamReader(filename);
                String str;
                List<Format> listeFichierMerge = new List<Format>();
                // Each line must hold NumSejourSSR then NumSejourInterneAramis, separated by ';'.
                // A line without ';' throws and nothing is updated. Blank lines are skipped and
                // not counted.
                while ((str = reader.ReadLine()) != null)
                {
                    if (!string.IsNullOrEmpty(str.Trim()))
                    {
                        // _nbligne is never reset, so NbLigne accumulates across calls on the same
                        // instance.
                        _nbligne++;
                        String[] ligne = str.Split(';');

                        Format format = new Format();
                        format.ChampFormat.Add(new ChampFormat("NumSejourInterneAramis", 0, 0, DbType.String, ligne[1]));
                        format.ChampFormat.Add(new ChampFormat("NumSejourSSR", 0, 0, DbType.String, ligne[0]));

                        listeFichierMerge.Add(format);
                    }
                }
                //Mise à jour du numéro de séjour interne aramis dans la table RHS
                if (!Etat.BaseEtab.Insertion(RequeteSSR.UPDATE_RHS_NUM_INTERNE, listeFichierMerge))
                {
                    throw new Exception(String.Format(Message.ERREUR_UPDATE_RHS, RequeteSSR.UPDATE_RHS_NUM_INTERNE));
                }
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "MiseAjourNumSejourInterneAramis");
            }
            finally
            {
                if (reader != null) reader.Close();
            }
        }

        /// <summary>
        /// Suppression de la "table" RHS
        /// </summary>
        public void SupprimerRHS()
        {
            try
            {
                // The result of these two drops is not checked; only a failure to drop the RHS
                // table throws.
                if (Etat.BaseEtab.VerificationTableExist("SEJOURDOUBLON"))
                {
                    Etat.BaseEtab.DropTable("drop table SEJOURDOUBLON");
                }
                if(Etat.BaseEtab.VerificationTableExist("SEJOURDOUBLON_FICHIER"))
                {
                    Etat.BaseEtab.DropTable("drop table SEJOURDOUBLON_FICHIER");
                }
                //Verification si la table des RHS existe si oui on la supprime
                if (Etat.BaseEtab.VerificationTableExist(RequeteSSR.TABLE_RHS))
                {
                    if (!Etat.BaseEtab.DropTable(string.Format(Requete.DROP_TABLE, RequeteSSR.TABLE_RHS)))
                    {
                        throw new Exception(String.Format(Message.ERREUR_DROP_TABLE, RequeteSSR.TABLE_RHS));
                    }
                }
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "SupprimerRHS");
            }
        }

        /// <summary>
        /// retourne la liste de tous les RHS
        /// </summary>
        /// <returns></returns>
        public List<RHS> RecupererTousRHS()
        {
            List<RHS> listerhs = new List<RHS>();
            try
            {
                listerhs = TransformerEnListRHS(Etat.BaseEtab.Selection(RequeteSSR.SELECT_RHS));
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "RecupererTousRHS");
            }
            return listerhs;
        }

        /// <summary>
        /// retourne tous les RHS regroupés par identifiant de séjour
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, List<RHS>> RecupererTousRHSDico(TypeIdentSejour typeident)
        {
            Dictionary<string, List<RHS>> listerhs = new Dictionary<string, List<RHS>>();
            try
            {
                // Any other identifier type sorts by NumSejourSSR, which is also the key used for
                // grouping.
                string order = " order by NumSejourSSR";
                if (typeident == TypeIdentSejour.NumAdmin)
                {
                    order = " order by NumAdministratif";
                }

                if (typeident == TypeIdentSejour.NumInterneAramis)
                {
                    order = " order by NumSejourInterneAramis";
                }

                listerhs = TransformerEnDicoListRHS(typeident, Etat.BaseEtab.Selection(RequeteSSR.SELECT_RHS + order));
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "RecupererTousRHSDico");
            }
            return listerhs;
        }

        /// <summary>
        /// retourne la liste des unités médicales contenues dans les rhs
        /// </summary>
        /// <returns></returns>
        public List<RHS> RecupererUm()
        {
            try
            {
                // The list is loaded once per instance and kept. Enregistrer does not reset it, so
                // a later import is not reflected here.
                if (_lstUm == null)
                {
                    _lstUm = new List<RHS>();
                    foreach (List<Object> rhsum in Etat.BaseEtab.Selection(RequeteSSR.SELECT_UM_RHS))
                    {
                        RHS um = new RHS();
                        um.NumUm = rhsum[0].ToString();
                        _lstUm.Add(um);
                    }
                }

            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "RecupererUm");
            }
            return _lstUm;
        }

        /// <summary>
        /// retourne la liste des rhs dont le numero de sejour egal au numsejssr
        /// </summary>
        /// <param name="typeident">Type de numero en paramétre</param>
        /// <param name="numeroidentification">Numero du séjour</param>
        /// <returns></returns>
        public List<RHS> RecupererRHS(TypeIdentSejour typeident, string numeroidentification)
        {
            List<RHS> listerhs = new List<RHS>();
            //Recupere les rhs d’un patient à partir de l'identifiant du séjour passé en parametre
            try
            {
                // An identifier type matching none of the three branches returns an empty list
                // without querying.
                if (typeident==TypeIdentSejour.NumSejourSSR)
                {
                    Format arg = new Format();
                    arg.ChampFormat.Add(new ChampFormat("NumSejourSSR", 0, 0, DbType.String, numeroidentification));
                    listerhs = TransformerEnListRHS(Etat.BaseEtab.Selection(RequeteSSR.SELECT_RHS_IDENT_PARNUMSEJSSR, arg));
                }
                else
                    if (typeident == TypeIdentSejour.NumAdmin)
                    {
                        Format arg = new Format();
                        arg.ChampFormat.Add(new ChampFormat("NumAdministratif", 0, 0, DbType.String, numeroidentification));
                        listerhs = TransformerEnListRHS(Etat.BaseEtab.Selection(RequeteSSR.SELECT_RHS_IDENT_PARNUMADM, arg));
                    }
                    else
                        if (typeident == TypeIdentSejour.NumInterneAramis)
                        {
                            Format arg = new Format();
                            arg.ChampFormat.Add(new ChampFormat("NumSejourInterneAramis", 0, 0, DbType.String, numeroidentification));
                            listerhs = TransformerEnListRHS(Etat.BaseEtab.Selection(RequeteSSR.SELECT_RHS_IDENT_PARNUMSEJINTARAMIS, arg));
                        }
            }
            catch (Exception e)
            {
                throw new AramisException(e, "RecupererRHSParNumSem");
            }
            return listerhs;
        }

        /// <summary>
        /// retourne la liste des rhs dont le numero de sejour egal au numsejssr
        /// et le numero de semaine egal au numser
        /// </summary>
        /// <param name="typeident">type d'identifiant</param>
        /// <param name="numeroidentification">valeur de l'identifiant</param>
        /// <param name="numeroSemaine">numero semaine</param>
        /// <returns>la liste des RHS</returns>
        public List<RHS> RecupererRHSParSemaine(TypeIdentSejour typeident, string numeroidentification, int numeroSemaine)
        {
            List<RHS> listerhs = new List<RHS>();
            //Recupere les rhs d’un patient avec en parametre le numéro de semaine passé en parametre
            try
            {
                string colIdent = "";
                if (typeident == TypeIdentSejour.NumSejourSSR)
                {
                    colIdent = "NumSejourSSR";
                }
                else
                    if (typeident == TypeIdentSejour.NumAdmin)
                    {
                        colIdent = "NumAdministratif";
                    }
                    else
                        if (typeident == TypeIdentSejour.NumInterneAramis)
                        {
                            colIdent = "NumSejourInterneAramis";
                        }

                // The column name is put into the query text. An unmatched identifier type leaves
                // it empty.
                String requete = string.Format(RequeteSSR.SELECT_RHS_PAR_IDENT_ET_SEMAINE, colIdent);

                Format arg = new Format();
                arg.ChampFormat.Add(new ChampFormat("NumSejour", 0, 0, DbType.String, numeroidentification));
                // The week is sent as text padded to two digits, for example 5 becomes "05".
                arg.ChampFormat.Add(new ChampFormat("NumeroSemaine", 0, 0, DbType.String, numeroSemaine.ToString().PadLeft(2, '0')));

                listerhs = TransformerEnListRHS(Etat.BaseEtab.Selection(requete, arg));
            }
            catch (Exception e)
            {
                throw new AramisException(e, "RecupererRHSParSemaine");
            }
            return listerhs;
        }



        /// <summary>
        /// retourne la première date de presence d'un rhs
        /// </summary>
        /// <param name="idRHS"></param>
        /// <returns></returns>
        public DateTime RecupererPremiereDatePresenceRHS(int idRHS)
        {
            DateTime datePresence = DateTime.MaxValue;
            string listeDates = string.Empty;

            //Recupere la 1ere date de presence d'un rhs 
            try
            {
                //recuperation des dates de presences dans la table RHS
                Format arg1 = new Format();
                arg1.ChampFormat.Add(new ChampFormat("Id", 0, 0, DbType.String, idRHS));

                // The stored string lists dates as yyyyMMdd, each followed by ';', so the first
                // element is the earliest date. When nothing is found, DateTime.MaxValue is
                // returned.
                listeDates = Etat.BaseEtab.SelectionScalar(@"select MIN(datespresences) FROM RHS Where id=@id", arg1).ToString();
                if (!string.IsNullOrEmpty(listeDates))
                {
                    string datePremiere = listeDates.Split(';')[0];
                    datePresence = new DateTime(Convert.ToInt32(datePremiere.Substring(0, 4)), Convert.ToInt32(datePremiere.Substring(4, 2)), Convert.ToInt32(datePremiere.Substring(6, 2)));
                }
            }
            catch (Exception e)
            {
                throw new AramisException(e, "RecupererPremiereDatePresenceRHS");
            }
            return datePresence;
        }

        /// <summary>
        /// retourne la dernière date de presence d'un rhs
        /// </summary>
        /// <param name="idRhs"></param>
        /// <returns></returns>
        public DateTime RecupererDerniereDatePresenceRHS(int idRhs)
        {
            //Recupere la dernière date de presence d'un rhs à partir de son identifiant
            DateTime datePresence = DateTime.MinValue;
            string listeDates = string.Empty;

            try
            {

                //recuperation des dates de presences dans la table RHS
                Format arg1 = new Format();
                arg1.ChampFormat.Add(new ChampFormat("Id", 0, 0, DbType.String, idRhs));
                // When nothing is found, DateTime.MinValue is returned.
                listeDates = Etat.BaseEtab.SelectionScalar(@"select MAX(datespresences) FROM RHS Where id=@id", arg1).ToString();

                if (!string.IsNullOrEmpty(listeDates))
                {
                    var dates = listeDates.Split(';');
                    // The trailing ';' leaves an empty last element, so the last date sits at
                    // Length - 2. For example, "20240108;20240110;" splits into three parts and
                    // index 1 holds 20240110.
                    var dateDerniere = dates[dates.Length - 2];
                    datePresence = new DateTime(Convert.ToInt32(dateDerniere.Substring(0, 4)), Convert.ToInt32(dateDerniere.Substring(4, 2)), Convert.ToInt32(dateDerniere.Substring(6, 2)));
                }
            }
            catch (Exception e)
            {
                throw new AramisException(e, "RecupererDerniereDatePresenceRHS");
            }
            return datePresence;
        }


        /// <summary>
        /// Calcul du champ datespresences
        /// </summary>
        /// <param name="numSemaine">Numero de semaine</param>
        /// <param name="journeesHWE">Presence Semaine</param>
        /// <param name="journeesWE">Presence WE</param>
        /// <returns>Chaine des dates de presence</returns>
        public string CalculerChampDatesPresences(string numSemaine, string journeesHWE, string journeesWE)
        {
            try
            {
                //Chaine des dates de présence sous le format YYYYMMJJ separé par ;
                string datesPresence = "";
                DateTime debut;
                //Récuperation des 7 journées de la semaine
                debut = Utils.RecupererDateLundi(Convert.ToInt32(numSemaine.Substring(0, 2)), Convert.ToInt16(numSemaine.Substring(2, 4)));
                // The day offset counts every day, present or not, so each digit maps to a fixed
                // day.
                Int32 j = 0;
                for (int i = 0; i < 5; i++)
                {
                    if (journeesHWE.Substring(i, 1) == "1")
                    {
                        //Present
                        DateTime date = debut.AddDays(j);
                        datesPresence = datesPresence + date.ToString("yyyyMMdd") + ";";
                    }
                    j++;
                }
                for (int i = 0; i < 2; i++)
                {
                    if (journeesWE.Substring(i, 1) == "1")
                    {
                        //Present
                        DateTime date = debut.AddDays(j);
                        datesPresence = datesPresence + date.ToString("yyyyMMdd") + ";";
                    }
                    j++;
                }

                return datesPresence;
            }
            catch (Exception e)
            {
                throw new AramisException(e, "CalculerChampDatesPresences");
            }
        }




        /// <summary>
        /// méthode convertissant une liste object en liste de RHS
        /// </summary>
        /// <param name="list">la list a convertir</param>
        /// <returns>une liste de rhs</returns>
        List<RHS> TransformerEnListRHS(List<List<Object>> list)
        {
            // Columns are read by position in the order of SELECT_RHS, index 0 to 11. Null dates
            // leave the RHS date properties unset.
            List<RHS> listerhs = new List<RHS>();
            try
            {
                foreach (List<Object> rhs in list)
                {
                    RHS rhsitem = new RHS();
                    rhsitem.Id = System.Convert.ToInt32(rhs[0]);
                    rhsitem.NumsejourSSR = rhs[1].ToString();
                    rhsitem.NumsejourInterneAramis = rhs[2].ToString();
                    rhsitem.NumAdministratif = rhs[3].ToString();
                    rhsitem.TypeHospit = rhs[4].ToString();
                    rhsitem.NumeroSemaine = rhs[5].ToString();
                    rhsitem.JourneeHWE = rhs[6].ToString();
                    rhsitem.JourneeWE = rhs[7].ToString();
                    rhsitem.NumUm = rhs[8].ToString();
                    if (rhs[9] != System.DBNull.Value)
                    {
                        rhsitem.DateEntree = System.Convert.ToDateTime(rhs[9].ToString());
                    }
                    if (rhs[10] != System.DBNull.Value)
                    {
                        rhsitem.DateSortie = System.Convert.ToDateTime(rhs[10].ToString());
                    }
                    if (rhs[11] != System.DBNull.Value)
                    {
                        rhsitem.DatesPresences = rhs[11].ToString();
                    }
                    listerhs.Add(rhsitem);
                }
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "TransformerEnListRHS");
            }
            return listerhs;
        }

        /// <summary>
        /// méthode convertissant une liste object en liste de RHS
        /// </summary>
        /// <param name="list">la list a convertir</param>
        /// <returns>une liste de rhs</returns>
        Dictionary<string, List<RHS>> TransformerEnDicoListRHS(TypeIdentSejour typeident, List<List<Object>> list)
        {
            // Same column mapping as TransformerEnListRHS. Each list keeps the row order from the
            // query.
            Dictionary<string, List<RHS>> listerhs = new Dictionary<string, List<RHS>>();
            try
            {
                foreach (List<Object> rhs in list)
                {
                    RHS rhsitem = new RHS();
                    rhsitem.Id = System.Convert.ToInt32(rhs[0]);
                    rhsitem.NumsejourSSR = rhs[1].ToString();
                    rhsitem.NumsejourInterneAramis = rhs[2].ToString();
                    rhsitem.NumAdministratif = rhs[3].ToString();
                    rhsitem.TypeHospit = rhs[4].ToString();
                    rhsitem.NumeroSemaine = rhs[5].ToString();
                    rhsitem.JourneeHWE = rhs[6].ToString();
                    rhsitem.JourneeWE = rhs[7].ToString();
                    rhsitem.NumUm = rhs[8].ToString();
                    if (rhs[9] != System.DBNull.Value)
                    {
                        rhsitem.DateEntree = System.Convert.ToDateTime(rhs[9].ToString());
                    }
                    if (rhs[10] != System.DBNull.Value)
                    {
                        rhsitem.DateSortie = System.Convert.ToDateTime(rhs[10].ToString());
                    }
                    if (rhs[11] != System.DBNull.Value)
                    {
                        rhsitem.DatesPresences = rhs[11].ToString();
                    }

                    // The key follows the identifier type, and any other type falls back to
                    // NumSejourSSR.
                    string clé = rhsitem.NumsejourSSR;
                    if (typeident == TypeIdentSejour.NumAdmin)
                    {
                        clé = rhsitem.NumAdministratif;
                    }
                    else
                    {
                        if (typeident == TypeIdentSejour.NumInterneAramis)
                        {
                            clé = rhsitem.NumsejourInterneAramis;
                        }
                    }
                    //On ajoute dans le dictionnaire, la clé est l'identifiant du séjour selon le type d'identifiant
                    if (!listerhs.ContainsKey(clé))
                    {
                        var listItem = new List<RHS>();
                        listItem.Add(rhsitem);
                        listerhs.Add(clé, listItem);
                    }
                    else
                    {
                        listerhs[clé].Add(rhsitem);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "TransformerEnDicoListRHS");
            }
            return listerhs;
        }

        /// <summary>
        /// Creation de la table RHS
        /// </summary>
        void CreationTableRHS()
        {
            //Verification si la table des RHS existe si oui on la supprime
            try
            {
                if (Etat.BaseEtab.VerificationTableExist(RequeteSSR.TABLE_RHS))
                {
                    //Suppression de la table
                    if (!Etat.BaseEtab.DropTable(string.Format(Requete.DROP_TABLE, RequeteSSR.TABLE_RHS)))
                    {
                        throw new Exception("Erreur suppression table rhs");
                    }
                }

                //créer la table des RHS 
                if (!Etat.BaseEtab.CreationNouvelleTable(RequeteSSR.CREATION_TABLE_RHS))
                {
                    throw new Exception(String.Format(Message.ERREUR_CREATION_TABLE, RequeteSSR.TABLE_RHS));
                }
            }
            catch (Exception e)
            {
                throw new AramisException(e, "CreationTableRHS");
            }
        }

        /// <summary>
        /// Creation de la table RHS datespresences
        /// </summary>
        void CreationTableDateRHS()
        {
            try
            {
                //Verification si la table des rhsdatespresences existe si oui on la supprime
                if (Etat.BaseEtab.VerificationTableExist(RequeteSSR.TABLE_DATERHS))
                {
                    // Unlike the RHS table, the result of this drop is not checked before the
                    // create.
                    Etat.BaseEtab.DropTable(string.Format(Requete.DROP_TABLE, RequeteSSR.TABLE_DATERHS));
                }
                //créer la table des RHS datepresences
                if (!Etat.BaseEtab.CreationNouvelleTable(RequeteSSR.CREATION_TABLE_DATERHS))
                {
                    throw new Exception(String.Format(Message.ERREUR_CREATION_TABLE, RequeteSSR.TABLE_DATERHS));
                }
            }
            catch (Exception e)
            {
                throw new AramisException(e, "CreationTableDateRHS");
            }
        }
    }
}
