/*
 * Produces the current establishment's export files in one folder. Some are byte copies of files
 * the caller supplies, two are empty placeholders created only when absent, several are
 * semicolon-separated text files built from loaded records, one is a verification line, and one is
 * an HTML error summary made with an XSLT transform. The export folder, the FINESS.year prefix and
 * the list of imported files are fixed when an instance is built, from Etat.EtabEnCours, the
 * configuration settings and FichierImportSrv, so a new instance is needed to see later changes.
 * Each record file writes one line per record and takes that line's sequence numbers from the RHA
 * found with an RHS id. Each Generer method returns the path of the file it wrote, and most of
 * them rethrow failures as AramisException tagged with a method label.
 */
using System;
using System.Data;
using System.Configuration;
using System.IO;
using System.Collections.Generic;
using Quatevia.ENCC.Aramis.DOMAINE;
using Quatevia.ENCC.AramisBase.SERVICE;
using Quatevia.ENCC.AramisBase.DOMAINE;

namespace Quatevia.ENCC.Aramis.Service
{
    /// <summary>
    /// Beyond the values fixed at construction the class keeps no state. Its methods can be called
    /// in any order, but each record file depends on the import flags that were captured when the
    /// instance was built.
    /// </summary>
    public class FichierSortieSSRSrv
    {
        /// <summary>
        /// The constructor loads this list once. The record generators read it by position (indexes
        /// 2 to 11), so the list returned by RecupererFichierImporter must keep that order and hold
        /// at least twelve entries. A shorter list makes the indexer throw
        /// ArgumentOutOfRangeException, which the generators rethrow as AramisException.
        /// GenererFichierErreur walks the whole list instead of indexing it.
        /// </summary>
        private List<FichierImport> _listeFicImp;
        /// <summary>
        /// Field initializers run before the constructor body, so this path already exists when the
        /// directory check runs. The trailing backslash is trimmed from the establishment path and
        /// REP_EXPORT is appended as is: C:\Etab\ with a setting of \Export\ gives C:\Etab\Export\.
        /// File names are later added by plain concatenation, so the setting must end with a
        /// separator for files to land inside the folder. A missing key reads as null and
        /// concatenates as an empty string.
        /// </summary>
        private string _repExport = Etat.EtabEnCours.CheminEtablissement.TrimEnd('\\') + System.Configuration.ConfigurationManager.AppSettings["REP_EXPORT"];
        /// <summary>
        /// This prefix goes on the copied and placeholder files: FINESS, a dot, the current year
        /// value and a trailing dot, so FINESS F and year Y give F.Y. before the file name. The
        /// GenererFic record files, the date, error and verification files append the caller's name
        /// directly to the folder without it.
        /// </summary>
        private string _prefFichierENC = Etat.EtabEnCours.FINESS + "." + Quatevia.ENCC.AramisBase.SERVICE.Etat.ANNEE_EN_COURS + ".";
        /// <summary>
        /// Only the constructor uses this service, to load the import list.
        /// </summary>
        private Quatevia.ENCC.AramisBase.SERVICE.FichierImportSrv _srvFicImport = new Quatevia.ENCC.AramisBase.SERVICE.FichierImportSrv();
        /// <summary>
        /// The export folder exists before any method writes to it, and the import list is taken as
        /// a snapshot, so imports recorded after construction are not seen by this instance.
        /// </summary>
        public FichierSortieSSRSrv()
        {
            //Créer le répertoire d'export des fichiers s'il n'existe pas
            if (!System.IO.Directory.Exists(_repExport))
            {
                // CreateDirectory also creates missing parent folders, and it does nothing if the
                // folder appeared between the check and the call.
                System.IO.Directory.CreateDirectory(_repExport);
            }
            // Loading happens after the folder exists, so a failure here leaves the folder created
            // but throws out of the constructor and yields no instance.
            _listeFicImp = _srvFicImport.RecupererFichierImporter();
        }
        /// <summary>
        /// Copier le fichier legal importé
        /// </summary>
        /// <returns></returns>
        public string GenererFichierLEG(string nomfichier)
        {
            string nomFicOut = null;
            try
            {
                // The target is the export folder, the FINESS.year prefix and the FICHIER_LEG
                // setting. The caller's source path is not checked beforehand, so a missing source
                // makes File.Copy throw FileNotFoundException, which comes back out as
                // AramisException labelled GenererFichierLEG.
                nomFicOut = _repExport + _prefFichierENC + System.Configuration.ConfigurationManager.AppSettings["FICHIER_LEG"];
                //Supprimer le fichier même s'il existe
                System.IO.File.Copy(nomfichier, nomFicOut, true);
            }
            catch (Exception ex)
            {
                //Ecrire le message d'erreur dans log contrôleur
                throw new AramisBase.Common.AramisException(ex, "GenererFichierLEG");
            }
            // Reached only after a successful copy; on failure nomFicOut is never returned because
            // the exception leaves the method first.
            return nomFicOut;
        }

        /// <summary>
        /// Follows the same copy pattern as GenererFichierLEG, with the target named by the
        /// FICHIER_RHA setting; the source bytes are copied without being read or validated.
        /// </summary>
        public string GenererFichierRHA(string nomfichier)
        {
            string nomFicOut = null;
            try
            {
                // Missing settings read as null, so the target would then be the prefix alone,
                // ending in a dot, and the methods would all overwrite that same file.
                nomFicOut = _repExport + _prefFichierENC + System.Configuration.ConfigurationManager.AppSettings["FICHIER_RHA"];
                //Supprimer le fichier même s'il existe
                System.IO.File.Copy(nomfichier, nomFicOut, true);
            }
            catch (Exception ex)
            {
                //Ecrire le message d'erreur dans log contrôleur
                throw new AramisBase.Common.AramisException(ex, "GenererFichierRHA");
            }
            return nomFicOut;
        }

        /// <summary>
        /// Follows the same copy pattern, with the target named by the FICHIER_SSRHA setting.
        /// </summary>
        public string GenererFichierSSRHA(string nomfichier)
        {
            string nomFicOut = null;
            try
            {
                nomFicOut = _repExport + _prefFichierENC + System.Configuration.ConfigurationManager.AppSettings["FICHIER_SSRHA"];
                //Supprimer le fichier même s'il existe
                System.IO.File.Copy(nomfichier, nomFicOut, true);
            }
            catch (Exception ex)
            {
                //Ecrire le message d'erreur dans log contrôleur
                throw new AramisBase.Common.AramisException(ex, "GenererFichierSSRHA");
            }
            return nomFicOut;
        }

        /// <summary>
        /// Follows the same copy pattern, with the target named by the FICHIER_RSFA setting.
        /// </summary>
        public string GenererFichierRSFA(string nomfichier)
        {
            string nomFicOut = null;
            try
            {
                nomFicOut = _repExport + _prefFichierENC + System.Configuration.ConfigurationManager.AppSettings["FICHIER_RSFA"];
                //Supprimer le fichier même s'il existe
                System.IO.File.Copy(nomfichier, nomFicOut, true);
            }
            catch (Exception ex)
            {
                //Ecrire le message d'erreur dans log contrôleur
                throw new AramisBase.Common.AramisException(ex, "GenererFichierRSFA");
            }
            return nomFicOut;
        }

        /// <summary>
        /// Follows the same copy pattern, with the target named by the FICHIER_MED setting.
        /// </summary>
        public string GenererFichierMED(string nomfichier)
        {
            string nomFicOut = null;
            try
            {
                nomFicOut = _repExport + _prefFichierENC + System.Configuration.ConfigurationManager.AppSettings["FICHIER_MED"];
                //Supprimer le fichier même s'il existe
                System.IO.File.Copy(nomfichier, nomFicOut, true);
            }
            catch (Exception ex)
            {
                //Ecrire le message d'erreur dans log contrôleur
                throw new AramisBase.Common.AramisException(ex, "GenererFichierMED");
            }
            return nomFicOut;
        }

        /// <summary>
        /// Follows the same copy pattern, with the target named by the FICHIER_ANO setting.
        /// </summary>
        public string GenererFichierAno(string nomfichier)
        {
            string nomFicOut = null;
            try
            {
                nomFicOut = _repExport + _prefFichierENC + System.Configuration.ConfigurationManager.AppSettings["FICHIER_ANO"];
                //Supprimer le fichier même s'il existe
                System.IO.File.Copy(nomfichier, nomFicOut, true);
            }
            catch (Exception ex)
            {
                //Ecrire le message d'erreur dans log contrôleur
                throw new AramisBase.Common.AramisException(ex, "GenererFichierAno");
            }
            return nomFicOut;
        }

        public string GenererFichierEXPORTPHASE6()
        {
            // The copy methods take their suffix from a configuration key; here the suffix is
            // fixed in code and only the prefixed folder path comes from the instance.
            string nomFicOut = _repExport + _prefFichierENC + "encssr.export_phase6";
            try
            {
                // An existing file is left untouched, contents included, so repeated calls never
                // erase what was placed there; only a missing file is created, empty.
                if (!System.IO.File.Exists(nomFicOut))
                {
                    creeFichierVide(nomFicOut);
                }

            }
            catch (Exception ex)
            {
                //Ecrire le message d'erreur dans log contrôleur
                throw new AramisBase.Common.AramisException(ex, "GenererFichierEXPORTPHASE6");
            }
            return nomFicOut;
        }

        public string GenererFichierEXPORTRTC()
        {
            // The placeholder follows the same rule as the phase 6 file, under its own fixed
            // suffix.
            string nomFicOut = _repExport + _prefFichierENC + "encssr.export_rtc";
            try
            {

                if (!System.IO.File.Exists(nomFicOut))
                {
                    creeFichierVide(nomFicOut);
                }
            }
            catch (Exception ex)
            {
                //Ecrire le message d'erreur dans log contrôleur
                throw new AramisBase.Common.AramisException(ex, "GenererFichierEXPORTRTC");
            }
            return nomFicOut;
        }

        /// <summary>
        /// Opening the writer with append set to false creates the file, or truncates an existing
        /// one to zero length, and closing it at once writes no characters. Nothing is caught here,
        /// so a locked or unreachable path throws straight to the caller; inside the two
        /// placeholder methods that exception becomes an AramisException.
        /// </summary>
        public void creeFichierVide(string sNomFichier)
        {
            StreamWriter myFile = new StreamWriter(sNomFichier, false, System.Text.Encoding.Default);
            myFile.Close();

        }

        /// <summary>
        /// Copier le fichier de controle
        /// </summary>
        /// <returns></returns>       
        public string GenererFichierCtl(string nomfichier)
        {
            string nomFicOut = null;
            try
            {
                // Follows the same copy pattern, with the target named by the FICHIER_CTL setting
                // and failures labelled GenererFichierCtl.
                nomFicOut = _repExport + _prefFichierENC + System.Configuration.ConfigurationManager.AppSettings["FICHIER_CTL"];
                //Supprimer le fichier même s'il existe
                System.IO.File.Copy(nomfichier, nomFicOut, true);
            }
            catch (Exception ex)
            {
                //Ecrire le message d'erreur dans log contrôleur
                throw new AramisBase.Common.AramisException(ex, "GenererFichierCtl");
            }
            return nomFicOut;
        }

        /// <summary>
        /// Génération du fichier sejmat.dat (Consommables actes médicaux)
        /// </summary>
        /// <returns></returns>
        public string GenererFic2_SejMat(string nomfichiersejmat)
        {
            StreamWriter myFile = null;
            string nomFicOut = null;
            try
            {
                // The caller's name is appended straight to the export folder, with no FINESS.year
                // prefix.
                nomFicOut = _repExport + nomfichiersejmat;

                // The writer is opened, and any earlier file truncated, before the import check,
                // so when the matching import failed the method still returns the path of an empty
                // file.
                myFile = new StreamWriter(nomFicOut, false, System.Text.Encoding.Default);

                // Position 2 of the import list is read as this file's import; when its ImportOK
                // is false, no line is written.
                if (_listeFicImp[2].ImportOK)
                {
                    F02_ChargeMatMedSrv srvChargeMatMed = new F02_ChargeMatMedSrv();
                    List<ChargeMatMed> listeMatMed = srvChargeMatMed.RecupererChargeMatMed();
                    foreach (ChargeMatMed val in listeMatMed)
                    {
                        // A new RHASrv is built for every record. If RecupererRHA returned null,
                        // reading Numseqsej below would throw NullReferenceException, wrapped like
                        // any other failure, and the file would stop at the lines already written.
                        RHASrv srvRhs = new RHASrv();
                        RHA rhs = srvRhs.RecupererRHA(val.IdRHSCorresp);
                        String dateDebut = "";
                        String dateFin = "";
                        //Ne pas extraire les dates si elles sont nulles
                        if (val.DateDebut != default(DateTime))
                        {
                            // ddMMyyyy gives eight digits with no separators: day 5 of month 3
                            // becomes 0503 followed by the four-digit year.
                            dateDebut = val.DateDebut.ToString("ddMMyyyy");
                        }
                        if (val.DateFin != default(DateTime))
                        {
                            dateFin = val.DateFin.ToString("ddMMyyyy");
                        }
                        // Each line has five fields, Numseqsej, TypeDepense, start date, end date
                        // and Montant. Empty dates still keep their separators, so every line has
                        // exactly four semicolons.
                        myFile.WriteLine(rhs.Numseqsej + ";" + val.TypeDepense.ToString() + ";" + dateDebut + ";" + dateFin + ";" + val.Montant.ToString());
                    }

                }
            }
            catch (Exception ex)
            {
                throw new AramisBase.Common.AramisException(ex, "GenererFichierSejMat");
            }
            finally
            {
                // The writer is closed whether the loop completed or threw, which flushes buffered
                // lines. After a failure the partly written file stays on disk.
                if (myFile != null)
                {
                    myFile.Close();
                }
            }

            return nomFicOut;
        }

        /// <summary>
        /// Génération du fichier sejdat.dat (Dépenses de spécialité pharmaceutique)
        /// </summary>
        /// <returns></returns>
        public string GenererFic3_SejDat(string nomfichiersejdat)
        {
            StreamWriter myFile = null;

            try
            {
                // The same pattern applies: the file is truncated first, then filled only when the
                // import at position 3 succeeded.
                myFile = new StreamWriter(_repExport + nomfichiersejdat, false, System.Text.Encoding.Default);

                if (_listeFicImp[3].ImportOK)
                {
                    F03_ChargeSpePharmaSrv srvSpePharma = new F03_ChargeSpePharmaSrv();
                    List<ChargeSpePharma> listeSpePharma = srvSpePharma.RecupererTous();
                    foreach (ChargeSpePharma val in listeSpePharma)
                    {
                        RHASrv srvRhs = new RHASrv();
                        RHA rhs = srvRhs.RecupererRHA(val.IdRHSCorresp);
                        // This date gets no default check, unlike the other record files, so an
                        // unset date is written as 01010001.
                        String datesoin = val.Date.ToString("ddMMyyyy");
                        // Each line has seven fields: Numseqsej, Numseqrhs, TypeDepense, date,
                        // Montant, CodeUcdLpp and Flag. Values are concatenated in their default
                        // string form, so a null code or flag leaves its field empty.
                        myFile.WriteLine(rhs.Numseqsej + ";" + rhs.Numseqrhs + ";" + val.TypeDepense + ";" + datesoin + ";" + val.Montant + ";" + val.CodeUcdLpp + ";" + val.Flag);
                    }

                }
            }
            catch (Exception ex)
            {
                throw new AramisBase.Common.AramisException(ex, "GenererFichierSejDat");
            }
            finally
            {
                if (myFile != null)
                {
                    myFile.Close();
                }
            }

            // The path is rebuilt from the same parts as the writer's path, so it names the file
            // that was just closed.
            return _repExport + nomfichiersejdat;
        }

        /// <summary>
        /// Génération du fichier sejnodat.dat (Dépenses hors spécialité pharmaceutique)
        /// </summary>
        /// <returns></returns>
        public string GenererFic4_SejNoDat(string nomfichiersejnodat)
        {
            StreamWriter myFile = null;
            try
            {
                myFile = new StreamWriter(_repExport + nomfichiersejnodat, false, System.Text.Encoding.Default);

                // Position 4 of the import list controls this file.
                if (_listeFicImp[4].ImportOK)
                {
                    F04_ChargeDispoMedSrv srvDispoMed = new F04_ChargeDispoMedSrv();
                    List<ChargeDispoMed> listeDispoMed = srvDispoMed.RecupererTous();

                    foreach (ChargeDispoMed val in listeDispoMed)
                    {
                        RHASrv srvRhs = new RHASrv();
                        RHA rhs = srvRhs.RecupererRHA(val.IdRHSCorresp);
                        // Each line has three fields: Numseqsej, TypeDepense and Montant, with no
                        // date and no RHS sequence number.
                        myFile.WriteLine(rhs.Numseqsej + ";" + val.TypeDepense + ";" + val.Montant);
                    }

                }
            }
            catch (Exception ex)
            {
                throw new AramisBase.Common.AramisException(ex, "GenererFichierSejNoDat");
            }
            finally
            {
                if (myFile != null)
                {
                    myFile.Close();
                }
            }

            return _repExport + nomfichiersejnodat;
        }

        /// <summary>
        /// Génération du fichier sejhon_oqn.dat (Honoraires d'actes libéraux hors qualif. anesthesiste)
        /// </summary>
        /// <returns></returns>
        public string GenererFic7_SejHonOqn(string nomfichiersejHonOqn)
        {
            StreamWriter myFile = null;
            try
            {
                myFile = new StreamWriter(_repExport + nomfichiersejHonOqn, false, System.Text.Encoding.Default);

                // Position 5 of the import list controls this file.
                if (_listeFicImp[5].ImportOK)
                {
                    F07_8_ChargeActLibSrv srvActLib = new F07_8_ChargeActLibSrv();
                    // Statut.OQN chooses which charge records the service returns.
                    // GenererFic8_SejHonoDg reads the same service with Statut.DGN into a separate
                    // file.
                    List<ChargeActLib> listeActLib = srvActLib.RecupererTous(Statut.OQN);

                    foreach (ChargeActLib val in listeActLib)
                    {
                        RHASrv srvRhs = new RHASrv();
                        RHA rhs = srvRhs.RecupererRHA(val.IdRHSCorresp);
                        String date = "";
                        if (val.Date != default(DateTime))
                        {
                            date = val.Date.ToString("ddMMyyyy");
                        }
                        // Each line has six fields: Numseqsej, Numseqrhs, date (empty when unset),
                        // TypeHonoraire, Montant and Flag.
                        myFile.WriteLine(rhs.Numseqsej + ";" + rhs.Numseqrhs + ";" + date + ";" + val.TypeHonoraire + ";" + val.Montant + ";" + val.Flag);
                    }
                }
                // A return inside try still runs the finally block first, so the writer is closed
                // and the file complete before the caller gets the path.
                return _repExport + nomfichiersejHonOqn;
            }
            catch (Exception ex)
            {
                throw new AramisBase.Common.AramisException(ex, "GenererFichierSejHonOqn");
            }
            finally
            {
                if (myFile != null)
                {
                    myFile.Close();
                }
            }


        }

        /// <summary>
        /// Génération du fichier sejhono_dg.dat (Honoraires d'actes libéraux avec qualif. anesthesiste)
        /// </summary>
        /// <returns></returns>
        public string GenererFic8_SejHonoDg(string nomfichiersejHonoDg)
        {
            StreamWriter myFile = null;
            try
            {
                myFile = new StreamWriter(_repExport + nomfichiersejHonoDg, false, System.Text.Encoding.Default);

                // Position 6 of the import list controls this file.
                if (_listeFicImp[6].ImportOK)
                {
                    F07_8_ChargeActLibSrv srvActLib = new F07_8_ChargeActLibSrv();
                    List<ChargeActLib> listeActLib = srvActLib.RecupererTous(Statut.DGN);
                    foreach (ChargeActLib val in listeActLib)
                    {
                        RHASrv srvRhs = new RHASrv();
                        RHA rhs = srvRhs.RecupererRHA(val.IdRHSCorresp);
                        String date = "";
                        if (val.Date != default(DateTime))
                        {
                            date = val.Date.ToString("ddMMyyyy");
                        }
                        // The layout is the same six fields as the OQN file, filled from the DGN
                        // records.
                        myFile.WriteLine(rhs.Numseqsej + ";" + rhs.Numseqrhs + ";" + date + ";" + val.TypeHonoraire + ";" + val.Montant + ";" + val.Flag);
                    }
                }

                return _repExport + nomfichiersejHonoDg;
            }
            catch (Exception ex)
            {
                throw new AramisBase.Common.AramisException(ex, "GenererFichierSejHonoDg");
            }
            finally
            {
                if (myFile != null)
                {
                    myFile.Close();
                }
            }


        }

        /// <summary>
        /// Génération du fichier sejsiips.dat (Consommation SIPS)
        /// </summary>
        /// <returns></returns>
        public string GenererFic9_SejSiips(string nomfichiersejsiips)
        {
            StreamWriter myFile = null;
            try
            {
                myFile = new StreamWriter(_repExport + nomfichiersejsiips, false, System.Text.Encoding.Default);

                // Position 7 of the import list controls this file.
                if (_listeFicImp[7].ImportOK)
                {
                    F09_ConsoSIIPSSACSrv srvConsoSIIPS = new F09_ConsoSIIPSSACSrv();
                    List<ConsoSIIPSSAC> listeSIIPS = srvConsoSIIPS.RecupererTous();
                    RHSSrv srvRhs = new RHSSrv();
                    // A single RHASrv serves every record in this method, and the lookup key is
                    // the record's IdRhsCorresp.
                    RHASrv srvRha = new RHASrv();
                    foreach (ConsoSIIPSSAC val in listeSIIPS)
                    {
                        RHA rhs = srvRha.RecupererRHA(val.IdRhsCorresp);
                        String date = "";
                        if (val.Date != default(DateTime))
                        {
                            date = val.Date.ToString("ddMMyyyy");
                        }
                        // Each line has eight fields: Numseqsej, Numseqrhs, NumSACCorresp, date,
                        // JoursPresences, then the base, technical and relational SIIPS points in
                        // that order.
                        myFile.WriteLine(rhs.Numseqsej + ";" + rhs.Numseqrhs + ";" + val.NumSACCorresp + ";" + date + ";" + val.JoursPresences + ";" + val.PointSIIPSBase + ";" + val.PointSIIPSTechnique + ";" + val.PointSIIPSRelationel);
                    }
                }

                return _repExport + nomfichiersejsiips;
            }
            catch (Exception ex)
            {
                throw new AramisBase.Common.AramisException(ex, "GenererFichierSejSiips");
            }
            finally
            {
                if (myFile != null)
                {
                    myFile.Close();
                }
            }


        }

        /// <summary>
        /// Génération du fichier sejuomt.dat (Consommation UO)
        /// </summary>
        /// <returns></returns>
        public string GenererFic10_SejUoMt(string nomfichiersejuomt)
        {
            StreamWriter myFile = null;
            try
            {
                myFile = new StreamWriter(_repExport + nomfichiersejuomt, false, System.Text.Encoding.Default);

                // Position 8 of the import list controls this file.
                if (_listeFicImp[8].ImportOK)
                {
                    F10_ConsoUOSAMTPSrv srvConsoUOSAMTP = new F10_ConsoUOSAMTPSrv();
                    List<ConsoUOSAMTP> listeConsoUOSAMTP = srvConsoUOSAMTP.RecupererTous();

                    foreach (ConsoUOSAMTP val in listeConsoUOSAMTP)
                    {
                        RHASrv srvRhs = new RHASrv();
                        RHA rhs = srvRhs.RecupererRHA(val.IdRHSCorresp);
                        // Each line has four fields: Numseqsej, NombreUOConso, NumeroSAMT and
                        // CodeActe.
                        myFile.WriteLine(rhs.Numseqsej + ";" + val.NombreUOConso + ";" + val.NumeroSAMT + ";" + val.CodeActe);
                    }
                }

                return _repExport + nomfichiersejuomt;
            }
            catch (Exception ex)
            {
                throw new AramisBase.Common.AramisException(ex, "GenererFichierSejUoMt");
            }
            finally
            {
                if (myFile != null)
                {
                    myFile.Close();
                }
            }


        }

        /// <summary>
        /// Génération du fichier sejmin.dat (Consommation des minutes)
        /// </summary>
        /// <returns></returns>
        public string GenererFic11_SejMin(string nomfichiersejmin)
        {
            StreamWriter myFile = null;
            try
            {
                myFile = new StreamWriter(_repExport + nomfichiersejmin, false, System.Text.Encoding.Default);

                // Position 9 of the import list controls this file.
                if (_listeFicImp[9].ImportOK)
                {
                    F11_ConsoMSAMTPMetierSrv srvConsoMSAMTPM = new F11_ConsoMSAMTPMetierSrv();
                    List<CONSOMSAMTPMetier> listeConsoMSAMTP = srvConsoMSAMTPM.RecupererTous();
                    foreach (CONSOMSAMTPMetier val in listeConsoMSAMTP)
                    {
                        RHASrv srvRhs = new RHASrv();
                        RHA rhs = srvRhs.RecupererRHA(val.IdRHSCorresp);
                        String date = "";
                        if (val.Date != default(DateTime))
                        {
                            date = val.Date.ToString("ddMMyyyy");
                        }
                        // Each line has twelve fields, ending with the two patient modulators and
                        // Flag. CodecdARR is upper-cased with the current culture, so a null code
                        // throws NullReferenceException and ends the file at that record.
                        myFile.WriteLine(rhs.Numseqsej + ";" + rhs.Numseqrhs + ";" + date + ";" + val.CodecdARR.ToUpper() + ";" + val.DureeActe + ";" + val.NumeroSAMTM + ";" + val.NumeroSAMTP + ";" + val.CodeAppareillage + ";" + val.CodeModulateurLieu + ";" + val.CodeModulateurPatient1 + ";" + val.CodeModulateurPatient2 + ";" + val.Flag);
                    }
                }

                return _repExport + nomfichiersejmin;
            }
            catch (Exception ex)
            {
                throw new AramisBase.Common.AramisException(ex, "GenererFichierSejMin");
            }
            finally
            {
                if (myFile != null)
                {
                    myFile.Close();
                }
            }


        }

        /// <summary>
        /// Génération du fichier sejrouln.dat (Appareils roulants)
        /// </summary>
        /// <returns></returns>
        public string GenererFic12_SejRoulant(string nomfichiersejroulant)
        {
            StreamWriter myFile = null;
            try
            {
                myFile = new StreamWriter(_repExport + nomfichiersejroulant, false, System.Text.Encoding.Default);

                // Position 10 of the import list controls this file.
                if (_listeFicImp[10].ImportOK)
                {
                    F12_AppareilRoulantSrv srvAppRoulant = new F12_AppareilRoulantSrv();
                    List<AppareilRoulant> listeAppRoulant = srvAppRoulant.RecupererTous();

                    foreach (AppareilRoulant val in listeAppRoulant)
                    {
                        RHASrv srvRhs = new RHASrv();
                        RHA rhs = srvRhs.RecupererRHA(val.IdRHSCorresp);
                        // Each line has two fields: Numseqsej and CodeSa.
                        myFile.WriteLine(rhs.Numseqsej + ";" + val.CodeSa);
                    }
                }

                return _repExport + nomfichiersejroulant;
            }
            catch (Exception ex)
            {
                throw new AramisBase.Common.AramisException(ex, "GenererFichierSejRoulant");
            }
            finally
            {
                if (myFile != null)
                {
                    myFile.Close();
                }
            }



        }

        /// <summary>
        /// Génération du fichier sejconf.dat (Conso. Prothèses)
        /// </summary>
        /// <returns></returns>
        public string GenererFic13_SejConf(string nomfichiersejconf)
        {
            StreamWriter myFile = null;
            try
            {
                myFile = new StreamWriter(_repExport + nomfichiersejconf, false, System.Text.Encoding.Default);

                // Position 11 of the import list controls this file, the last index the generators
                // use.
                if (_listeFicImp[11].ImportOK)
                {
                    F13_ConsoProtheseSrv srvConsoProthese = new F13_ConsoProtheseSrv();
                    List<CONSOProthese> listeConsoPro = srvConsoProthese.RecupererTous();

                    foreach (CONSOProthese val in listeConsoPro)
                    {
                        RHASrv srvRhs = new RHASrv();
                        RHA rhs = srvRhs.RecupererRHA(val.IdRHSCorresp);
                        // Each line has three fields: Numseqsej, CodeSa and NombreMinute.
                        myFile.WriteLine(rhs.Numseqsej + ";" + val.CodeSa + ";" + val.NombreMinute);
                    }





                }

                return _repExport + nomfichiersejconf;
            }
            catch (Exception ex)
            {
                throw new AramisBase.Common.AramisException(ex, "GenererFichierSejConf");
            }
            finally
            {
                if (myFile != null)
                {
                    myFile.Close();
                }
            }


        }

        /// <summary>
        /// Génération du fichier daterha.dat (Date premier et dernier jour de présence)
        /// </summary>
        /// <returns></returns>
        public string GenererFichierDateRHA(string nomfichierdaterha)
        {
            StreamWriter myFile = null;
            try
            {
                SaSrv srvSa = new SaSrv();

                // The file is truncated before the RHS list is loaded, so a failed load leaves an
                // empty file behind.
                myFile = new StreamWriter(_repExport + nomfichierdaterha, false, System.Text.Encoding.Default);
                RHSSrv srvRhs = new RHSSrv();
                RHASrv srvRha = new RHASrv();

                // No import flag is checked here: every RHS returned is written, even when the
                // record files above came out empty.
                List<RHS> listeRHS = srvRhs.RecupererTousRHS();
                foreach (RHS rhs in listeRHS)
                {
                    String datedebut = "";
                    String datefin = "";
                    // The first and last presence dates come from two separate queries per RHS.
                    // They get no default check, so an unset date would be written as 01010001.
                    DateTime datedebutRHS = srvRhs.RecupererPremiereDatePresenceRHS(rhs.Id);
                    DateTime datefinRHS = srvRhs.RecupererDerniereDatePresenceRHS(rhs.Id);
                    datedebut = datedebutRHS.ToString("ddMMyyyy");
                    // The SA number read next is looked up per RHS from the current FINESS and the
                    // RHS's NumUm before its Numero is taken; a null result would throw
                    // NullReferenceException.
                    datefin = datefinRHS.ToString("ddMMyyyy");
                    //Récupérer le numéro de la SA de l'UM
                    String NumSa = srvSa.RecupererSAParUM(Etat.EtabEnCours.FINESS, rhs.NumUm, false).Numero;
                    //Récupérer le numéro semaine like Nx
                    int NumeroSemaine = Convert.ToInt32(rhs.NumeroSemaine.Substring(0, 2));
                    // The week value kept is the integer in the first two characters of
                    // NumeroSemaine, so a value starting with 03 is written as 3. A shorter value
                    // throws ArgumentOutOfRangeException and non-digits throw FormatException. The
                    // RHA is found with the RHS id, the same key the other files reach through
                    // IdRHSCorresp.
                    RHA rha = srvRha.RecupererRHA(rhs.Id);
                    // Each line has six fields: Numseqsej, Numseqrhs, the SA number, first date,
                    // last date and the week number.
                    myFile.WriteLine(rha.Numseqsej + ";" + rha.Numseqrhs + ";" + NumSa + ";" + datedebut + ";" + datefin + ";" + NumeroSemaine.ToString());
                }
                return _repExport + nomfichierdaterha;
            }
            catch (Exception ex)
            {
                throw new AramisBase.Common.AramisException(ex, "GenererFichierDateRHA");
            }
            finally
            {
                if (myFile != null)
                {
                    myFile.Close();
                }
            }


        }

        /// <summary>
        /// Génére le rapport de synthèse d'erreur (avec transformation Xslt d'un XML de dataset)
        /// </summary>
        /// <param name="nomfichier"></param>
        /// <returns></returns>
        public string GenererFichierErreur(string nomfichier)
        {
            // The given name gets .html, and the intermediate XML is that path plus .xml, so
            // synthese gives synthese.html and synthese.html.xml. This method has no try/catch, so
            // failures reach the caller unwrapped.
            string nomfichierout = _repExport + nomfichier + ".html";

            // Controleur de générations des résultats
            Quatevia.ENCC.AramisBase.SERVICE.dsControle dsControle = new AramisBase.SERVICE.dsControle();
            // The synthesis entry is created with Id 0, and the loop below reports only imports
            // with a positive Id that imported successfully.
            dsControle.FichierEnControl = new FichierImport(0, "Synthèse d'erreur");

            ControlerSrv controleSrv = new ControlerSrv();
            ErreurSrv srvErreur = new ErreurSrv();

            //Récupérér chaque rapport de synthèse
            foreach (FichierImport ficImp in _listeFicImp)
            {
                if (ficImp.Id > 0 && ficImp.ImportOK)
                {
                    Rapport mainReport = new Rapport();
                    mainReport.NumRapport = ficImp.Id.ToString();
                    mainReport.Description = ficImp.TitreFichier;

                    // Récupérer la liste d'erreur du fichier en cours
                    System.Data.DataTable dt = new System.Data.DataTable();
                    // Columns added by name alone are string-typed, so the integer count and the
                    // boolean set below are stored as text, for example True or False, in the XML.
                    dt.Columns.Add("Code erreur");
                    dt.Columns.Add("Libellé");
                    dt.Columns.Add("Nombre");
                    dt.Columns.Add("Taux");
                    dt.Columns.Add("Bloquant");
                    // Retourne : 0 Id || 1 Erreur || 2 nbr ligne/ligne || 3 est bloquant || 4 num ligne || 5 message

                    foreach (List<object> listErreurIn in srvErreur.RecupererListeErreurSynthese(ficImp.Id))
                    {
                        System.Data.DataRow row = dt.NewRow();
                        // Values map by position: index 0 to the code, 1 to the label, 2 to the
                        // count and 3 to the blocking flag. Indexes 4 and 5 are ignored.
                        row[0] = Convert.ToString(listErreurIn[0]);
                        row[1] = Convert.ToString(listErreurIn[1]);
                        row[2] = Convert.ToInt32(listErreurIn[2]);
                        // The rate is the error count divided by the file's NbLignes: 3 errors in
                        // 200 lines gives 0.015, shown as 1.50 % with the current culture's
                        // decimal separator. When NbLignes is 0, the decimal division throws
                        // DivideByZeroException out of this method.
                        decimal pourcent = Convert.ToDecimal(listErreurIn[2]) / ficImp.NbLignes;
                        row[3] = (pourcent * 100).ToString("0.00") + " %";
                        row[4] =  Convert.ToBoolean(listErreurIn[3]);
                        dt.Rows.Add(row);
                    }

                    mainReport.DonneesRapport = dt;
                    // Because the dataset is passed by ref, AjouterRapportDsControl may replace
                    // the instance as well as add the report to it.
                    controleSrv.AjouterRapportDsControl(ref dsControle, mainReport);
                }
            }
            //Finaliser le rapport de synthèse au format xml
            dsControle.WriteXml(nomfichierout + ".xml");

            //Puis transformer avec le fichier xslt
            System.Xml.Xsl.XslCompiledTransform transform = new System.Xml.Xsl.XslCompiledTransform();
            // The stylesheet is read from an IHM folder under the application's startup directory,
            // so it must be deployed beside the executable.
            transform.Load(System.Windows.Forms.Application.StartupPath + @"\IHM\SyntheseErreur.xslt");
            // The transform reads the intermediate XML and writes the HTML report at the returned
            // path.
            transform.Transform(nomfichierout + ".xml", nomfichierout);
            // Deletion happens only after a successful transform. If Load or Transform throws, the
            // intermediate .xml stays in the export folder.
            if (File.Exists(nomfichierout + ".xml"))
            {
                //Supprimer le fichier after
                File.Delete(nomfichierout + ".xml");
            }
            return nomfichierout;
        }

        /// <summary>
        /// Génération du fichier VerifPMSI
        /// </summary>
        /// <param name="nomfichier"></param>
        /// <returns></returns>
        public string GenererFichierVerPmsi(string nomfichier, string edSignatureApp)
        {
            StreamWriter myFile = null;
            try
            {
                // The file holds exactly two lines: the header and one data line whose nine fields
                // follow the header's order.
                myFile = new StreamWriter(_repExport + nomfichier, false, System.Text.Encoding.Default);

                VerPMSISRV srvVerPMSI = new VerPMSISRV();
                myFile.WriteLine("periode;version;signature_logiciel;signature_archive;identifiant;parcours;nb_RHS_err_format;nb_RHS_hors_periode;nb_RHA_pb_unicite");
                #region 1 - Période
                //test via case à cocher
                string ligne = string.Empty;
                // Test mode gives TEST followed by the year; any other value gives M, the month, a
                // space and the year. Each value is written in its own string form, so its
                // formatting carries through.
                if (Etat.EtabEnCours.PeriodeModeTest == true)
                {
                    // Fields 1 to 4 are the period, the application's ProductVersion, the
                    // signature passed by the caller and the archive signature from VerPMSISRV.
                    // The string ends with a separator, ready for the next field.
                    ligne = "TEST " + Etat.EtabEnCours.PeriodeAnnee + ";" + System.Windows.Forms.Application.ProductVersion + ";" + edSignatureApp + ";" + srvVerPMSI.ObtenirSignatureArchive() + ";";
                }
                else
                {
                    ligne = "M" + Etat.EtabEnCours.PeriodeMois + " " + Etat.EtabEnCours.PeriodeAnnee + ";" + System.Windows.Forms.Application.ProductVersion + ";" + edSignatureApp + ";" + srvVerPMSI.ObtenirSignatureArchive() + ";";
                }
                
                #endregion

                #region 2 - Identifiant
                // The identifier code is 1 for NDA, 2 for NumDossier and 3 for any other value.
                if (Quatevia.ENCC.AramisBase.SERVICE.Etat.EtabEnCours.IdentSej == TypeIdentSejour.NDA)
                {
                    ligne = ligne + "1;";
                }
                else if (Quatevia.ENCC.AramisBase.SERVICE.Etat.EtabEnCours.IdentSej == TypeIdentSejour.NumDossier)
                {
                    ligne = ligne + "2;";
                }
                else
                {//IPP
                    ligne = ligne + "3;";
                }
                #endregion

                #region 3 - Parcours
                // The parcours code is 1 when ObtenirTypeUmSac reports FichierPatient and 2 for
                // any other type.
                if (srvVerPMSI.ObtenirTypeUmSac() == VerPMSISRV.TypeImportUMSAC.FichierPatient)
                {
                    ligne = ligne + "1;";
                }
                else
                {
                    ligne = ligne + "2;";
                }
                #endregion

                #region 4 - Nb erreurs format RHS
                // A result of -1 means no count and is written as an empty field. Otherwise the
                // count is fetched a second time, and that second result is the one written.
                if (srvVerPMSI.ObtenirNbRhsErrFormat() == -1)
                {
                    ligne = ligne + ";";
                }
                else
                {
                    ligne = ligne + srvVerPMSI.ObtenirNbRhsErrFormat() + ";";
                }
                #endregion

                #region 5 - Nb RHS hors période
                // The same -1 rule applies, again with a second call for the value written.
                if (srvVerPMSI.ObtenirNbRhsHorsPeriode() == -1)
                {
                    ligne = ligne + ";";
                }
                else
                {
                    ligne = ligne + srvVerPMSI.ObtenirNbRhsHorsPeriode() + ";";
                }
                #endregion

                #region 6 - Nb RHA double signataires
                // The last field has no trailing separator; it holds the number of entries
                // RecupererTousLesDoublonsRHS returns.
                ligne = ligne + new SejourDoublonSrv().RecupererTousLesDoublonsRHS().Count.ToString();
                #endregion

                myFile.WriteLine(ligne);

            }
            catch (Exception ex)
            {
                throw new AramisBase.Common.AramisException(ex, "GenererFichierSejDat");
            }
            finally
            {
                if (myFile != null)
                {
                    myFile.Close();
                }
            }


            // The path is returned only when no exception escaped, and by then the finally block
            // has closed the file.
            return _repExport + nomfichier;
        }

        /// <summary>
        /// Calcul de la signature MD5 d'une chaine
        /// </summary>
        /// <param name="strText">Texte a "signer"</param>
        /// <returns>Hash du texte</returns>
        public string toMD5(string strText)
        {
            // Encoding.Default pour conserver les caractères accentués (Encoding.ASCII renvoie 63 (?) pour é)
            byte[] b = System.Text.Encoding.Default.GetBytes(strText);
            // A null strText already throws ArgumentNullException from GetBytes, before this try
            // is entered.
            try
            {

            
            System.Security.Cryptography.MD5CryptoServiceProvider x = new System.Security.Cryptography.MD5CryptoServiceProvider();
            // The bytes depend on the default encoding, so the same text may hash differently on
            // machines with different default code pages. ComputeHash returns 16 bytes, which
            // become a 32-character hex string.
            byte[] bs = x.ComputeHash(b);
            System.Text.StringBuilder s = new System.Text.StringBuilder();
            foreach (byte bb in bs)
            {
                // Bytes below 16 would print as a single hex digit, so a leading 0 keeps every
                // byte at two characters: 10 becomes 0A, while 171 gives AB directly.
                if (bb < 16)
                {
                    //Le X majuscule est important pour avoir une sortie uniquement en majuscule
                    s.Append("0" + bb.ToString("X"));

                }
                else
                {
                    s.Append(bb.ToString("X"));
                }
            }

            // Every byte adds two characters, so the result is always 32 characters long.
            return s.ToString();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
