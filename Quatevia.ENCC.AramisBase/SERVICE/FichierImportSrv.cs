/*
 * Keeps a database table of the files expected for import and their import results, reached
 * through Etat.BaseEtab, and works out which files are still pending. ListeFichierImportInitial
 * builds the catalogue for the current Etat.ChampPMSI (HAD, SSR or MCO).
 * RecupererFichierImportParId writes that catalogue when the table is missing. All
 * EnregistrerFichierImporter overloads end in the list overload, which creates the table if needed
 * and inserts one row per record. Reads go through TransformationEnListFichierImport, which
 * depends on the column order of the selects. BloquerFichiersEtapeFichier and
 * AnnulerFichierImporte reset import state, and RecupererListeFichierAImporter and
 * VerifImportToutOk derive what remains to import.
 */
using System;
using System.Collections.Generic;
using Quatevia.ENCC.AramisBase.ISERVICE;
using Quatevia.ENCC.AramisBase.Common;
using Quatevia.ENCC.AramisBase.DOMAINE;

namespace Quatevia.ENCC.AramisBase.SERVICE
{
    /// <summary>
    /// Service pour la gestion des fichiers
    /// </summary>
    public class FichierImportSrv : IFichierImportSrv
    {
        /// <summary>
        /// recuperer la liste des fichiers à importer
        /// </summary>
        public List<FichierImport> ListeFichierImportInitial()
        {
            // Starts empty, so a ChampPMSI other than HAD, SSR or MCO gives an empty catalogue
            // rather than null.
            List<FichierImport> listFic = new List<FichierImport>();
            if (Etat.ChampPMSI == champPMSI.HAD)
            {
                listFic = ListeFichierImportHAD();
            }
            else if (Etat.ChampPMSI == champPMSI.SSR)
            {
                listFic = ListeFichierImportSSR();
            }
            else if (Etat.ChampPMSI == champPMSI.MCO)
            {
                listFic = ListeFichierImportMCO();
            }

            return listFic;
        }

        /// <summary>
        /// recuperer la liste des fichiers à importer HAD
        /// </summary>
        private List<FichierImport> ListeFichierImportHAD()
        {
            try
            {
                // Ids are not list positions: "Fichier 4bis" has id 9 and sits between ids 4 and
                // 5. File 3 is the only HAD entry seeded with AImporter true, so it stays pending
                // until imported even without a path. Files 5 and 6 have their flag recomputed
                // from the SA settings in RecupererListeFichierAImporter.
                return new List<FichierImport>
                {
                    new FichierImport(0, "Identifiant séjour", "Correspondance Identifiant séjour", ""),
	new FichierImport(1, "Fichier", "Fichier 1 - Charges de matériel médical en location", ""),
	new FichierImport(2, "Fichier", "Fichier 2 - Charges de matériel médical acheté ou en crédit bail", ""),
	new FichierImport(3, "Fichier", "Fichier 3 - Autres charges au domicile du patient", "",true),
	new FichierImport(4, "Fichier", "Fichier 4 - Charges transitant par les comptes de tiers (ex-OQN)", ""),
	new FichierImport(9, "Fichier", "Fichier 4bis - Médecin traitant spécifique en comptes de tiers (ex-OQN)", ""),
	new FichierImport(5, "Fichier", "Fichier 5 - Minutes des intervenants salariés", ""),
	new FichierImport(6, "Fichier", "Fichier 6 - Suivi des intervenants libéraux", ""),
	new FichierImport(7, "Fichier", "Fichier 7 - Passages comptabilisés dans le cadre des tournées logistiques", ""),
	new FichierImport(8, "Fichier", "Fichier 8 - Consommations d’UO des SAMT produisant des actes pour les patients HAD", "")
    };
            }
            catch (Exception ex)
            {
                // Any failure while building the list is wrapped in AramisException with a method
                // label, the same wrapping used across this class.
                throw new AramisException(ex, "RecupererListeFichierImportHAD");
            }
        }

        /// <summary>
        /// recuperer la liste des fichiers à importer SSR
        /// </summary>
        private List<FichierImport> ListeFichierImportSSR()
        {
            try
            {
                // Each SSR entry carries a Statut: file 7 is limited to Statut.oqn and file 8 to
                // Statut.dgf, and the rest use Statut.dgfoqn. Files 9 and 11 are seeded with
                // AImporter true. Ids 5 and 6 are absent from this catalogue.
                return new List<FichierImport>
                {
                    new FichierImport(0, "Identifiant séjour","Fichier 0 : Correspondance numéro de séjour HAD / numéro interne","",false,Statut.dgfoqn),
	new FichierImport(1,"Correspondance UM-SA","Fichier 1 : Correspondance UM-SAC ou correspondance manuelle","",false,Statut.dgfoqn),
	new FichierImport(2,"Charges directes suivies au séjour","Fichier 2 : Charges de matériel","",false,Statut.dgfoqn),
	new FichierImport(3,"Charges directes suivies au séjour","Fichier 3 : Charges de spécialités pharmaceutiques, PSL, consommables et sous traitances affectables à une séquence (recueil daté)","",false,Statut.dgfoqn),
	new FichierImport(4,"Charges directes suivies au séjour","Fichier 4 : Charges de dispositifs médicaux, transport et sous-traitances affectables à un séjour (recueil non daté","",false,Statut.dgfoqn),
	new FichierImport(7,"Charges directes suivies au séjour","Fichier 7 : Honoraires des médecins libéraux et des intervenants de RR pour les OQN","",false,Statut.oqn),
	new FichierImport(8,"Charges directes suivies au séjour","Fichier 8 : Honoraires de l'activité libérale des patients SSR pour les DG","",false,Statut.dgf),
	new FichierImport(9,"Consommation d'UO des SAC et SAMT par séjour","Fichier 9 : Consommation de SIIPS par séjour et par SAC","",true,Statut.dgfoqn),
	new FichierImport(10,"Consommation d'UO des SAC et SAMT par séjour","Fichier 10 : Consommation d'UO des SAMT Plateaux produisant des actes pour les patients SSR","",false,Statut.dgfoqn),
	new FichierImport(11,"Consommation d'UO des SAC et SAMT par séjour","Fichier 11 : Consommations de minutes des SAMT Plateaux SSR et des SAMT Métiers de RR","",true,Statut.dgfoqn),
	new FichierImport(12,"Suivi au séjour des sections spécifiques du SSR","Fichier 12 : Liste des séjours ayant bénéficié d'un appareil roulant","",false,Statut.dgfoqn),
	new FichierImport(13,"Suivi au séjour des sections spécifiques du SSR","Fichier 13 : Consommations de minutes sur l’atelier d’appareillage","",false,Statut.dgfoqn)
    };
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "ListeFichierImportSSR");
            }
        }

        /// <summary>
        /// recuperer la liste des fichiers à importer MCO
        /// </summary>
        private List<FichierImport> ListeFichierImportMCO()
        {
            try
            {
                // No MCO entry is seeded with AImporter true, so as seeded an MCO file becomes
                // pending only through a non-empty path. Id 11 is "Fichier 4bis" and id 10 carries
                // the "Fichier 20" title, so the numbers in titles do not match ids. Files 8 and 9
                // are restricted to the oqn and dgf statuses.
                return new List<FichierImport>
                {
                    new FichierImport(0,"Identification du séjour","Fichier 0 : Correspondance numéro de RSS-numéro de séjour interne","",false,Statut.dgfoqn),
	new FichierImport(1,"Correspondance UM-SA","Fichier 1 : Correspondance UM-SA","",false,Statut.dgfoqn),
	new FichierImport(2,"Correspondance UM-SA","Fichier 2 : Nombre de journées/séances par SA d’hébergement","",false,Statut.dgfoqn),
	new FichierImport(3,"Consommation d’UO des SAC de réanimation et de SAMT","Fichier 3 : Consommation des UO par séjour et SAMT hors laboratoire","",false,Statut.dgfoqn),
	new FichierImport(4,"Consommation d’UO des SAC de réanimation et de SAMT","Fichier 4 : Consommation des UO par séjour et SAMT de laboratoire","",false,Statut.dgfoqn),
	new FichierImport(11,"Consommation d’UO des SAC de réanimation et de SAMT","Fichier 4bis : Recueil des actes sans nomenclature et de leurs cotations","",false,Statut.dgfoqn),
	new FichierImport(5,"Consommation d’UO des SAC de réanimation et de SAMT","Fichier 5 : Consommation des UO par séjour et SAMT de réanimation","",false,Statut.dgfoqn),
	new FichierImport(6,"Consommation de SIIPS par RUM","Fichier 6 : Consommation de SIIPS par RUM","",false,Statut.dgfoqn),
	new FichierImport(7,"Charges directes affectées au séjour","Fichier 7 : Charges médicales issues de la comptabilité d’exploitation","",false,Statut.dgfoqn),
	new FichierImport(8,"Charges directes affectées au séjour","Fichier 8 : Autres dépenses médicales issues des comptes de tiers pour les établissements ex-OQN","",false,Statut.oqn),
	new FichierImport(9,"Charges directes affectées au séjour","Fichier 9 : Honoraires des PH ou réanimation à l’acte pour les établissements ex-DGF","",false,Statut.dgf),
	new FichierImport(10,"Informations Programmées / Non Programmées","Fichier 20 : Informations Programmées / Non Programmées","",false,Statut.dgfoqn)
    };
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "ListeFichierImportMCO");
            }
        }

        /// <summary>
        /// Recuperer les fichiers à importer dans Atiha
        /// </summary>
        public List<FichierImport> RecupererFichierImporter()
        {
            // Returns an empty list, not an exception, when the table does not exist yet.
            List<FichierImport> list = new List<FichierImport>();
            try
            {
                if (VerifFichierImportExist())
                {
                    // Rows come back as lists of column values and are mapped by position in
                    // TransformationEnListFichierImport.
                    list = TransformationEnListFichierImport(Etat.BaseEtab.Selection(Requete.SELECT_FICHIER));
                }
                return list;
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "RecupererFichierImporter");
            }

        }

        /// <summary>
        /// Recuperer un fichiers par Id
        /// </summary>
        public FichierImport RecupererFichierImportParId(int id)
        {
            // Fallback returned when no row matches the id; it carries the requested id and an
            // empty string.
            FichierImport fichierImport = new FichierImport(id, "");
            try
            {
                if (!VerifFichierImportExist())
                {
                    // Lazily seeds the table with the catalogue for the current ChampPMSI. The
                    // list overload creates the table first, even for an empty catalogue, so the
                    // select below never runs against a missing table.
                    EnregistrerFichierImporter(this.ListeFichierImportInitial());
                }
                // The id is embedded into the query text through string.Format, and only the first
                // matching row is used.
                List<FichierImport> list = TransformationEnListFichierImport(Etat.BaseEtab.Selection(string.Format(Requete.SELECT_FICHIER_PAR_ID, id)));
                if (list != null && list.Count > 0)
                {
                    fichierImport = list[0];
                }
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "RecupererFichierImportParId");
            }
            return fichierImport;
        }

        /// <summary>
        /// Enregistrer un fichiers importer
        /// </summary>
        public void EnregistrerFichierImporter(int idFichier, string cheminFichier, bool importOk, int nbLignes, int nbErrB, int nbErrNB)
        {
            try
            {
                // Uses RecupererFichierImportParId, so the table is seeded first if it is missing,
                // and an unknown id still yields a record carrying that id.
                FichierImport fichierImport = RecupererFichierImportParId(idFichier);
                fichierImport.CheminFichier = cheminFichier;
                fichierImport.ImportOK = importOk;
                fichierImport.NbLignes = nbLignes;
                fichierImport.NbErreurB = nbErrB;
                fichierImport.NbErreurNB = nbErrNB;
                List<FichierImport> list = new List<FichierImport>();
                list.Add(fichierImport);
                // The updated record is written through the list overload, which issues
                // INSERTION_FICHIER with all nine columns, including the TypeInformation,
                // TitreFichier and AImporter values read back from the table.
                this.EnregistrerFichierImporter(list);
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "EnregistrerFichierImporter");
            }
        }

        /// <summary>
        /// Enregistrer un fichiers importer
        /// </summary>
        public void EnregistrerFichierImporter(FichierImport ficAEnregistrer)
        {
            // Wraps the single record in a list; any error handling comes from the list overload.
            List<FichierImport> list = new List<FichierImport>();
            list.Add(ficAEnregistrer);
            this.EnregistrerFichierImporter(list);
        }

        /// <summary>
        /// Enregistrer un fichiers importer
        /// </summary>
        public void EnregistrerFichierImporter(List<FichierImport> listefichieraImporter)
        {
            try
            {
                // Ensures the table exists before the first insert, so callers can save without
                // checking first.
                CreationTableFichierImport();
                // One Format object is reused for every record. Clearing its fields at the start
                // of each iteration keeps one row's values from piling into the next insert.
                Format f = new Format();
                foreach (FichierImport ficImport in listefichieraImporter)
                {
                    f.ChampFormat.Clear();
                    // Fields are added in the same order as the columns that
                    // TransformationEnListFichierImport reads back.
                    f.ChampFormat.Add(new ChampFormat("Id", 0, 0, System.Data.DbType.Int32, ficImport.Id));
                    f.ChampFormat.Add(new ChampFormat("Typeinformation", 0, 150, System.Data.DbType.String, ficImport.TypeInformation));
                    f.ChampFormat.Add(new ChampFormat("TitreFichier", 0, 150, System.Data.DbType.String, ficImport.TitreFichier));
                    f.ChampFormat.Add(new ChampFormat("Chemin", 0, 200, System.Data.DbType.String, ficImport.CheminFichier));
                    f.ChampFormat.Add(new ChampFormat("AImporter", 0, 0, System.Data.DbType.Boolean, ficImport.AImporter));
                    f.ChampFormat.Add(new ChampFormat("ImportOK", 0, 0, System.Data.DbType.Boolean, ficImport.ImportOK));
                    f.ChampFormat.Add(new ChampFormat("NbLignes", 0, 0, System.Data.DbType.Int32, ficImport.NbLignes));
                    f.ChampFormat.Add(new ChampFormat("NbErreurB", 0, 0, System.Data.DbType.Int32, ficImport.NbErreurB));
                    f.ChampFormat.Add(new ChampFormat("NbErreurNB", 0, 0, System.Data.DbType.Int32, ficImport.NbErreurNB));
                    // One insert per record. An empty list inserts nothing but still leaves the
                    // table created.
                    Etat.BaseEtab.Insertion(Requete.INSERTION_FICHIER, f);
                }
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "EnregistrerFichierImporter");
            }
        }

        /// <summary>
        /// recuperer la liste des fichiers a importer
        /// </summary>
        public List<FichierImport> RecupererListeFichierAImporter()
        {
            List<FichierImport> list = new List<FichierImport>();
            SaSrv ser = new SaSrv();

            ser.RecupererTouteSA();
            try
            {
                // Before the table exists this loop sees no rows, so nothing is pending and
                // VerifImportToutOk reports true.
                foreach (FichierImport fic in RecupererFichierImporter())
                {
                    // Id 0, the stay-identifier correspondence, is never returned as pending.
                    if (fic.Id > 0)
                    {
                        // controle du fichier 5 ou 6 en fonction dans l'activité SAC liberale ou salarié
                        if (Etat.ChampPMSI == champPMSI.HAD)
                        {

                            // For HAD, files 5 and 6 get their AImporter value recomputed from the
                            // SA settings on every call. The value is set only on the returned
                            // object and is not written back here.
                            if (fic.Id == 5)
                            {
                                fic.AImporter = Fic5_HAD_Obligatoire();
                            }
                            else if (fic.Id == 6)
                            {
                                fic.AImporter = Fic6_HAD_Obligatoire();
                            }
                        }

                        // si le fichier n'est pas encore importé et que l'on doit l'importer ou qu'il à un chemin
                        if (!fic.ImportOK)
                        {
                            // A file is pending when it is not marked imported and it is either
                            // required or already has a path. Example: an SSR file 9 seeded with
                            // AImporter true and no path is pending. An MCO file 3 with AImporter
                            // false becomes pending only once a path is stored. Either one drops
                            // out once ImportOK is true.
                            if (fic.AImporter || (!string.IsNullOrEmpty(fic.CheminFichier)))
                            {
                                list.Add(fic);
                            }
                        }
                    }
                }

                return list;
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "RecupererListeFichierAImporter");
            }

        }

        /// <summary>
        /// verif si importation terminé
        /// </summary>
        public bool VerifImportToutOk()
        {
            try
            {
                // si aucun fichier non importé terminr le import.
                if (this.RecupererListeFichierAImporter().Count == 0)
                {
                    // An empty pending list counts as a finished import, including when the table
                    // has not been created.
                    return true;
                }
                else
                {
                    return false;
                }

            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "VerifImportToutOk");
            }
        }

        /// <summary>
        /// Bloquer les fichiers à importer en fonction de l'etape de validation
        /// </summary>
        public void BloquerFichiersEtapeFichier(EnumEtape EtapeValide)
        {
            try
            {
                // Does nothing when the table does not exist.
                if (Etat.BaseEtab.VerificationTableExist(Requete.TABLE_FICHIER))
                {
                    Format f = new Format();
                    // The only bound value is ImportOK = false, so the update resets the import
                    // flag on the rows its query and condition select.
                    f.ChampFormat.Add(new ChampFormat("ImportOK", 0, 0, System.Data.DbType.Boolean, false));
                    string condition = string.Empty;
                    string requete = "";
                    if (Etat.ChampPMSI == champPMSI.HAD)
                    {
                        // For HAD the stage argument is ignored, and UPDATE_FICHIER_ETAPE_HAD is
                        // used with no condition appended.
                        requete = Requete.UPDATE_FICHIER_ETAPE_HAD;

                    }
                    else
                    {
                        // For SSR and MCO, stage B_IMPORT or C_PARAM resets every row with id >=
                        // 0. At D_IDENT_SEJ or E_UMSAC, SSR keeps ids 0 and 1 (resets id > 1) and
                        // MCO keeps ids 0 to 2 (resets id > 2). Any other stage appends no
                        // condition. Example: MCO at E_UMSAC runs UPDATE_FICHIER_ETAPE_SSR_MCO + "
                        // where id >2;".
                        if (EtapeValide == EnumEtape.B_IMPORT || EtapeValide == EnumEtape.C_PARAM)
                        {
                            condition = " where id >=0;";
                        }
                        if (Etat.ChampPMSI == champPMSI.SSR)
                        {
                            if (EtapeValide == EnumEtape.D_IDENT_SEJ || EtapeValide == EnumEtape.E_UMSAC)
                            {
                                condition = " where id >1;";
                            }
                        }
                        if (Etat.ChampPMSI == champPMSI.MCO)
                        {
                            if (EtapeValide == EnumEtape.D_IDENT_SEJ || EtapeValide == EnumEtape.E_UMSAC)
                            {
                                condition = " where id >2;";
                            }
                        }

                        requete = Requete.UPDATE_FICHIER_ETAPE_SSR_MCO + condition;
                    }
                    // A false result from ExecuterRequete is turned into an exception, which the
                    // catch below wraps as AramisException.
                    if (!Etat.BaseEtab.ExecuterRequete(requete, f))
                    {
                        throw new Exception(string.Format(Message.ERREUR_DROP_TABLE, Requete.TABLE_FICHIER));
                    }
                }
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "BloquerFichiersEtapeFichier");
            }
        }

        /// <summary>
        /// Annuler l'import d'un fichier
        /// </summary>
        public void AnnulerFichierImporte(int idFichier, EnumEtape etapEnCours)
        {
            Format f = new Format();
            EtapeSrv ser = new EtapeSrv();
            try
            {

                // The file row is reset only if the table exists, but the errors recorded for that
                // file id are deleted in either case.
                if (Etat.BaseEtab.VerificationTableExist(Requete.TABLE_FICHIER))
                {
                    f.ChampFormat.Add(new ChampFormat("id", 0, 0, System.Data.DbType.Int32, idFichier));
                    // The file id is passed as a bound parameter named id rather than formatted
                    // into the query.
                    Etat.BaseEtab.ExecuterRequete(Requete.UPDATE_FICHIER_ANNULER_PARID, f);
                }

                ErreurSrv srv = new ErreurSrv();
                srv.SupprimerErreurParIdFichier(idFichier);
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "AnnulerFichierImporte");
            }
        }

        /// <summary>
        /// verif dans la liste des fichier si le fichier n° 5 est obligatoire
        /// </summary>
        public bool Fic5_HAD_Obligatoire()
        {
            bool res = false;
            SaSrv ser = new SaSrv();
            // Scans every SA without stopping early. A single SA with SuiviSejourHad equal to
            // "SUIVI_MINUTES" makes file 5 required, and an empty SA list leaves it optional.
            foreach (SA item in ser.RecupererTouteSA())
            {
                if (item.SuiviSejourHad == "SUIVI_MINUTES")
                {
                    res = true;
                }
            }
            return res;
        }

        /// <summary>
        /// verif dans la liste des fichier si le fichier n° 6 est obligatoire
        /// </summary>
        public bool Fic6_HAD_Obligatoire()
        {
            bool res = false;
            SaSrv ser = new SaSrv();
            foreach (SA item in ser.RecupererTouteSA())
            {
                // Same scan as Fic5_HAD_Obligatoire but for "SUIVI_MONTANTS". The two tests are
                // independent, so SAs using both modes make files 5 and 6 required together.
                if (item.SuiviSejourHad == "SUIVI_MONTANTS")
                {
                    res = true;
                }
            }
            return res;
        }

        #region private

        /// <summary>
        /// Mapping is by position: Chemin at index 3 goes to the constructor and the other columns
        /// go to properties. A select that returns columns in another order, or fewer than nine,
        /// misassigns fields or throws.
        /// </summary>
        private List<FichierImport> TransformationEnListFichierImport(List<List<Object>> list)
        {
            List<FichierImport> res = new List<FichierImport>();
            try
            {
                //id,    Typeinformation,  TitreFichier,  Chemin,  AImporter, ImportOK,   NbLignes,   NbErreurB,  NbErreurNB

                foreach (List<object> listFichier in list)
                {
                    FichierImport fi = new FichierImport(Convert.ToInt32(listFichier[0]), listFichier[3].ToString());
                    fi.TypeInformation = listFichier[1].ToString();
                    fi.TitreFichier = listFichier[2].ToString();
                    fi.AImporter = Convert.ToBoolean(listFichier[4]);
                    fi.ImportOK = Convert.ToBoolean(listFichier[5]);
                    fi.NbLignes = Convert.ToInt32(listFichier[6]);
                    fi.NbErreurB = Convert.ToInt32(listFichier[7]);
                    fi.NbErreurNB = Convert.ToInt32(listFichier[8]);
                    res.Add(fi);
                }

            }
            catch (Exception e)
            {
                // Rethrown without wrapping; the public caller adds the AramisException context.
                throw e;
            }
            return res;
        }

        private void CreationTableFichierImport()
        {
            try
            {
                // Creates the table only when it is missing. A failed creation becomes an
                // exception naming TABLE_FICHIER.
                if (!Etat.BaseEtab.VerificationTableExist(Requete.TABLE_FICHIER))
                {
                    if (!Etat.BaseEtab.CreationNouvelleTable(Requete.CREATION_TABLE_FICHIER))
                    {
                        throw new Exception(string.Format(Message.ERREUR_CREATION_TABLE, Requete.TABLE_FICHIER));
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }

        }

        /// <summary>
        /// supprimer la table des fichiers importer
        /// </summary>
        public void SupprimerTousFichierImporter()
        {
            try
            {

                if (Etat.BaseEtab.VerificationTableExist(Requete.TABLE_FICHIER))
                {
                    // After the drop, RecupererFichierImporter returns an empty list and the next
                    // RecupererFichierImportParId reseeds the catalogue with unimported rows.
                    if (!Etat.BaseEtab.DropTable(string.Format(Requete.DROP_TABLE, Requete.TABLE_FICHIER)))
                    {
                        throw new Exception(string.Format(Message.ERREUR_DROP_TABLE, Requete.TABLE_FICHIER));
                    }
                }

            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "SupprimerTousFichierImporter");
            }
        }

        /// <summary>
        /// verif si la table des fichiers existe
        /// </summary>
        public bool VerifFichierImportExist()
        {
            bool res = false;
            try
            {
                // Checks only that the table exists. An empty table still counts as existing, so
                // RecupererFichierImportParId will not reseed it.
                if (Etat.BaseEtab.VerificationTableExist(Requete.TABLE_FICHIER))
                {
                    res = true;
                }
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "VerifFichierImportExist");
            }
            return res;
        }

        #endregion
    }
}
