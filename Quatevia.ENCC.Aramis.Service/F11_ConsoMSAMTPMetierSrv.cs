/*
 * Checks a semicolon-separated input file of SSR acts line by line, turns each accepted line into
 * a CONSOMSAMTPMetier record and, when no line has a blocking error, replaces the establishment
 * table with those records and builds three summary reports. ControleFichier drives the whole
 * flow: it loads the SA reference lists and reads the file. It checks each field against code, SA
 * and RHS lookups, keeps per-SA and per-stay-per-day counters, and then applies rules to the file
 * as a whole. Errors and warnings are gathered in the inherited _dsControl and written out in the
 * finally block. Enregistrer drops and recreates the table before inserting. RecupererTous and
 * VerifierPresenceSASpecFic11 read that table back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Configuration;

using Quatevia.ENCC.Aramis.DOMAINE;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.SERVICE;
using static Quatevia.ENCC.AramisBase.SERVICE.Etat;
using Quatevia.ENCC.AramisBase.Common;

namespace Quatevia.ENCC.Aramis.Service
{
    /// <summary>
    /// Relies on inherited members such as _dsControl, Nbligne, BaseEtab, EtabEnCours and
    /// _nomRepFichiers. ControleFichier resets _dsControl, Nbligne and the record list on each
    /// call, so one instance should not run two imports at the same time.
    /// </summary>
    public class F11_ConsoMSAMTPMetierSrv:FichierEntreeSSRSrv
    {
        /// <summary>
        /// Holds only the lines that passed every blocking check in the latest ControleFichier run.
        /// ControleFichier assigns a new list at the start of each call, so a reference obtained
        /// earlier through ListCONSOMSAMTPMetier keeps the previous run's contents.
        /// </summary>
        private List<CONSOMSAMTPMetier> _lstCONSOMSAMTPMetier = new List<CONSOMSAMTPMetier>();
        /// <summary>
        /// Acces a la liste des objets métiers
        /// </summary>
        public List<CONSOMSAMTPMetier> ListCONSOMSAMTPMetier
        {
            // Returns the instance's own list rather than a copy, so a caller that adds or removes
            // items changes what this service holds.
            get { return _lstCONSOMSAMTPMetier; }
        }

        /// <summary>
        /// Controle sur fichier 11 le contenu du fichier d'entre (fichier sera par la suite transferé pour traitement en base)
        /// </summary>
        /// <param name="nomfichier"></param>
        /// <returns></returns>
        public dsControle ControleFichier(string nomfichier)
        {
            DateTime datedebControleFichier;
            DateTime datefinControleFichier;
            DateTime datedebControleRegles;
            DateTime datefinControleRegles;
            // Declared outside the try so that the finally block can close the reader on every
            // exit path; it stays null if the StreamReader constructor throws.
            StreamReader file = null;
            // Becomes true once any line carries a blocking error or the import is cancelled. It
            // decides whether records are saved and reports are built, and it is passed to
            // EnregistrerDsControl.
            bool errfichier;

            //init valeur
            errfichier = false;
            // A fresh control result, input-file descriptor for file type 11 and record list are
            // created on every call, so nothing from a previous import on the same instance
            // carries over.
            _dsControl = new dsControle();
            _dsControl.FichierEnControl = new FichierImport(11, nomfichier);
            _lstCONSOMSAMTPMetier = new List<CONSOMSAMTPMetier>();

            datedebControleFichier = DateTime.Now;

            // The detail report name is the RAPPORT_CONSO_MIN application setting with a .csv
            // suffix. The full path under _nomRepFichiers is checked before the input file is
            // opened, and the bare name is later passed to EnregistrerDsControl.
            var strfichierdesortieexe = ConfigurationManager.AppSettings["RAPPORT_CONSO_MIN"] + ".csv";
            VerifierFichierDetailErreurOuvert(_nomRepFichiers + strfichierdesortieexe);
           
            try
            {
                string ligne;
                int numeroLigne = 0;
                bool ligneavecerreur;
                //Ouvrir le fichier donné en entrée en lecture
                file = new StreamReader(nomfichier);

                // The reference services are created once per import and reused for every line.
                var saGestionnaireSrv = new Quatevia.ENCC.AramisBase.SERVICE.SaSrv();

                var ccamSrv = new CCAMSrv();
                var csarrSrv = new CSARRSrv();
                var csarrCodeAbcSrv = new CSARRCodeABCSrv();
                var csarrModulateurSrv = new CSARRModulateurSrv();
                var csarrCollectifSrv = new CSARRCollectifSrv();
                var rhsSrv = new RHSSrv();

                // Three SA lists are loaded by type. Medico-technical SAs validate column 5 and
                // plateau SAs validate column 6. Executant SAs are only scanned to extend the
                // plateau list.
                List<SA> lstsamtm = saGestionnaireSrv.RecupererSAParType(Quatevia.ENCC.AramisBase.DOMAINE.TypeSA.SaMedicoTech);
                List<SA> lstsamtp = saGestionnaireSrv.RecupererSAParType(Quatevia.ENCC.AramisBase.DOMAINE.TypeSA.SaPlateauTech);
                List<SA> lstsamtexec = saGestionnaireSrv.RecupererSAParType(Quatevia.ENCC.AramisBase.DOMAINE.TypeSA.SaExecutant);
                if (lstsamtexec.Count > 0)
                {
                    foreach (SA sa in lstsamtexec)
                    {
                        // Executant SAs whose number begins with 936611 are appended to the
                        // plateau list. As a result they are accepted in the plateau column, get a
                        // row in report R013 and fall under the unused-SA rule F11-C09.
                        if (sa.Numero.StartsWith("936611"))
                        {
                            lstsamtp.Add(sa);
                        }
                    }
                }
                // Each SA number recognised in column 5 or column 6 is appended here, duplicates
                // included. After the loop these lists are searched to find reference SAs that
                // never appear in the file.
                List<string> listSAPTM = new List<string>();
                List<string> listSAPTP = new List<string>();

                // The three SA counters are pre-seeded with zero for every known SA. That lets the
                // increments after a valid line use the indexer without a missing-key exception,
                // and it makes every SA appear in the reports even when it has no acts.
                // dicTotalActe starts empty and is filled per stay and date.
                Dictionary<string, int> dicNbActeParSAMT = new Dictionary<string, int>();
                Dictionary<string, int> dicMinuteParSAMTM = new Dictionary<string, int>();
                Dictionary<string, int> dicMinuteParSAMTP = new Dictionary<string, int>();
                Dictionary<string, int> dicTotalActe = new Dictionary<string, int>();
                foreach (SA sa in lstsamtm)
                {
                    // ContainsKey guards against a reference list that holds the same SA number
                    // twice, which would make Add throw.
                    if (!dicNbActeParSAMT.ContainsKey(sa.Numero))
                    {
                        dicNbActeParSAMT.Add(sa.Numero, 0);
                    }
                    if (!dicMinuteParSAMTM.ContainsKey(sa.Numero))
                    {
                        dicMinuteParSAMTM.Add(sa.Numero, 0);
                    }
                }
                foreach (SA sa in lstsamtp)
                {
                    if (!dicMinuteParSAMTP.ContainsKey(sa.Numero))
                    {
                        dicMinuteParSAMTP.Add(sa.Numero, 0);
                    }
                }

                // Caches the RHS list of the last stay looked up. Consecutive lines with the same
                // stay identifier reuse it, while a stay that reappears after a different one is
                // fetched again.
                string previousnumsejour = "";
                List<RHS> lstrhs = new List<RHS>();
                // Receives, by reference, the flag that ControlerDatePresence computes; it is
                // copied into the record's Flag right after each call.
                string rhsflag = string.Empty;
                //Parcourir le fichier en entrée
                //Construction de l'objet métier correspondant CONSOMSAMTPMetier
                //verification colonnes int
                int IDTSEJOUR = 0;
                int COLDATE = 1;
                int CODECDARR = 2;
                int DUREEACTE = 3;
                int SAMTM = 4;
                int SAMTP = 5;
                int CODEAPP = 6;
                int MODLIEXEC = 7;
                int MODPAT1 = 8;
                int MODPAT2 = 9;

                // Nbligne and numeroLigne both count every physical line, blank ones included, so
                // reported line numbers match the file. Nbligne is reset here because it is shared
                // state passed to EnregistrerDsControl.
                Nbligne = 0;

                // The whole file is read before any file-level rule, save or report runs.
                while ((ligne = file.ReadLine()) != null)
                {
                    Nbligne++;
                    numeroLigne++;
                    ligneavecerreur = false;

                    string[] valeurs;
                    // Splitting is on ';' only, with no quoting, so a semicolon inside a value
                    // produces an extra field and changes the field count.
                    valeurs = ligne.Split(new char[] { ';' });

                    // The field array and the raw line are both passed by reference and may be
                    // rewritten. The blank-line test and every later check use the values
                    // returned.
                    Quatevia.ENCC.AramisBase.SERVICE.Utils.TransformationParametre(ref valeurs, ref ligne); 
                    // Empty or whitespace-only lines are skipped silently: they count in Nbligne
                    // but produce neither a record nor an error.
                    if (!string.IsNullOrEmpty(ligne.Trim()))
                    {
                        CONSOMSAMTPMetier objconinf = new CONSOMSAMTPMetier();

                        //Controler le nombre de délimiteurs
                        if (!controledelimiteur(ligne))
                        {
                            //Erreur de delimiteurs
                            AjouterErreurDsControl(ref _dsControl, "CG001", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG001, ligne, true, numeroLigne);
                            ligneavecerreur = true;
                        }
                        else if(valeurs.Length <= CODECDARR || ccamSrv.VerifExist(valeurs[CODECDARR]) || csarrSrv.VerifExist(valeurs[CODECDARR]))
                        {
                            // The ten-field count is enforced only when the line has fewer than
                            // three fields or when CCAMSrv or CSARRSrv knows its code. A line with
                            // an unknown code skips this check and is rejected later by F11-C02
                            // instead.
                            if (!controleNombreChamp(ligne, 10))
                            {
                                //Erreur de delimiteurs
                                AjouterErreurDsControl(ref _dsControl, "CG002", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG002, ligne, true, numeroLigne);
                                ligneavecerreur = true;
                            }
                        }
                        
                        // The field checks do not stop at the first failure. Each one adds its own
                        // error, so one line can report several codes, and ligneavecerreur only
                        // decides whether the record is kept.
                        if (!ligneavecerreur)
                        {
                            //1 Identifiant séjour
                            if (!controlChampNonNull(valeurs[IDTSEJOUR]))
                            {
                                //Erreur de donnée obligatoire
                                AjouterErreurDsControl(ref _dsControl, "CG006", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG006, ligne, true, numeroLigne);
                                ligneavecerreur = true;
                            }
                            else
                            {
                                // Stay identifiers are upper-cased before comparison, lookup and
                                // storage, so 's12' and 'S12' count as the same stay and reuse the
                                // cache.
                                if (previousnumsejour != valeurs[IDTSEJOUR].ToUpper())
                                {
                                    // The lookup passes EtabEnCours.IdentSej together with the
                                    // stay. An empty result raises CG007 and leaves
                                    // IdentifiantSejour unset on the record.
                                    lstrhs = ObtenirListeRHS(EtabEnCours.IdentSej, valeurs[IDTSEJOUR].ToUpper());
                                    previousnumsejour = valeurs[IDTSEJOUR].ToUpper();
                                }
                                if (lstrhs.Count <= 0)
                                {
                                    AjouterErreurDsControl(ref _dsControl, "CG007", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG007, ligne, true, numeroLigne);
                                    ligneavecerreur = true;
                                }
                                else
                                {
                                    objconinf.IdentifiantSejour = valeurs[IDTSEJOUR].ToUpper();
                                   
                                }
                            }

                            //2 Date de la réalisation de l’acte
                            if (!controlChampNonNull(valeurs[COLDATE]))
                            {
                                //Erreur de donnée obligatoire
                                AjouterErreurDsControl(ref _dsControl, "F11-C10", Controle.LIB_F11_C10, ligne, true, numeroLigne);
                                ligneavecerreur = true;
                            }
                            else
                            {
                                // ControlerDate fills datevaleur by reference. On failure
                                // objconinf.Date stays at its default value, which later keeps the
                                // line out of the per-day total.
                                DateTime datevaleur = DateTime.MinValue;
                                if (!ControlerDate(valeurs[COLDATE], ref datevaleur))
                                {
                                    AjouterErreurDsControl(ref _dsControl, "CG003", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG003, ligne, true, numeroLigne);
                                    ligneavecerreur = true;
                                }
                                else
                                {
                                    objconinf.Date = datevaleur;
                                    // The date is matched against the stay's RHS entries only when
                                    // the stay was found, because IdentifiantSejour is set only in
                                    // that case. ControlerDatePresence returns the RHS id stored
                                    // in IdRHSCorresp and receives ligneavecerreur by reference,
                                    // so it may mark the line as failed.
                                    if (controlChampNonNull(objconinf.IdentifiantSejour))
                                    {
                                        objconinf.IdRHSCorresp = ControlerDatePresence(lstrhs, objconinf.Date, ligne, numeroLigne, ref ligneavecerreur, ref rhsflag);
                                        objconinf.Flag = rhsflag;
                                    }
                                    
                                }
                            }

                            //3 Code de l’acte CdARR
                            if (!controlChampNonNull(valeurs[CODECDARR]))
                            {
                                //Erreur de donnée obligatoire
                                AjouterErreurDsControl(ref _dsControl, "F11-C01", Controle.LIB_F11_C01, ligne, true, numeroLigne);
                                ligneavecerreur = true;
                            }
                            else
                            {
                                objconinf.CodecdARR = valeurs[CODECDARR];
                                // The code is accepted if either CCAMSrv or CSARRSrv knows it. It
                                // is stored on the record before this check, but a line that fails
                                // is never kept.
                                if (!ccamSrv.VerifExist(objconinf.CodecdARR) && !csarrSrv.VerifExist(objconinf.CodecdARR))
                                {
                                    //Erreur de donnée obligatoire
                                    AjouterErreurDsControl(ref _dsControl, "F11-C02", Controle.LIB_F11_C02, ligne, true, numeroLigne);
                                    ligneavecerreur = true;
                                }
                            }

                            if (valeurs.Length > 3)
                            {
                                //4 Durèe de l’acte
                                if (!controlChampNonNull(valeurs[DUREEACTE]))
                                {
                                    //Erreur de donnée obligatoire
                                    AjouterErreurDsControl(ref _dsControl, "F11-C03", Controle.LIB_F11_C03, ligne, true, numeroLigne);
                                    ligneavecerreur = true;
                                }
                                else
                                {
                                    Int32 dureevalue = 0;
                                    // TryParse together with the positive test accepts '15' as 15.
                                    // It rejects '0', '-5' and '15min' with F11-C04.
                                    if (Int32.TryParse(valeurs[DUREEACTE], out dureevalue) && dureevalue > 0)
                                    {
                                        objconinf.DureeActe = dureevalue;
                                        // Only lines with a parsed date feed the per-stay-per-day
                                        // total. The key joins the stay id and the short date
                                        // string with '|', and the F11-C13 message later splits it
                                        // back on '|'. If the stay was not found, the id part of
                                        // the key is empty.
                                        if (objconinf.Date != default(DateTime))
                                        {
                                            var cleflux = objconinf.IdentifiantSejour + "|" + objconinf.Date.ToShortDateString();
                                            if (dicTotalActe.ContainsKey(cleflux))
                                            {
                                                dicTotalActe[cleflux] = dicTotalActe[cleflux] + objconinf.DureeActe;
                                            }
                                            else
                                            {
                                                dicTotalActe.Add(cleflux, objconinf.DureeActe);
                                            }
                                        }
                                      
                                    }
                                    else
                                    {
                                        //Erreur de doonée obligatoire
                                        AjouterErreurDsControl(ref _dsControl, "F11-C04", Controle.LIB_F11_C04, ligne, true, numeroLigne);
                                        ligneavecerreur = true;
                                    }
                                }

                                Int32 dureevalue1;

                                // For codes unknown to CSARRCollectifSrv, a parseable duration
                                // under 10 adds warning F11-C24 without marking the line, so the
                                // line is still saved. For example, '8' warns and '10' does not.
                                // The value is parsed again because dureevalue belongs to the
                                // branch above.
                                if (valeurs[CODECDARR] != null && csarrCollectifSrv.VerifExist(valeurs[CODECDARR]) == false)
                                {
                                    if (Int32.TryParse(valeurs[DUREEACTE], out dureevalue1))
                                    {
                                        if (dureevalue1 < 10)
                                        {
                                            AjouterErreurDsControl(ref _dsControl, "F11-C24", Controle.LIB_F11_C24, ligne, false, numeroLigne);
                                        }
                                    }
                                }
                            }

                            // When the line has a fifth field, that field must match a
                            // medico-technical SA number exactly, case-sensitive and without
                            // trimming. Accepted numbers go to listSAPTM for the unused-SA rule
                            // and onto the record.
                            if (valeurs.Length > 4)
                            {
                                //5 SA médico-technique
                                if (!controlChampNonNull(valeurs[SAMTM]))
                                {
                                    //Erreur de donnée obligatoire
                                    AjouterErreurDsControl(ref _dsControl, "F11-C05", Controle.LIB_F11_C05, ligne, true, numeroLigne);
                                    ligneavecerreur = true;
                                }
                                else
                                {
                                    bool existe = false;
                                    foreach (SA it in lstsamtm)
                                    {
                                        if (it.Numero == valeurs[SAMTM]) existe = true;
                                    }
                                    if (!existe)
                                    {
                                        AjouterErreurDsControl(ref _dsControl, "F11-C06", Controle.LIB_F11_C06, ligne, true, numeroLigne);
                                        ligneavecerreur = true;
                                    }
                                    else
                                    {
                                        listSAPTM.Add(valeurs[SAMTM]);
                                        objconinf.NumeroSAMTM = valeurs[SAMTM];
                                    }
                                }
                            }
                            
                            // Appliance and modulator fields are checked and stored only on lines
                            // with exactly ten fields; shorter lines leave those properties unset.
                            if (valeurs.Length == 10)
                            {
                                if (csarrCodeAbcSrv.VerifExist(valeurs[CODECDARR]))
                                {
                                    // The upper-cased value is written back into valeurs, so both
                                    // the checks and the stored record use upper case; 'ab' passes
                                    // as 'AB'. Only the listed combinations in alphabetical order
                                    // pass, so 'BA' or an empty value raises blocking F11-C20 for
                                    // codes known to CSARRCodeABCSrv.
                                    valeurs[CODEAPP] = valeurs[CODEAPP].ToUpper();

                                    if (valeurs[CODEAPP] == string.Empty || (valeurs[CODEAPP] != "A" && valeurs[CODEAPP] != "B" && valeurs[CODEAPP] != "C" && valeurs[CODEAPP] != "AC" && valeurs[CODEAPP] != "AB" && valeurs[CODEAPP] != "BC" && valeurs[CODEAPP] != "ABC"))
                                    {
                                        AjouterErreurDsControl(ref _dsControl, "F11-C20", Controle.LIB_F11_C20, ligne, true, numeroLigne);
                                        ligneavecerreur = true;
                                    }
                                }
                                if (!csarrCodeAbcSrv.VerifExist(valeurs[CODECDARR]))
                                {
                                    // For codes outside the appliance table, a non-empty appliance
                                    // code only raises warning F11-C21. The line is kept and the
                                    // value is still stored.
                                    if (valeurs[CODEAPP] != string.Empty)
                                    {
                                        AjouterErreurDsControl(ref _dsControl, "F11-C21", Controle.LIB_F11_C21, ligne, false, numeroLigne);
                                    }
                                }

                                valeurs[MODLIEXEC] = valeurs[MODLIEXEC].ToUpper();
                                // The location modulator may be empty; otherwise it must be one of
                                // the eight listed codes, or blocking F11-C18 is raised.
                                if (valeurs[MODLIEXEC] != string.Empty && (valeurs[MODLIEXEC] != "ZV" && valeurs[MODLIEXEC] != "ME" && valeurs[MODLIEXEC] != "QM" && valeurs[MODLIEXEC] != "TF" && valeurs[MODLIEXEC] != "RW" && valeurs[MODLIEXEC] != "HW" && valeurs[MODLIEXEC] != "LJ" && valeurs[MODLIEXEC] != "XH"))
                                {
                                    AjouterErreurDsControl(ref _dsControl, "F11-C18", Controle.LIB_F11_C18, ligne, true, numeroLigne);
                                    ligneavecerreur = true;
                                }

                                valeurs[MODPAT1] = valeurs[MODPAT1].ToUpper();
                                // Each patient modulator may be empty or must be BN or EZ. Each of
                                // the two is checked separately, so both can add F11-C19.
                                if (valeurs[MODPAT1] != string.Empty && (valeurs[MODPAT1] != "BN" && valeurs[MODPAT1] != "EZ"))
                                {
                                    AjouterErreurDsControl(ref _dsControl, "F11-C19", Controle.LIB_F11_C19, ligne, true, numeroLigne);
                                    ligneavecerreur = true;
                                }

                                valeurs[MODPAT2] = valeurs[MODPAT2].ToUpper();
                                if (valeurs[MODPAT2] != string.Empty && (valeurs[MODPAT2] != "BN" && valeurs[MODPAT2] != "EZ"))
                                {
                                    AjouterErreurDsControl(ref _dsControl, "F11-C19", Controle.LIB_F11_C19, ligne, true, numeroLigne);
                                    ligneavecerreur = true;
                                }

                                // Setting both patient modulators to the same value (BN/BN or
                                // EZ/EZ) is rejected. BN/EZ, EZ/BN and combinations with one empty
                                // field pass.
                                if ((valeurs[MODPAT1] == "BN" && valeurs[MODPAT2] == "BN") || (valeurs[MODPAT1] == "EZ" && valeurs[MODPAT2] == "EZ"))
                                {
                                    AjouterErreurDsControl(ref _dsControl, "F11-C22", Controle.LIB_F11_C22, ligne, true, numeroLigne);
                                    ligneavecerreur = true;
                                }

                                // CSARRModulateurSrv must also allow each non-empty modulator for
                                // this code. Each failing modulator adds its own F11-C23, so one
                                // line can show up to three.
                                if (valeurs[MODLIEXEC] != string.Empty && !csarrModulateurSrv.ControlerCodeSARRCodeModulateur(valeurs[CODECDARR], valeurs[MODLIEXEC]))
                                {
                                    AjouterErreurDsControl(ref _dsControl, "F11-C23", Controle.LIB_F11_C23, ligne, true, numeroLigne);
                                    ligneavecerreur = true;
                                }

                                if (valeurs[MODPAT1] != string.Empty && !csarrModulateurSrv.ControlerCodeSARRCodeModulateur(valeurs[CODECDARR], valeurs[MODPAT1]))
                                {
                                    AjouterErreurDsControl(ref _dsControl, "F11-C23", Controle.LIB_F11_C23, ligne, true, numeroLigne);
                                    ligneavecerreur = true;
                                }

                                if (valeurs[MODPAT2] != string.Empty && !csarrModulateurSrv.ControlerCodeSARRCodeModulateur(valeurs[CODECDARR], valeurs[MODPAT2]))
                                {
                                    AjouterErreurDsControl(ref _dsControl, "F11-C23", Controle.LIB_F11_C23, ligne, true, numeroLigne);
                                    ligneavecerreur = true;
                                }

                                // The stored values are the upper-cased forms produced above; an
                                // empty field is stored as an empty string.
                                objconinf.CodeAppareillage = valeurs[CODEAPP];
                                objconinf.CodeModulateurLieu = valeurs[MODLIEXEC];
                                objconinf.CodeModulateurPatient1 = valeurs[MODPAT1];
                                objconinf.CodeModulateurPatient2 = valeurs[MODPAT2];
                            }

                            //6 SA Plateau technique
                            if (valeurs.Length > SAMTP && controlChampNonNull(valeurs[SAMTP]))
                            {
                                bool existe = false;
                                foreach (SA it in lstsamtp)
                                {
                                    if (it.Numero == valeurs[SAMTP]) existe = true;
                                }

                                if (!existe)
                                {
                                    AjouterErreurDsControl(ref _dsControl, "F11-C08", Controle.LIB_F11_C08, ligne, true, numeroLigne);
                                    ligneavecerreur = true;
                                }
                                else
                                {
                                    objconinf.NumeroSAMTP = valeurs[SAMTP];
                                    listSAPTP.Add(objconinf.NumeroSAMTP);
                                }
                            }

                            // Only error-free lines are kept and counted. For example, two valid
                            // lines for SA X lasting 30 and 45 minutes give dicNbActeParSAMT[X] =
                            // 2 and dicMinuteParSAMTM[X] = 75; if both also name plateau SA Y,
                            // dicMinuteParSAMTP[Y] = 75.
                            if (!ligneavecerreur)
                            {
                                _lstCONSOMSAMTPMetier.Add(objconinf);

                                //Remplissage des dictionnaires de nombre d'acte réalisés par SA et de durée d'acte réalisé par SA
                                //Cumulation 
                                dicNbActeParSAMT[objconinf.NumeroSAMTM] = dicNbActeParSAMT[objconinf.NumeroSAMTM] + 1;

                                dicMinuteParSAMTM[objconinf.NumeroSAMTM] = dicMinuteParSAMTM[objconinf.NumeroSAMTM] + objconinf.DureeActe;
                                if (objconinf.NumeroSAMTP != null)
                                {
                                    dicMinuteParSAMTP[objconinf.NumeroSAMTP] = dicMinuteParSAMTP[objconinf.NumeroSAMTP] + objconinf.DureeActe;
                                }
                            }
                        }
                        // One blocking error on any line makes the whole file fail, but reading
                        // continues so that every line's errors are reported.
                        errfichier = errfichier | ligneavecerreur;
                    }
                }

                datefinControleFichier = DateTime.Now;

                #region Controle sur le fichier

                datedebControleRegles = DateTime.Now;
                // File-level findings have no source line, so within each rule they are numbered
                // -1, -2 and so on, restarting for the next rule. They are passed as warnings
                // (false) and do not set errfichier.
                int numerror = 0;
                //Controle que toutes les SA plateaux médico-technique et SA plateaux techniques sont utilisées (présence dans le fichier)
                foreach (SA sa in lstsamtm)
                {
                    bool trouve = false;
                    foreach (string samt in listSAPTM)
                    {
                        if (samt == sa.Numero)
                        {
                            trouve = true;
                        }
                    }
                    if (!trouve)
                    {
                        numerror--;
                        AjouterErreurDsControl(ref _dsControl, "F11-C07", Controle.LIB_F11_C07, sa.Numero, false, numerror);
                    }
                }
                numerror = 0;
                // Same check for plateau SAs, including the executant SAs added earlier, which
                // raises warning F11-C09.
                foreach (SA sa in lstsamtp)
                {
                    bool trouve = false;
                    foreach (string samt in listSAPTP)
                    {
                        if (samt == sa.Numero)
                        {
                            trouve = true;
                        }
                    }
                    if (!trouve)
                    {
                        numerror--;
                        AjouterErreurDsControl(ref _dsControl, "F11-C09", Controle.LIB_F11_C09, sa.Numero, false, numerror);
                    }
                }

                numerror = 0;
                // A stay-day whose durations add up to more than 480 gets warning F11-C13. For
                // example, 300 + 200 = 500 warns, while 240 + 240 = 480 does not.
                foreach (string sej in dicTotalActe.Keys)
                {
                    if (dicTotalActe[sej] > 480)
                    {
                        numerror--;
                        var tabsplit = sej.Split(new char[] { '|' });
                        AjouterErreurDsControl(ref _dsControl, "F11-C13", Controle.LIB_F11_C13, "Identifiant séjour : " + tabsplit[0] + " - Date : " + tabsplit[1], false, numerror);
                    }
                }
                //regle controle temps d'acte par sejour inf a 8h

                datefinControleRegles = DateTime.Now;
                #endregion

                //Enregistrement dans la base si pas d'erreur
                if (!errfichier)
                {
                    // Saving and reports happen only when no line had a blocking error; warnings
                    // alone do not prevent them. Enregistrer replaces the table content with this
                    // run's records.
                    Enregistrer(_lstCONSOMSAMTPMetier);

                    #region RAPPORT
                    // R011 lists every medico-technical SA with its act count, zeros included,
                    // because the counter was seeded from the reference list. The label is found
                    // by a linear search in which the last match wins, and it stays empty if there
                    // is no match.
                    Rapport CountSamtm = new Rapport();
                    CountSamtm.NumRapport = "R011";
                    CountSamtm.Description = "Nombre total d'acte par SA métier";
                    DataTable dtCountSamtm = new DataTable();
                    dtCountSamtm.Columns.Add("SA métier");
                    dtCountSamtm.Columns.Add("Libellé SA");
                    dtCountSamtm.Columns.Add("nombre d'acte");
                    
                    foreach (string samt in dicNbActeParSAMT.Keys)
                    {
                        string libsa = "";
                        foreach (SA sa in lstsamtm)
                        {
                            if (sa.Numero == samt)
                            {
                                libsa = sa.Nom;
                            }
                        }
                        dtCountSamtm.Rows.Add(new object[] { samt, libsa, dicNbActeParSAMT[samt] });
                    }
                    CountSamtm.DonneesRapport = dtCountSamtm;
                    AjouterRapportDsControl(ref _dsControl, CountSamtm);

                    // R012 has the same shape as R011 but gives the summed durations per
                    // medico-technical SA.
                    Rapport SumMinSamtm = new Rapport();
                    SumMinSamtm.NumRapport = "R012";
                    SumMinSamtm.Description = "Nombre total de minutes par SAMT métiers";
                    DataTable dtSumMinSamtm = new DataTable();
                    dtSumMinSamtm.Columns.Add("SAMT métier");
                    dtSumMinSamtm.Columns.Add("Libellé SAMT");
                    dtSumMinSamtm.Columns.Add("nombre de minutes");

                    foreach (string samt in dicMinuteParSAMTM.Keys)
                    {
                        string libsa = "";
                        foreach (SA sa in lstsamtm)
                        {
                            if (sa.Numero == samt)
                            {
                                libsa = sa.Nom;
                            }
                        }
                        dtSumMinSamtm.Rows.Add(new object[] { samt, libsa, dicMinuteParSAMTM[samt] });
                    }
                    SumMinSamtm.DonneesRapport = dtSumMinSamtm;
                    AjouterRapportDsControl(ref _dsControl, SumMinSamtm);

                    // R013 gives the summed durations per plateau SA. Its labels come from the
                    // extended plateau list, so executant SAs appended earlier are named too.
                    Rapport SumMinsamtp = new Rapport();
                    SumMinsamtp.NumRapport = "R013";
                    SumMinsamtp.Description = "Nombre total de minutes par SAMT plateaux SSR";
                    DataTable dtSumMinsamtp = new DataTable();
                    dtSumMinsamtp.Columns.Add("SAMT plateaux SSR");
                    dtSumMinsamtp.Columns.Add("Libellé SAMT");
                    dtSumMinsamtp.Columns.Add("nombre de minutes");

                    foreach (string samt in dicMinuteParSAMTP.Keys)
                    {
                        string libsa = "";
                        foreach (SA sa in lstsamtp)
                        {
                            if (sa.Numero == samt)
                            {
                                libsa = sa.Nom;
                            }
                        }
                        dtSumMinsamtp.Rows.Add(new object[] { samt, libsa, dicMinuteParSAMTP[samt] });
                    }
                    SumMinsamtp.DonneesRapport = dtSumMinsamtp;
                    AjouterRapportDsControl(ref _dsControl, SumMinsamtp);

                    #endregion
                }
            }
            catch(ControlerSrv.AnnulationImportException)
            {
                // A cancellation ends the import without rethrowing: the file is marked as failed,
                // and the method returns _dsControl normally once the finally block has run.
                errfichier = true;
            }
            catch (Exception ex)
            {
                // Any other failure is wrapped in AramisException and rethrown after the finally
                // block has run.
                throw new AramisException(ex, "ControleFichier");
            }
            finally
            {
                datedebControleFichier = DateTime.Now;
                // Runs on success, cancellation and other failures alike. It records the control
                // result with the error flag, the line count and the report name, then closes the
                // reader and validates the step.
                EnregistrerDsControl(_dsControl, errfichier, Nbligne, strfichierdesortieexe);
                if (file != null)
                {
                    file.Close();
                }
                ValiderEtapFichier();
                datedebControleFichier = DateTime.Now;
            }

            return _dsControl;
        }

        #region Methode d'acces à la base de données

        /// <summary>
        /// Methode d'Enregistrement d'une liste d'objets métier dans la base de données des tables de l'Etablissement
        /// </summary>
        /// <param name="lstCONSOMSAMTPMetier">Liste des objets métiers à enregistrer</param>
        public void Enregistrer(List<CONSOMSAMTPMetier> lstCONSOMSAMTPMetier)
        {
            try
            {
                // The table is dropped and recreated before inserting, so each call replaces the
                // previous content; an empty list leaves the table empty.
                CreationTableCONSOMSAMTPMetier();
                List<Format> lstFormat = new List<Format>();
                foreach (var _CONSOMSAMTPMetier in lstCONSOMSAMTPMetier)
                {
                    // The field names, types and order of each Format must match the parameters of
                    // INSERTION_CONSOSAMTPMETIER. NumeroSAMTP and the appliance and modulator
                    // fields may be null for lines without those columns.
                    Format format = new Format();

                    format.ChampFormat.Add(new ChampFormat("IdentifiantSejour", 0, 0, DbType.String, _CONSOMSAMTPMetier.IdentifiantSejour, null));
                    format.ChampFormat.Add(new ChampFormat("Date", 0, 0, DbType.DateTime, _CONSOMSAMTPMetier.Date, null));
                    format.ChampFormat.Add(new ChampFormat("CodeCdArr", 0, 0, DbType.String, _CONSOMSAMTPMetier.CodecdARR, null));
                    format.ChampFormat.Add(new ChampFormat("DureeActe", 0, 0, DbType.Int32, _CONSOMSAMTPMetier.DureeActe, null));
                    format.ChampFormat.Add(new ChampFormat("numerosamtm", 0, 0, DbType.String, _CONSOMSAMTPMetier.NumeroSAMTM, null));
                    format.ChampFormat.Add(new ChampFormat("numerosamtp", 0, 0, DbType.String, _CONSOMSAMTPMetier.NumeroSAMTP, null));
                    format.ChampFormat.Add(new ChampFormat("codeapp", 0, 0, DbType.String, _CONSOMSAMTPMetier.CodeAppareillage, null));
                    format.ChampFormat.Add(new ChampFormat("codemodlieu", 0, 0, DbType.String, _CONSOMSAMTPMetier.CodeModulateurLieu, null));
                    format.ChampFormat.Add(new ChampFormat("codemodpat1", 0, 0, DbType.String, _CONSOMSAMTPMetier.CodeModulateurPatient1, null));
                    format.ChampFormat.Add(new ChampFormat("codemodpat2", 0, 0, DbType.String, _CONSOMSAMTPMetier.CodeModulateurPatient2, null));
                    format.ChampFormat.Add(new ChampFormat("IdRhs", 0, 0, DbType.Int32, _CONSOMSAMTPMetier.IdRHSCorresp, null));
                    format.ChampFormat.Add(new ChampFormat("Flag", 0, 0, DbType.String, _CONSOMSAMTPMetier.Flag, null));
                    lstFormat.Add(format);
                }
                // A false result from Insertion is turned into an exception, which the catch below
                // wraps in AramisException like any other failure.
                if (!BaseEtab.Insertion(RequeteSSR.INSERTION_CONSOSAMTPMETIER, lstFormat))
                {
                    throw new Exception(String.Format(Message.ERREUR_INSERTION_TABLE, RequeteSSR.INSERTION_CONSOSAMTPMETIER));
                }
            }

            catch (Exception e)
            {
                throw new AramisException(e, "Enregistrer");
            }
        }

        /// <summary>
        /// Création de la table des objets métiers dans la Base
        /// </summary>
        private void CreationTableCONSOMSAMTPMetier()
        {
            try
            {
                // An existing table is dropped first so that creation starts from an empty table;
                // if creation reports failure, an exception is thrown.
                if (BaseEtab.VerificationTableExist(RequeteSSR.TABLE_CONSOSAMTPMETIER))
                {
                    BaseEtab.DropTable(String.Format(Quatevia.ENCC.AramisBase.SERVICE.Requete.DROP_TABLE, RequeteSSR.TABLE_CONSOSAMTPMETIER));
                }

                if (!BaseEtab.CreationNouvelleTable(RequeteSSR.CREATION_TABLE_CONSOSAMTPMETIER))
                {
                    throw new Exception(String.Format(Message.ERREUR_CREATION_TABLE, RequeteSSR.TABLE_CONSOSAMTPMETIER));
                }
            }

            catch (Exception e)
            {
                throw new AramisException(e, "CreationTableCONSOMSAMTPMetier");
            }
        }

        /// <summary>
        /// Récupération de tous les objets CONSOMSAMTPMetier de la base de données
        /// </summary>
        /// <returns>Liste des objets métiers récupérés</returns>
        public List<CONSOMSAMTPMetier> RecupererTous()
        {
            try
            {
                // Returns an empty list instead of querying when no import has created the table
                // yet.
                if (BaseEtab.VerificationTableExist(RequeteSSR.TABLE_CONSOSAMTPMETIER))
                {
                    return TransformeEnListConsomsamtpmetier(BaseEtab.Selection(RequeteSSR.SELECT_CONSOSAMTPMETIER));
                }
                else
                {
                    return new List<CONSOMSAMTPMetier>();
                }
            }
            catch (Exception e)
            {
                throw new AramisException(e, "RecupererTous");
            }
        }

        /// <summary>
        /// Transforme la liste des objets récupérer de la base de données en liste d'objets CONSOMSAMTPMetier
        /// </summary>
        /// <param name="list">List des objets DataDase transformé à partir d'une selection dans la base de données</param>
        /// <returns>Liste des objets métiers récupérés</returns>
        private List<CONSOMSAMTPMetier> TransformeEnListConsomsamtpmetier(List<List<object>> list)
        {
            List<CONSOMSAMTPMetier> lstCONSOMSAMTPMetier = new List<CONSOMSAMTPMetier>();

            CONSOMSAMTPMetier consomsamtpmetier;
            try
            {
                foreach (List<object> unelist in list)
                {
                    consomsamtpmetier = new CONSOMSAMTPMetier();

                    // Cells are read by position, so the columns of SELECT_CONSOSAMTPMETIER must
                    // be Id followed by the twelve inserted fields in insert order. Convert turns
                    // a null cell into 0, an empty string or DateTime.MinValue, and an
                    // unconvertible value throws, which is wrapped below.
                    consomsamtpmetier.Id = Convert.ToInt32(unelist[0]);
                    consomsamtpmetier.IdentifiantSejour = Convert.ToString(unelist[1]);
                    consomsamtpmetier.Date = Convert.ToDateTime(unelist[2]);
                    consomsamtpmetier.CodecdARR = Convert.ToString(unelist[3]);
                    consomsamtpmetier.DureeActe = Convert.ToInt32(unelist[4]);
                    consomsamtpmetier.NumeroSAMTM = Convert.ToString(unelist[5]);
                    consomsamtpmetier.NumeroSAMTP = Convert.ToString(unelist[6]);
                    consomsamtpmetier.CodeAppareillage = Convert.ToString(unelist[7]);
                    consomsamtpmetier.CodeModulateurLieu = Convert.ToString(unelist[8]);
                    consomsamtpmetier.CodeModulateurPatient1 = Convert.ToString(unelist[9]);
                    consomsamtpmetier.CodeModulateurPatient2 = Convert.ToString(unelist[10]);
                    consomsamtpmetier.IdRHSCorresp = Convert.ToInt32(unelist[11]);
                    consomsamtpmetier.Flag = Convert.ToString(unelist[12]);

                    lstCONSOMSAMTPMetier.Add(consomsamtpmetier);
                }

                return lstCONSOMSAMTPMetier;
            }
            catch (Exception e)
            {
                throw new AramisException(e, "TransformeEnListConsomsamtpmetier");
            }
        }

        #endregion Methode d'acces à la base de données

        /// <summary>
        /// Vérifie la présence d'une SA plateau technique dans les données du fichier 11
        /// </summary>
        /// <param name="codeSa"></param>
        /// <returns></returns>
        public bool VerifierPresenceSASpecFic11(string codeSa)
        {
            try
            {
                Format format = new Format();
                // The SA number is bound as the numerosamtp parameter of SELECT_SASPEC_FIC11.
                format.ChampFormat.Add(new ChampFormat("numerosamtp", 0, 0, DbType.String, codeSa, null));

                // The table-existence test runs first, and the || short-circuit skips the query
                // when the table is missing. A missing table and a query with no matching row both
                // give false.
                if (!BaseEtab.VerificationTableExist(RequeteSSR.TABLE_CONSOSAMTPMETIER) || BaseEtab.Selection(RequeteSSR.SELECT_SASPEC_FIC11, format).Count == 0)
                    return false;

                return true;
            }
            catch (Exception e)
            {
                throw new AramisException(e, "VerifierPresenceSASpecFic11");
            }
        }
    }
}
