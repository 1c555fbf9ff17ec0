/*
 * Checks a two-column file of stay identifier and SA code, and stores the accepted lines as
 * AppareilRoulant rows in a table that can be read back. Each line is checked for format, an
 * existing RHS, an SA code among the allowed domicile SAs, and duplicate pairs. Accepted lines are
 * collected in _lstAppareilRoulant and counted per SA. After the file is read, each allowed SA
 * must have appeared at least once. Only a run with no error writes the table through Enregistrer
 * and adds report R014; RecupererTous reads the stored rows back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Quatevia.ENCC.AramisBase.Common;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.SERVICE;
using Quatevia.ENCC.Aramis.DATA;
using Quatevia.ENCC.Aramis.DOMAINE;

using System.Configuration;

using System.Data;
using System.IO;

namespace Quatevia.ENCC.Aramis.Service
{
    public class F12_AppareilRoulantSrv : FichierEntreeSSRSrv
    {
        

        /// <summary>
        /// Replaced by a new list at each ControleFichier call, so ListAppareilRoulant exposes only
        /// the last file's accepted lines, even when that file had errors.
        /// </summary>
        List<AppareilRoulant> _lstAppareilRoulant = new List<AppareilRoulant>();

        public List<AppareilRoulant> ListAppareilRoulant
        {
            get { return _lstAppareilRoulant; }
        }

        /// <summary>
        /// Controle du fichier
        /// Lecture du fichier
        /// Vérification de la structure
        /// Insertion en table temporaire
        /// </summary>
        /// <param name="nomfichier"></param>
        /// <returns></returns>
        public dsControle ControleFichier(string nomfichier)
        {
            StreamReader sr = null;
            bool erreur = false;

            // pour sortir le message d'avertissement et le détail des erreurs
            _dsControl = new dsControle();
            _dsControl.FichierEnControl = new FichierImport(12, nomfichier);
            _lstAppareilRoulant = new List<AppareilRoulant>();

            //pour le rapport
            string rapportEreur = ConfigurationManager.AppSettings["RAPPORT_APPAREILROULANT"] + ".csv";

            // Called before the try, so anything it throws is not wrapped in AramisException, and
            // the finally block with its report and ValiderEtapFichier does not run.
            VerifierFichierDetailErreurOuvert(_nomRepFichiers + rapportEreur);

            try
            {
                string texte = null;
                //'on parcourt les lignes du fichier
                int numligne = 0;
                bool ligneEnEreu = false;
                sr = new StreamReader(nomfichier);

                // lstIdSej holds the "identifier;SA" keys of lines that reached the duplicate
                // check. lstCodeSA holds every non-empty SA column, including those from lines
                // with other errors.
                List<String> lstIdSej = new List<string>();
                List<String> lstCodeSA = new List<string>();

                // Counts the accepted lines per SA code; its entries become the rows of report
                // R014.
                Dictionary<string, int> dicSA_Nb = new Dictionary<string, int>();


                List<SA> CodeSaAvecDrt = new List<SA>();

                List<SA> _lstSa = new SaSrv().RecupererSAParType(TypeSA.Domicile);
                // On garde les SA 936612P et 936612Q
                if (_lstSa.Count > 0)
                {
                    // Only domicile SAs whose number starts with this prefix are kept. They are
                    // the only codes accepted in column 2, and each must appear in the file. If
                    // the list is empty, every line fails F12-C02 and no F12-C04 is raised.
                    foreach (SA s in _lstSa)
                    {
                        if (s.Numero.StartsWith("936612"))
                            CodeSaAvecDrt.Add(s);
                    }
                }

                RHSSrv rhsSrv = new RHSSrv();

                Nbligne = 0;

                while ((texte = sr.ReadLine()) != null)//'je boucle sur les lignes du fichier.
                {
                    Nbligne++;
                    numligne++;
                    ligneEnEreu = false;

                    //Contrôle
                    if (!string.IsNullOrEmpty(texte.Trim()))
                    {
                        // A new object is made for each non-empty line, filled as checks pass, and
                        // kept only if the whole line passes.
                        AppareilRoulant appareilRoulant = new AppareilRoulant();


                        if (!controledelimiteur(texte))
                        {
                            AjouterErreurDsControl(ref _dsControl, "CG001", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG001, texte, true, numligne);
                            ligneEnEreu = true;
                        }

                        // Unlike in the identification file, this check runs even after a
                        // delimiter error, so one line can be reported with both CG001 and CG002.
                        if (!controleNombreChamp(texte, 2))
                        {
                            AjouterErreurDsControl(ref _dsControl, "CG002", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG002, texte, true, numligne);
                            ligneEnEreu = true;
                        }

                        if (!ligneEnEreu)
                        {
                            string[] parts = texte.Split(';');
                            Utils.TransformationParametre(ref parts, ref texte);


                            // Identifiant du séjour
                            if (!controlChampNonNull(parts[0]))
                            {
                                AjouterErreurDsControl(ref _dsControl, "CG006", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG006, texte, true, numligne);
                                ligneEnEreu = true;
                            }
                            else
                            {
                                // The RHS is looked up using the establishment's IdentSej setting.
                                // When several match, only the first one's Id is kept.
                                List<RHS> lstRHS = FichierEntreeSSRSrv.ObtenirListeRHS(Etat.EtabEnCours.IdentSej, parts[0]);

                                if (lstRHS.Count <= 0)
                                {
                                    AjouterErreurDsControl(ref _dsControl, "CG007", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG007, texte, true, numligne);
                                    ligneEnEreu = true;
                                }
                                else
                                {
                                    appareilRoulant.Identifiantsejour = parts[0];
                                    appareilRoulant.IdRHSCorresp = lstRHS[0].Id;
                                }
                            }


                            // Sa
                            if (!controlChampNonNull(parts[1]))
                            {
                                AjouterErreurDsControl(ref _dsControl, "F12-C03", Controle.LIB_F12_C03, texte, true, numligne);
                                ligneEnEreu = true;
                            }
                            else
                            {
                                appareilRoulant.CodeSa = parts[1];
                                // Collected before the line is known to be valid, so an SA seen
                                // only on rejected lines still counts as present for F12-C04.
                                lstCodeSA.Add(parts[1]);
                            }

                            if (!ligneEnEreu)
                            {
                                // Duplicates are judged on the exact pair: "S1;A" twice gives
                                // F12-C01 on the second line, while "S1;A" and "S1;B" are both
                                // checked normally.
                                if (lstIdSej.Contains(parts[0] + ";" + parts[1]))
                                {
                                    AjouterErreurDsControl(ref _dsControl, "F12-C01", Controle.LIB_F12_C01, texte, true, numligne);
                                    ligneEnEreu = true;
                                }
                                else
                                {
                                    // Code SA
                                    bool trouve = false;
                                    foreach (SA sa in CodeSaAvecDrt)
                                    {
                                        if (sa.Numero == parts[1])
                                        {
                                            trouve = true;
                                        }
                                    }
                                    if (trouve == false)
                                    {
                                        AjouterErreurDsControl(ref _dsControl, "F12-C02", Controle.LIB_F12_C02, texte, true, numligne);
                                        ligneEnEreu = true;
                                    }

                                    // The pair is recorded even when F12-C02 was just raised, so a
                                    // repeat of an invalid line is reported as F12-C01, not
                                    // F12-C02.
                                    lstIdSej.Add(parts[0] + ";" + parts[1]);
                                }
                            }
                        }

                        if (!ligneEnEreu)
                        {
                            _lstAppareilRoulant.Add(appareilRoulant);

                            // Remplissage du dictionnaire pour le rapport
                            if (!dicSA_Nb.ContainsKey(appareilRoulant.CodeSa))
                            {
                                // For example, accepted lines with SA codes A, A and B leave A=2
                                // and B=1.
                                dicSA_Nb.Add(appareilRoulant.CodeSa, 0);
                            }
                            dicSA_Nb[appareilRoulant.CodeSa] += 1;
                        }

                        erreur |= ligneEnEreu;

                    }

                }

                //Controle Services
                foreach (SA sa in CodeSaAvecDrt)
                {
                    // An allowed SA absent from every column 2 is reported once. It has no line of
                    // its own, so the last line number read is passed.
                    bool tr2 = false;
                    foreach (string codesa in lstCodeSA)
                    {
                        if (codesa == sa.Numero)
                        {
                            tr2 = true;
                        }
                    }
                    if (tr2 == false)
                    {
                        AjouterErreurDsControl(ref _dsControl, "F12-C04", Controle.LIB_F12_C04, sa.Numero, true, numligne);
                        erreur = true;
                    }
                }

                //'On apppelle la procédure qui enregistre l'état en cours du fichier dans la base SQLITE

                if (!erreur)
                {
                    // Enregistrer recreates the table, so it then holds only this file's lines.
                    // Nothing is written when any line check or F12-C04 failed.
                    Enregistrer(_lstAppareilRoulant);

                    // Génération rapport
                    Rapport r = new Rapport();
                    r.NumRapport = "R014";
                    r.Description = "Nombre de séjours ayant bénéficié d'un appareil roulant par SA";

                    DataTable dtRapport = new DataTable();
                    dtRapport.Columns.Add("SA");
                    dtRapport.Columns.Add("Nombre de séjours");

                    foreach (string sa in dicSA_Nb.Keys)
                    {
                        dtRapport.Rows.Add(new object[] { sa, dicSA_Nb[sa] });
                    }

                    r.DonneesRapport = dtRapport;

                    // The report is attached only on an error-free run.
                    AjouterRapportDsControl(ref _dsControl, r);

                }
            }
            catch (ControlerSrv.AnnulationImportException)
            {
                // A cancelled import is not rethrown: it counts as an error, and the control data
                // gathered so far is returned.
                erreur = true;
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "ControleFichier");
            }
            finally
            {
                // Runs on every exit. The error report uses Nbligne, the total of lines read
                // including blank ones.
                EnregistrerDsControl(_dsControl, erreur, Nbligne, rapportEreur);

                if (sr != null)
                {
                    sr.Close();
                }

                // Also runs on every exit, after the report is written and the reader is closed.
                ValiderEtapFichier();
            }

            return _dsControl;
        }


        /// <summary>
        /// Writes the given list as the new content of the table. The table is dropped and created
        /// first, then all rows go in one batch insert. Any failure, including a false insert
        /// result, is rethrown as AramisException naming this method.
        /// </summary>
        public void Enregistrer(List<AppareilRoulant> lstAppareilRoulant)
        {
            try
            {
                CreationTableAppareilRoulant();

                // insertion du fichier
                List<Format> lstFormat = new List<Format>();
                foreach (AppareilRoulant o in lstAppareilRoulant)
                {
                    Format f = new Format();
                    f.ChampFormat.Add(new ChampFormat("IdentifiantSejour", 0, 0, DbType.String, o.Identifiantsejour));
                    f.ChampFormat.Add(new ChampFormat("CodeSA", 0, 0, DbType.String, o.CodeSa));
                    // IdRHS is bound as Int32; the other two columns are bound as strings.
                    f.ChampFormat.Add(new ChampFormat("IdRHS", 0, 0, DbType.Int32, o.IdRHSCorresp));

                    lstFormat.Add(f);
                }

                // Insertion en lot
                if (!Etat.BaseEtab.Insertion(RequeteSSR.INSERTION_APPAREIL_ROULANT, lstFormat))
                {
                    throw new Exception(string.Format(Message.ERREUR_INSERTION_TABLE, RequeteSSR.INSERTION_APPAREIL_ROULANT));
                }
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "Enregistrer");
            }
        }


        /// <summary>
        /// Création de la table appareil roulant
        /// </summary>
        private void CreationTableAppareilRoulant()
        {
            try
            {
                if (Etat.BaseEtab.VerificationTableExist(RequeteSSR.TABLE_APPAREILROULANT))
                {
                    Etat.BaseEtab.DropTable(string.Format(Requete.DROP_TABLE, RequeteSSR.TABLE_APPAREILROULANT));
                }

                // Only a failed create raises an error here; the drop's return value is not
                // tested.
                if (!Etat.BaseEtab.CreationNouvelleTable(RequeteSSR.CREATION_TABLE_APPAREILROULANT))
                {
                    throw new Exception(string.Format(Message.ERREUR_CREATION_TABLE, RequeteSSR.TABLE_APPAREILROULANT));
                }
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "CreationTableAppareilRoulant");
            }
        }


        /// <summary>
        /// Récupérer tous les appareils roulants en table
        /// </summary>
        /// <returns></returns>
        public List<AppareilRoulant> RecupererTous()
        {
            try
            {
                // A missing table, for example before any error-free run, gives an empty list
                // instead of an error.
                if (Etat.BaseEtab.VerificationTableExist(RequeteSSR.TABLE_APPAREILROULANT))
                {
                    return TransformeEnListeAppareilRoulant(Etat.BaseEtab.Selection(RequeteSSR.SELECT_APPAREILROULANT));
                }
                return new List<AppareilRoulant>();
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "RecupererTous");
            }

        }

        /// <summary>
        /// Transforme une liste d'objet en une liste d'appareil roulant
        /// </summary>
        /// <param name="lst"></param>
        /// <returns></returns>
        private List<AppareilRoulant> TransformeEnListeAppareilRoulant(List<List<object>> lst)
        {
            List<AppareilRoulant> lstAr = new List<AppareilRoulant>();
            //Id, identifiantSejour, codeSA, idRHS
            try
            {
                // Each row must follow the select's column order Id, identifiantSejour, codeSA,
                // idRHS. A null in a text column makes ToString throw, which is rethrown as
                // AramisException.
                foreach (List<object> list in lst)
                {
                    AppareilRoulant ap = new AppareilRoulant();
                    ap.Id = Convert.ToInt32(list[0]);
                    ap.Identifiantsejour = list[1].ToString();
                    ap.CodeSa = list[2].ToString();
                    ap.IdRHSCorresp = Convert.ToInt32(list[3]);

                    lstAr.Add(ap);
                }
                return lstAr;
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "TransformeEnListeAppareilRoulant");
            }
        }

    }
}
