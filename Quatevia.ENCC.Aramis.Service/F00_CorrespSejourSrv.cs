/*
 * Checks a two-column file that pairs each PMSI stay number with an internal stay number. When
 * nothing fails, it applies the internal numbers to the RHS data. Each line is checked for its
 * delimiter, its field count, empty fields and an existing RHS for the PMSI number. Valid pairs
 * are collected and bulk-inserted into a temporary table that is recreated first. Queries on that
 * table then report the F0-C02 and F0-C04 cases, the update runs only if no error was found, and
 * the table is dropped again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Configuration;

using System.IO;
using System.Data;

using Quatevia.ENCC.AramisBase.Common;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.SERVICE;
using Quatevia.ENCC.Aramis.DOMAINE;

namespace Quatevia.ENCC.Aramis.Service
{
    public class F00_CorrespSejourSrv : FichierEntreeSSRSrv
    {

        /// <summary>
        /// Controle du fichier d'identification des séjours
        /// Lecture du fichier
        /// Vérification de la structure
        /// Insertion en table temporaire
        /// recheche du nrhs dans aramis pour mise à jour du nrhs interne
        /// </summary>
        /// <param name="nomfichier"></param>
        /// <returns></returns>
        public dsControle ControleFichierIdentificationSejour(string nomfichier)
        {
            StreamReader sr = null;
            bool erreur = false;
            bool ligneEnEreu = false;  // si TRUE alors la ligne sera affichée dans le fichier rapport erreur
            // Counts every line, blank ones included, so reported line numbers match the file; it
            // is also the count given to the error report in the finally block.
            int numligne = 0;

            // pour sortir le message d'avertissement et le détail des erreurs
            _dsControl = new dsControle();
            _dsControl.FichierEnControl = new FichierImport(_idfichier, nomfichier);
            RHSSrv rhsSrv = new RHSSrv();

            try
            {
                sr = new StreamReader(nomfichier);
                string texte = null;

                // Suppression et création de la table temporaire
                if (Etat.BaseEtab.VerificationTableExist(Requete.TABLE_CORRESP_SEJOUR))
                {
                    if (!Etat.BaseEtab.DropTable(string.Format(Requete.DROP_TABLE, Requete.TABLE_CORRESP_SEJOUR)))
                    {
                        throw new Exception("Problème suppression table CORRESP_SEJOUR");
                    }
                }
                // Dropping and then recreating leaves an empty table, so rows from an earlier run
                // cannot reach the queries that follow the loop.
                if (!Etat.BaseEtab.CreationNouvelleTable(Requete.CREATION_TABLE_CORRESP_SEJOUR))
                {
                    throw new Exception("Problème création table CORRESP_SEJOUR");
                }

                List<Format> lstFormatCorrespsej = new List<Format>();

                // Nbligne is incremented in step with numligne.
                Nbligne = 0;

                // Traiter le fichier en entrée
                // Contrôler la structure
                // Constituer une liste pour un eventuel enregistrement
                while ((texte = sr.ReadLine()) != null)//Je boucle sur les lignes du fichier.
                {
                    // Reset for each line so that one line's errors do not mark the next.
                    ligneEnEreu = false;

                    numligne++;
                    Nbligne++;
                    //Contrôle

                    if (!string.IsNullOrEmpty(texte.Trim()))
                    {
                        // Empty or whitespace-only lines are counted but not checked. The
                        // delimiter and field-count checks exclude each other: a line failing
                        // CG001 is not also reported as CG002.
                        if (!controledelimiteur(texte))
                        {
                            AjouterErreurDsControl(ref _dsControl, "CG001", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG001, texte, true, numligne);
                            ligneEnEreu = true;
                        }
                        else if (!controleNombreChamp(texte, 2))
                        {
                            AjouterErreurDsControl(ref _dsControl, "CG002", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG002, texte, true, numligne);
                            ligneEnEreu = true;
                        }

                        if (!ligneEnEreu)
                        {
                            string[] parts = texte.Split(';');
                            // Both the fields and the line are passed by ref and may be rewritten;
                            // the error entries below carry the line as it leaves this call.
                            Utils.TransformationParametre(ref parts, ref texte);

                            // N° de séjour PMSI
                            if (!controlChampNonNull(parts[0]))
                            {
                                AjouterErreurDsControl(ref _dsControl, "F0-C01", Controle.LIB_F0_C01, texte, true, numligne);
                                ligneEnEreu = true;
                            }

                            // N° de séjour interne
                            if (!controlChampNonNull(parts[1]))
                            {
                                AjouterErreurDsControl(ref _dsControl, "F0-C03", Controle.LIB_F0_C03, texte, true, numligne);
                                ligneEnEreu = true;
                            }

                            if (!ligneEnEreu)
                            {
                                // A row is built only when both numbers are present. Each row also
                                // carries the current establishment's FINESS, so a line "P1;I1"
                                // gives the row (FINESS, P1, I1).
                                Format f = new Format();
                                f.ChampFormat.Add(new ChampFormat("Finess", 0, 0, DbType.String, Etat.EtabEnCours.FINESS));
                                f.ChampFormat.Add(new ChampFormat("NumSejourPmsi", 0, 0, DbType.String, parts[0]));
                                f.ChampFormat.Add(new ChampFormat("NumSejourInterne", 0, 0, DbType.String, parts[1]));
                                lstFormatCorrespsej.Add(f);
                            }

                            //Contrôles services
                            // -> présence du séjour PMSI dans Aramis
                            if (rhsSrv.RecupererRHS(TypeIdentSejour.CLE_PMSI, parts[0]).Count <= 0)
                            {
                                // This lookup runs even when a field check above failed, so one
                                // line can get both F0-C01/F0-C03 and CG007. A line already added
                                // to the insert list can still be flagged here.
                                AjouterErreurDsControl(ref _dsControl, "CG007", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG007, texte, true, numligne);
                                ligneEnEreu = true;
                            }


                        }

                        // Once any line fails, erreur stays true; it decides whether the update
                        // below runs.
                        erreur |= ligneEnEreu;
                    }

                }

                // Constituer la requète d'insertion
                if (!Etat.BaseEtab.Insertion(Requete.INSERTION_CORRESP_SEJOUR, lstFormatCorrespsej))
                {
                    // The insert happens even when lines failed, because the queries below read
                    // this table.
                    throw new Exception("Problème insertion CORRESP_SEJOUR");
                }


                // Séjour présent dans le RHS mais pas la table temp correspondance
                int fictifId = 0;
                // These errors do not belong to a file line, so they get negative numbers -1, -2,
                // ... in place of a line number; column 0 of each row is the reported value.
                foreach (List<object> t in Etat.BaseEtab.Selection(RequeteSSR.SELECT_SEJOUR_MANQUANT_CORRESP_SEJOUR))
                {
                    fictifId--;
                    erreur = true;
                    AjouterErreurDsControl(ref _dsControl, "F0-C02", Controle.LIB_F0_C02, t[0].ToString(), true, fictifId);
                }

                // Contrôle entrée en place des deux N°séjours
                // ERR n°1
                fictifId = 0;
                // The counter restarts at 0 here but not before the second query, so the numbers
                // run on: two rows here and one below give -1, -2, -3. Column 1 of each row is
                // reported.
                foreach (List<object> t in Etat.BaseEtab.Selection(Requete.SELECT_CC4_NUMSEJ_PMSI))
                {
                    fictifId--;
                    erreur = true;
                    AjouterErreurDsControl(ref _dsControl, "F0-C04", Controle.LIB_F0_C04, t[1].ToString(), true, fictifId);
                }
                // ERR n°2
                foreach (List<object> t in Etat.BaseEtab.Selection(Requete.SELECT_CC4_NUMSEJ_INTERNE))
                {
                    fictifId--;
                    erreur = true;
                    AjouterErreurDsControl(ref _dsControl, "F0-C04", Controle.LIB_F0_C04, t[1].ToString(), true, fictifId);
                }

                if (erreur == false)
                {
                    // Reached only when no line error and no query row was reported above.
                    rhsSrv.MiseAjourNumSejourInterneAramis(nomfichier);
                    ListeTousRHS_Dico = null;
                }

                // Suppression table temporaire
                if (Etat.BaseEtab.VerificationTableExist(Requete.TABLE_CORRESP_SEJOUR))
                {
                    if (!Etat.BaseEtab.DropTable(string.Format(Requete.DROP_TABLE, Requete.TABLE_CORRESP_SEJOUR)))
                    {
                        throw new Exception("Problème suppression table CORRESP_SEJOUR");
                    }
                }
            }
            catch (ControlerSrv.AnnulationImportException)
            {
                // A cancelled import is not rethrown: it is recorded as an error and the control
                // data gathered so far is returned.
                erreur = true;
            }
            catch (Exception ex)
            {
                // Any other failure is wrapped with this method's name and rethrown, after the
                // finally block runs.
                throw new AramisException(ex, "ControleFichierIdentificationSejour");
            }
            finally
            {
                // Runs on every exit, including a rethrow, so the report named by the
                // RAPPORT_ERREUR_IDENTSEJ setting is always written with the number of lines read.
                EnregistrerDsControl(_dsControl, erreur, numligne, ConfigurationManager.AppSettings["RAPPORT_ERREUR_IDENTSEJ"] + ".csv");

                if (sr != null)
                {
                    sr.Close();
                }
            }

            return _dsControl;
        }


    }
}
