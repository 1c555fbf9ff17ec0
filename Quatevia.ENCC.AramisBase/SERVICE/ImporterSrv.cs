/*
 * Imports establishment parameters and locates validated PMSI archives for the current
 * establishment held in Etat.EtabEnCours. ImportArcanH unzips a parameter archive into the
 * establishment's temporary folder, checks its manifest checksum, FINESS and status, collects
 * extra key/value lines and reloads the SA tables from the archived list. ChargerInfoPMSI reads
 * connection settings, tests the connection, then queries the platform per establishment and
 * stores the archive name, signature and info table in fields. The RecupereFichierValiderEPmsi
 * overloads read those fields or per-establishment values, so ChargerInfoPMSI must run first. They
 * then search the backup folder, or in test mode a single in/out zip pair, and return the data
 * path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Quatevia.ENCC.AramisBase.COMMON;
using Quatevia.ENCC.AramisBase.Common;
using Quatevia.ENCC.AramisBase.DAL;
using Quatevia.ENCC.AramisBase.DAO;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.DTO;
using Quatevia.ENCC.AramisBase.ISERVICE;
using Quatevia.ENCC.AramisBase.COMMON.Interfaces;
using Quatevia.ePMSI;
using System.Configuration;
using Quatevia.ePMSI.ePmsiInfo;
using Quatevia.ePMSI.Tools;
using EnumParamEpmsi = Quatevia.ePMSI.ePmsiInfo.EnumParamEpmsi;
using ePmsiInfo = Quatevia.ePMSI.ePmsiInfo;
using Quatevia.Outils.ZipLib;

namespace Quatevia.ENCC.AramisBase.SERVICE
{
    /// <summary>
    /// Keeps state between calls: the connection configuration plus the archive name, signature and
    /// info table from the last ChargerInfoPMSI run, read back by the short
    /// RecupereFichierValiderEPmsi overload.
    /// </summary>
    public class ImporterSrv : ControlerSrv, IImporterSrv
    {
        #region PARAMETRES EPOP
        private EPOPClientConfiguration _configClientEpop=null;
        /// <summary>
        /// Each read builds a new configuration, loads it from file and replaces _configClientEpop,
        /// so settings saved in between are picked up. Any load failure becomes an AramisException
        /// asking the user to check the connection parameters.
        /// </summary>
        public EPOPClientConfiguration ConfigParamEpop
        {
            get
            {
                _configClientEpop = new EPOPClientConfiguration();
                try
                {
                   
                        _configClientEpop.LoadFromFile();
                        return _configClientEpop;
                    
                }
                catch (Exception ex)
                {
                    throw new AramisException("Erreur de connexion. Veuillez vérifier les paramétres de connexion à la plateforme via le menu Paramètres.\n Erreur :" +ex.Message, "ConfigParamEpop");
                }
            }
        }
        #endregion
        #region PARAMETRE INFO 

        /// <summary>
        /// Holds an empty string before lookup, "KO" when any lookup lacked an archive name, or the
        /// found name(s); for several geographic establishments the names are joined with newlines.
        /// </summary>
        private String _nomArchivePMSI = null;
        public String NomArchivePMSI
        {
            get
            {
                return _nomArchivePMSI;
            }
          
        }

        /// <summary>
        /// Filled only on the SSR path of ChargerInfoPMSI; other fields keep their info table on
        /// each EtablissementGeo.
        /// </summary>
        private Hashtable _infosPmsi = null;
        public Hashtable InfoPMSI
        {
            get
            {
                return _infosPmsi;
            }
          
        }

        /// <summary>
        /// Signature of the last queried establishment; "KO" or empty makes
        /// RecupereFichierValiderEPmsi report that no data was transmitted.
        /// </summary>
        private String _signatureArchivePMSI = null;
        public String SignatureArchivePMSI
        {
            get
            {
                return _signatureArchivePMSI;
            }
          
        }
        #endregion


        #region IMPORT ARCANH
        /// <summary>
        /// Importer un fichier ARCAnH
        /// </summary>
        /// <param name="fichier"></param>
        /// <returns></returns>
        public bool ImportArcanH(string fichier)
        {
            // The extra values read from the archive go into a throwaway dictionary, so callers
            // who need them must use the ref overload.
            Dictionary<string, string> tmpValueSupp = new Dictionary<string, string>();
            return ImportArcanH(fichier, ref tmpValueSupp);
        }
        /// <summary>
        /// The ref dictionary is filled with Add, so a key it already holds, or a key repeated in
        /// Data.TXT, throws and comes out wrapped as an AramisException.
        /// </summary>
        public bool ImportArcanH(string fichier, ref Dictionary<string, string> dataEtabSuppl)
        {
            bool retour = false;
            SaSrv _saSrv = new SaSrv();
            QuateviaZipNetLib _zipLib = new QuateviaZipNetLib();
          
            
            try
            {
                // The temporary folder is wiped and recreated so files from an earlier extraction
                // cannot pass the existence checks below. Paths are built by plain concatenation,
                // so the REP_TEMP setting must end with a separator.
                string REP_ARCHIVE = Etat.EtabEnCours.CheminEtablissement + ConfigurationManager.AppSettings["REP_TEMP"];
                if (Directory.Exists(REP_ARCHIVE))
                {
                    Directory.Delete(REP_ARCHIVE, true);
                }
                Directory.CreateDirectory(REP_ARCHIVE);

                if (!File.Exists(fichier))
                {
                    throw new AramisInfoException("Le fichier indiqué n'existe pas.");
                }
                _zipLib.ZipFileName = fichier;
                _zipLib.OutputFolder = REP_ARCHIVE;
                // UnauthorizedAccessException is rethrown as is and then wrapped by the outer
                // handler; IOException gets a read-error message; any other unzip failure is
                // reported as a file not coming from the expected tool.
                try
                {
                    _zipLib.Unzip();
                }
                catch (UnauthorizedAccessException uaex)
                { throw uaex; }
                catch (IOException ioex)
                {
                    throw new AramisException("Un problème est survenue à l'ouverture du fichier : \n"  + ioex.Message, "ImportArcanH - Unzipp");
                }
                catch (Exception)
                {
                    throw new AramisInfoException("Ce fichier ne provient pas d'ARCAnH ou il a été modifié", "ImportArcanH - Unzipp");
                }

                // All three entries must exist before reading; a missing one is reported the same
                // way as a tampered archive.
                if (!File.Exists(REP_ARCHIVE + "Data.TXT"))
                {
                    throw new AramisInfoException("Ce fichier ne provient pas d'ARCAnH ou il a été modifié");
                }
                if (!File.Exists(REP_ARCHIVE + "SA_ARCANH.TXT"))
                {
                    throw new AramisInfoException("Ce fichier ne provient pas d'ARCAnH ou il a été modifié");
                }
                if (!File.Exists(REP_ARCHIVE + "manifeste.mnf"))
                {
                    throw new AramisInfoException("Ce fichier ne provient pas d'ARCAnH ou il a été modifié");
                }
                // calcul du checksum sur Data.TXT et SA_ARCANH.TXT
                StreamReader fichierMnf = new StreamReader(REP_ARCHIVE + "manifeste.mnf");
                // Only the manifest's first line is read; it must equal the checksum computed over
                // Data.TXT then SA_ARCANH.TXT, in that order.
                string checksumArcanhFromMnf = fichierMnf.ReadLine();
                fichierMnf.Close();
                string[] fichiersIn = { REP_ARCHIVE + "Data.TXT", REP_ARCHIVE + "SA_ARCANH.TXT" };
                if (checksumArcanhFromMnf != ControlIntegrite.CalculVersion(fichiersIn))
                {
                    // On a mismatch with a debugger attached, the user gets an information box and
                    // the import continues; without a debugger it stops.
                    if (!System.Diagnostics.Debugger.IsAttached)
                    {
                        throw new AramisInfoException("Ce fichier ne provient pas d'ARCAnH ou il a été modifié.");
                    }
                    else
                    {
                        MessageEnc.MessageInfo(" ****   Message DEBUG pour info ******", "Ce fichier ne provient pas d'ARCAnH ou il a été modifié.");
                    }
                }

                // lecture du fichier Data.TXT
                StreamReader fichierData = null;
                try
                {
                    fichierData = new StreamReader(REP_ARCHIVE + "Data.TXT", Encoding.Default);
                    // Data.TXT header is four fixed lines: algorithm version (skipped), FINESS,
                    // company name, establishment type. The type is lowercased before it is
                    // compared.
                    fichierData.ReadLine(); // version de l'algo
                    string etablissement = fichierData.ReadLine();// Etablissement
                    string raisonSociale = fichierData.ReadLine();// Raison sociale
                    string typeEtab = fichierData.ReadLine().ToLower();// type d'établissement

                    // Incohérence de l'établissement
                    if (etablissement != Etat.EtabEnCours.FINESS)
                    {
                        throw new AramisInfoException("Le FINESS contenu dans le fichier ARCAnH est différent du FINESS en cours.\nFINESS ArcanH : " + etablissement);
                    }

                    // incoherence du type d'établissement
                    if (Etat.EtabEnCours.Statut == DOMAINE.Statut.dgf && typeEtab != "public" || Etat.EtabEnCours.Statut == DOMAINE.Statut.oqn && typeEtab != "prive")
                    {
                        throw new AramisInfoException("Le statut de l'établissement contenu dans le fichier ARCAnH est différent du statut en cours.\nStatut ArcanH : " + typeEtab);
                    }
                    // Assigned before the SA tables are replaced, so it stays changed even if the
                    // SA import fails below.
                    Etat.EtabEnCours.RaisonSociale = raisonSociale;

                    string data;
                    int i = 1;
                    // Every remaining line counts toward i, keyed or not. Example: lines "A;1"
                    // then "B" give A→1 and DATA_SUPPL_2→B. Only the first two fields of a line
                    // are used.
                    while ((data = fichierData.ReadLine()) != null)
                    {
                        string[] arrData = data.Split(';');
                        if (arrData.Length > 1)
                        {
                            dataEtabSuppl.Add(arrData[0], arrData[1]);
                        }
                        else
                        {
                            dataEtabSuppl.Add("DATA_SUPPL_" + i, arrData[0]);
                        }
                        i++;
                    }

                }
                finally
                {
                    if (fichierData != null)
                    {
                        fichierData.Close();
                    }
                }
                // The UMSA table is cleared before the SA table, then both are refilled from the
                // archived SA list; a false return from Enregistrer is reported to the user.
                _saSrv.SupprimerTableUMSA();
                _saSrv.SupprimerTableSA();

                if (!_saSrv.Enregistrer(REP_ARCHIVE + "SA_ARCANH.TXT"))
                {
                    throw new AramisInfoException("Problème sur l'import de la liste de SA");
                }
                // The source file is recorded only after every step has succeeded.
                Etat.EtabEnCours.FichierParam = fichier;
                retour = true;
            }
            catch (AramisInfoException aie)
            {
                // Information errors keep their message but their window title is always replaced;
                // all other errors are wrapped as AramisException.
                aie.TitreFenetre = "ImportArcanH";
                throw aie;
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "ImportArcanH");

            }
        
            return retour;
        }

        /// <summary>
        /// Récupère sur la plateforme les informations de transmission PMSI pour la période choisie
        /// </summary>
        /// <param name="periodeChoisie">période à importer</param>
        /// <returns></returns>
        public Boolean ChargerInfoPMSI(Periode periodeChoisie)
        {
            try
            {
                // Needs a current establishment with a FINESS, a dgf or oqn status and a PMSI
                // field other than RIEN.
                if (Etat.EtabEnCours == null || String.IsNullOrEmpty(Etat.EtabEnCours.FINESS) || (Etat.EtabEnCours.Statut != DOMAINE.Statut.dgf && Etat.EtabEnCours.Statut != DOMAINE.Statut.oqn) || Etat.ChampPMSI == DOMAINE.champPMSI.RIEN)
                {
                    throw new Exception("Il faut définir Etat.EtabEnCours.Finess, Etat.EtabEnCours.Statut et Etat.ChampPMSI");
                }
                // Reset first so names from a previous run are not appended to in the
                // multi-establishment loop.
                _nomArchivePMSI = String.Empty;
                // EPOP
                try
                {
                    _configClientEpop = ConfigParamEpop;
                }
                catch(Exception e)
                {
                    throw e;
                }
                // One parameter object is built and reused; each later lookup overwrites its
                // Finess and, in the loop, its Periode.
                ParamInfoPMSI tmpParam = CreerParamInfoPMSI(periodeChoisie, Etat.EtabEnCours.FINESS, Etat.EtabEnCours.Statut);
                // A failed connection returns false with the archive name left empty and the other
                // fields unchanged, instead of throwing.
                if (!TestConnexion())
                {
                    return false;
                }
                // SSR queries the establishment's own FINESS once; other fields query each
                // geographic establishment in ListEtabGeoDialyse.
                if (Etat.ChampPMSI == DOMAINE.champPMSI.SSR)
                {
                    GetInfoPMSI infoPMSITmp = ChargerInfoPMSI_Etablissement(Etat.EtabEnCours.FINESS, tmpParam);
                    _signatureArchivePMSI = infoPMSITmp.SignatureArchive;
                    _infosPmsi = infoPMSITmp.InfosPMSI;
                    if (infoPMSITmp.InfosPMSI != null && infoPMSITmp.InfosPMSI.Contains(GetInfoPMSI.enumValeurCle.archiveName.ToString()))
                    {
                        _nomArchivePMSI = infoPMSITmp.InfosPMSI[GetInfoPMSI.enumValeurCle.archiveName.ToString()].ToString();
                    }
                    else
                    {
                        _nomArchivePMSI = "KO";
                    }
                }
                else
                {

                    foreach (EtablissementGeo etabgeo in Etat.EtabEnCours.ListEtabGeoDialyse)
                    {
                        // For this one geographic FINESS the period sent is forced to 6; every
                        // other establishment uses the chosen month.
                        if (etabgeo.FinessGeo == "670780162")
                            tmpParam.Periode = 6;
                        else
                            tmpParam.Periode = periodeChoisie.Mois;
                        GetInfoPMSI infoPMSITmp = ChargerInfoPMSI_Etablissement(etabgeo.FinessGeo, tmpParam);
                        etabgeo.InfoPMSI = infoPMSITmp.InfosPMSI;
                        // Once any establishment lacks an archive name the result is "KO" and
                        // stays "KO" for the rest of the loop. With an empty list the name stays
                        // an empty string.
                        if (_nomArchivePMSI != "KO" && etabgeo.InfoPMSI != null && etabgeo.InfoPMSI.Contains(GetInfoPMSI.enumValeurCle.archiveName.ToString()))
                        {
                            _nomArchivePMSI += etabgeo.NomArchivePMSI + "\n";
                        }
                        else
                        {
                            _nomArchivePMSI = "KO";
                        }
                        // Overwritten on each pass, so only the last establishment's signature is
                        // kept.
                        _signatureArchivePMSI = infoPMSITmp.SignatureArchive;

                    }
                }
                return true;
            }

            catch (Exception ex)
            {
                // Every failure here, including AramisInfoException, is wrapped as an
                // AramisException.
                throw new AramisException(ex, "ChargerInfoPMSI");
            }
        }
        public ParamInfoPMSI CreerParamInfoPMSI(Periode periodeChoisie, string finess, DOMAINE.Statut statut)
        {
            ParamInfoPMSI tmpParam = new ParamInfoPMSI();
            tmpParam.Finess = finess;
            ParamSrv paramSrv = new ParamSrv();
            // The environment value is uppercased before comparison: DEVEL and VALID select their
            // own platform address, anything else selects production.
            String strEnv = paramSrv.ObtenirEnvironnementPMSI();
            if (strEnv.ToUpper() == "DEVEL")
            {
                tmpParam.UrlAdressEpmsi = "https://devel-epmsi.plateforme.example/findFileData.do?";
            }
            else if (strEnv.ToUpper() == "VALID")
            {
                tmpParam.UrlAdressEpmsi = "https://valid-epmsi.plateforme.example/findFileData.do?";
            }
            else
                tmpParam.UrlAdressEpmsi = "https://epmsi.plateforme.example/findFileData.do?";
            tmpParam.Annee = periodeChoisie.Annee;
            tmpParam.Periode = periodeChoisie.Mois;
            // A field other than SSR, HAD or MCO leaves ChampDuPMSI at its default value.
            if (Etat.ChampPMSI == DOMAINE.champPMSI.SSR)
            {
                tmpParam.ChampDuPMSI = EnumParamEpmsi.ChampPMSI.SSR;
            }
            else if (Etat.ChampPMSI == DOMAINE.champPMSI.HAD)
            {
                tmpParam.ChampDuPMSI = EnumParamEpmsi.ChampPMSI.HAD;
            }
            else if (Etat.ChampPMSI == DOMAINE.champPMSI.MCO)
            {
                tmpParam.ChampDuPMSI = EnumParamEpmsi.ChampPMSI.MCO;
            }

            // Any status other than dgf, oqn included, maps to OQN.
            if (statut == DOMAINE.Statut.dgf)
            {
                tmpParam.StatutEtablissement = EnumParamEpmsi.StatutEtab.DG;
            }
            else
            {
                tmpParam.StatutEtablissement = EnumParamEpmsi.StatutEtab.OQN;
            }
            return tmpParam;
        }
        public GetInfoPMSI ChargerInfoPMSI_Etablissement(string finess, ParamInfoPMSI param)
        {
            // Writes the FINESS into the caller's parameter object. _configClientEpop must already
            // be loaded by ChargerInfoPMSI or TestConnexion, and proxy settings are attached only
            // when UseProxy is set.
            param.Finess = finess;
            GetInfoPMSI tmpInfoFromEpmsi = new GetInfoPMSI(param);
            if (_configClientEpop.UseProxy)
                tmpInfoFromEpmsi.ProxyParam = Library.CreateProxy(_configClientEpop.UseProxy, _configClientEpop.ProxyHost, _configClientEpop.ProxyPort, _configClientEpop.UseProxyAutentification, _configClientEpop.ProxyUser, _configClientEpop.ProxyPassword);
            return tmpInfoFromEpmsi;
        }

        /// <summary>
        /// DirectConnect chooses a direct platform login, with proxy options, over a connection
        /// through the configured relay server with its encryption flag. Any exception,
        /// configuration loading included, yields false.
        /// </summary>
        public Boolean TestConnexion()
        {
            try
            {
                _configClientEpop = ConfigParamEpop;
                Basket tmpBasket = new Basket(String.Empty);
                if (_configClientEpop.DirectConnect)
                {
                    tmpBasket.Connect(_configClientEpop.EpmsiURL, _configClientEpop.EpmsiUser, _configClientEpop.EpmsiPassword, _configClientEpop.UseProxy, _configClientEpop.ProxyHost, _configClientEpop.ProxyPort, _configClientEpop.UseProxyAutentification, _configClientEpop.ProxyUser, _configClientEpop.ProxyPassword);
                }
                else
                {
                    tmpBasket.Connect(_configClientEpop.EpopServerIP, _configClientEpop.EpopServerPort, _configClientEpop.EpmsiUser, _configClientEpop.EpmsiPassword, _configClientEpop.EncryptTransmission);
                }
                tmpBasket.Transmitter.TestURL();
                return true;
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Uses the signature and archive name kept from the last ChargerInfoPMSI call.
        /// </summary>
        public string RecupereFichierValiderEPmsi(String finess, ref Periode periodeChoisie,String dossiersauvegardePMSI)
        {
            return RecupereFichierValiderEPmsi(finess, ref periodeChoisie,SignatureArchivePMSI, NomArchivePMSI, dossiersauvegardePMSI, null);
        }
        /// <summary>
        /// Uses the signature and archive name stored on the given geographic establishment.
        /// </summary>
        public string RecupereFichierValiderEPmsi(EtablissementGeo etab, ref Periode periodeChoisie, String dossiersauvegardePMSI)
        {
            return RecupereFichierValiderEPmsi(etab.FinessGeo, ref periodeChoisie, etab.SignaturePmsi, etab.NomArchivePMSI, dossiersauvegardePMSI, null);
        }

        
        
        /// <summary>
        /// Permet d'importer :
        /// - l'ArchivePMSI si la periodeChoisie n'est pas en mode "test"
        /// - les informations liées à cette ArchivePMSI
        /// </summary>
        /// <param name="finess">le FINESS de l'établissement</param>
        /// <param name="periodeChoisie"></param>
        /// <param name="signatureArchiv">la signature de l'archivePMSI transmise sur la plateforme</param>
        /// <param name="nomArchiv">le nom de l'archivePMSI transmise sur la plateforme</param>
        /// <param name="dossiersauvegardePMSI">le dossier contenant les archivesPMSI</param>
        /// <param name="dossiersauvegardeLAMBDA"></param>
        /// <returns></returns>
        public string RecupereFichierValiderEPmsi(String finess, ref Periode periodeChoisie, String signatureArchiv, String nomArchiv, String dossiersauvegardePMSI, String dossiersauvegardeLAMBDA)
        {

            ePmsiInfo.Archive archivePMSI = null;
            String CheminDataPmsiDecompresse = null;
            try
            {
                // Normal mode finds the backup that matches the transmitted signature; test mode
                // accepts exactly one in/out zip pair from the folder and reads the period from
                // its file names.
                if (!periodeChoisie.ModeTest)
                {
                    // Year and month are not padded here, while the label below pads the month:
                    // month 3 gives "F.2024.3" here and "Période 03" in the label.
                    String nomArchive = finess + "." + periodeChoisie.Annee + "." + periodeChoisie.Mois;
                    string libelleFinessStatut = String.Empty;
                    string libelleStatut = String.Empty;
                    if (Etat.ChampPMSI == champPMSI.MCO || Etat.ChampPMSI == champPMSI.HAD)
                    {
                        if (Etat.EtabEnCours.Statut == DOMAINE.Statut.dgf)
                        {
                            libelleStatut = "ex-DG";
                        }
                        if (Etat.EtabEnCours.Statut == DOMAINE.Statut.oqn)
                        {
                            libelleStatut = "ex-OQN";
                        }
                        libelleFinessStatut = "Finess " + finess + " - Période " + periodeChoisie.Mois.ToString("00") + " - Statut " + libelleStatut + ".";
                    }
                    else
                    {
                        libelleFinessStatut = "Finess " + finess + " - Période " + periodeChoisie.Mois.ToString("00") + " - Statut " + Etat.EtabEnCours.Statut.ToString().ToUpper() + ".";
                    }
                    String nomFichierGenigestion = "GENRSA ou AGRAF";
                    if (Etat.ChampPMSI == DOMAINE.champPMSI.SSR)
                    {
                        nomFichierGenigestion = "GENRHA ou AGRAF SSR";
                    }
                    else if (Etat.ChampPMSI == DOMAINE.champPMSI.HAD)
                    {
                        nomFichierGenigestion = "PAPRICA";
                    }
                    // "KO" or empty means nothing was transmitted for this FINESS and period, so
                    // the search is skipped.
                    if (signatureArchiv == "KO" || signatureArchiv == "")
                    {
                        throw new AramisInfoException("Il n'y a pas de données transmises sur la plateforme qui correspond à votre paramétrage :\n" + libelleFinessStatut);
                    }

                    archivePMSI = new ePmsiInfo.Archive();
                    archivePMSI.DossierSauvegarde = dossiersauvegardePMSI;
                    archivePMSI.RepertoireTmp = Etat.EtabEnCours.CheminEtablissement + ConfigurationManager.AppSettings["REP_TEMP"];
                    try
                    {
                        // Entries with these file-name endings are passed to the archive search as
                        // filtered extensions.
                        archivePMSI.ExtensionsFiltrees = "err.txt;log.txt;dif.txt;lamda.info".Split(';');
                        CheminDataPmsiDecompresse = archivePMSI.SearchBackUpFile(finess, periodeChoisie.Annee.ToString(), periodeChoisie.Mois.ToString(), signatureArchiv, nomArchiv);
                    }
                    catch (Quatevia.ePMSI.ePmsiInfo.EPmsiInfoException epmsiEx)
                    {
                        // Error codes from the archive search become user messages: no folder
                        // chosen, no in/out pair for this FINESS and period, or no backup matching
                        // the last transmission. Other codes keep the library's message.
                        string messageExecption = "";
                        if (epmsiEx.CodeErreur == Quatevia.ePMSI.ePmsiInfo.EPmsiInfoException.CodErreur.emptyPath)
                        {
                            messageExecption = "Vous devez sélectionner le répertoire de vos « archives PMSI » " + nomFichierGenigestion;
                        }
                        else if (epmsiEx.CodeErreur == Quatevia.ePMSI.ePmsiInfo.EPmsiInfoException.CodErreur.fileNotFoundInpath)
                        {
                            messageExecption = "Le dossier indiqué ne comporte aucune « archive PMSI » composée de 2 fichiers nommés '" + nomArchive + ".*.in.zip' et '" + nomArchive + ".*.out.zip'";
                        }
                        else if (epmsiEx.CodeErreur == Quatevia.ePMSI.ePmsiInfo.EPmsiInfoException.CodErreur.fileNotFoundInBD
                            || epmsiEx.CodeErreur == Quatevia.ePMSI.ePmsiInfo.EPmsiInfoException.CodErreur.fileWasDeletedFromBD)
                        {
                            if (nomArchiv != string.Empty)
                            {
                                messageExecption = "Le dossier indiqué ne comporte pas l' « archive PMSI » qui correspond à la dernière transmission sur la plateforme : " + nomArchiv + ".*.zip";
                            }
                            else
                            {
                                messageExecption = "Le dossier indiqué ne comporte pas l' « archive PMSI » qui correspond à la dernière transmission sur la plateforme .";
                            }
                        }
                        else
                        {
                            messageExecption = epmsiEx.Message;
                        }

                        throw new AramisInfoException(messageExecption, "Import données PMSI");

                    }
                    catch (Exception e)
                    {
                        throw new AramisException(e.Message, "Import données PMSI");
                    }
                    // An empty path from the search becomes a plain Exception, which the outer
                    // handler wraps as an AramisException.
                    if (String.IsNullOrEmpty(CheminDataPmsiDecompresse))
                    {
                        throw new System.Exception(Message.ARCHIVE_INTROUVABLE);
                    }
                }
                else
                {
                    // Only an empty string is caught here; a missing folder gives the message
                    // below.
                    if (dossiersauvegardePMSI == String.Empty)
                    {
                        throw new AramisInfoException("Vous devez indiquer une archive à importer.", "Répertoire vide");
                    }
                    DirectoryInfo dir = new DirectoryInfo(dossiersauvegardePMSI);
                    if (!dir.Exists)
                    {
                        throw new AramisInfoException("Vous devez sélectionner le répertoire contenant l' « archive PMSI » que vous souhaitez importer.", "Répertoire inexistant");
                    }
                    // Both patterns start with the FINESS, and exactly one file must match each.
                    FileInfo[] filesIN = dir.GetFiles(finess + "*.in.zip");
                    FileInfo[] filesOut = dir.GetFiles(finess + "*.out.zip");
                    int anneeIN = -1;
                    int anneeOUT = -1;
                    int periodeIN = -1;
                    int periodeOUT = -1;
                    string msgErreur = "Une seule « archive PMSI » doit être présente dans le dossier " + dossiersauvegardePMSI + ".\n\nUne « archive PMSI » est composée de 2 fichiers nommés : '" + finess + "." + periodeChoisie.Annee + ".Mois.*.in.zip' et '" + finess + "." + periodeChoisie.Annee + ".Mois.*.out.zip'";
                    Boolean erreurTest = false;
                    if (filesIN.Length == 0 || filesOut.Length == 0 )
                    {
                        erreurTest = true;
                    }
                    else if (filesIN.Length > 1 || filesOut.Length > 1)
                    {
                        erreurTest = true;
                    }
                    else
                    {
                        string[] tabFileIN = filesIN[0].Name.Split('.');
                        string[] tabFileOUT = filesOut[0].Name.Split('.');
                        // Names need at least five dot-separated parts, for example
                        // F.2024.3.in.zip, with the FINESS first, the year second and the period
                        // third.
                        if (tabFileIN.Length < 5 || tabFileOUT.Length < 5)
                        {
                            erreurTest = true;
                        }
                        else if (tabFileIN[0] != finess || tabFileOUT[0] != finess)
                        {
                            erreurTest = true;
                        }
                        else
                        {
                            // A failed parse yields 0, which then fails the year check, so
                            // non-numeric names are rejected.
                            int.TryParse(tabFileIN[1], out anneeIN);
                            int.TryParse(tabFileOUT[1], out anneeOUT);
                            // Both years must be equal and lie between ANNEE_EN_COURS and the year
                            // after it.
                            if (anneeIN != anneeOUT || (anneeIN < Etat.ANNEE_EN_COURS || anneeIN > Etat.ANNEE_EN_COURS + 1) || (anneeOUT < Etat.ANNEE_EN_COURS || anneeOUT > Etat.ANNEE_EN_COURS + 1))
                            {
                                erreurTest = true;
                            }

                            int.TryParse(tabFileIN[2], out periodeIN);
                            int.TryParse(tabFileOUT[2], out periodeOUT);
                            // Periods must be equal and between 0 and 12.
                            if (periodeIN != periodeOUT || periodeIN < 0 || periodeIN > 12 || (periodeOUT < 0 || periodeOUT > 12))
                            {
                                erreurTest = true;
                            }
                        }
                        // Assigned before erreurTest is checked, so the caller's ref period
                        // changes even when the method then throws.
                        periodeChoisie.Annee = anneeIN;
                        periodeChoisie.Mois = periodeIN;
                        // Only "in.zip" is removed, so the trailing dot stays: folder D and file
                        // F.2024.03.a.in.zip give D\F.2024.03.a.
                        CheminDataPmsiDecompresse = dossiersauvegardePMSI + "\\" + filesIN[0].Name.Replace("in.zip", "");
                    }
                    if (erreurTest)
                    {
                        throw new AramisInfoException(msgErreur, "Import PMSI - Période de test");
                    }
                }
                return CheminDataPmsiDecompresse;
            }
            catch (AramisInfoException e)
            {
                // A title already set by a thrower is kept; otherwise the default import title is
                // used.
                if (String.IsNullOrEmpty(e.TitreFenetre))
                {
                    e.TitreFenetre = "Import données PMSI";
                }
                throw e;
            }
            catch (Exception exe)
            {
                throw new AramisException(exe, "Import données PMSI");
            }

        }
       
        /// <summary>
        /// Permet de calculer le checksum ( algo MD5)
        /// </summary>
        /// <param name="signatureArchive">message signer</param>
        /// <returns></returns>
        public static string CalculerCodeM0(string signatureArchive)
        {
            // Hashes twice. The first MD5 digest is written with three zero-padded hex digits per
            // byte, so 0x0A becomes "00a" and 16 bytes give 48 characters. That text is uppercased
            // and hashed again, and the second digest is written as two hex digits per byte and
            // uppercased, giving 32 characters.
            string hashMd5 = "";
            try
            {
                StringBuilder sb = new StringBuilder();
                System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create();
                // Encoding is ASCII, so characters outside ASCII are replaced before hashing.
                byte[] hash = md5.ComputeHash(Encoding.ASCII.GetBytes(signatureArchive));
                for (int i = 0; i < hash.Length; i++)
                {
                    sb.Append(hash[i].ToString("x3"));
                }

                hash = md5.ComputeHash(Encoding.ASCII.GetBytes(sb.ToString().ToUpper()));
                sb = new StringBuilder();
                for (int i = 0; i < hash.Length; i++)
                {
                    sb.Append(hash[i].ToString("x2"));
                }
                hashMd5 = sb.ToString().ToUpper();
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "CalculerCodeM0");
            }
            return hashMd5;
        }
        #endregion



    }
}
