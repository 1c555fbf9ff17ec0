using System.IO;
using System.Collections.Generic;
using System;
using System.Xml.Xsl;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.Outils.Log;
using Quatevia.ENCC.AramisBase.COMPOSANT;
using Quatevia.ENCC.AramisBase.Common;

namespace Quatevia.ENCC.AramisBase.SERVICE
{
    /// <summary>
    /// Service LEG : traitement des erreurs
    /// </summary>
	public class LEGSrv : ControlerSrv
    {
        #region Attributs privés

        Periode _periode;
        System.IO.FileInfo _nomFichierRapport;
        dsLEG _ctrlLEG = new dsLEG();
        bool _erreurExiste;

        #endregion Attributs privés

        #region Constructeur

        /// <summary>
        /// Constructeur du service LEG
        /// </summary>
        /// <param name="periodeChoisie">Période sélectionnée : Année - mois</param>
        public LEGSrv(Periode periodeChoisie)
        {
            _periode = periodeChoisie;
        }

        #endregion Constructeur

        #region Propriétés

        /// <summary>
        /// Nom du fichier rapport de la synthèse du fichier LEG
        /// </summary>
        public System.IO.FileInfo NomFichierRapport
        {
            get
            {
                string RepFichierPMSI = Etat.EtabEnCours.RepFichiersPMSI;
                // Reading this property creates the PMSI directory if it does not exist.
                if (!System.IO.Directory.Exists(RepFichierPMSI))
                    System.IO.Directory.CreateDirectory(RepFichierPMSI);

                // The directory path is concatenated directly, so it must already end with a
                // separator. In test mode the month is replaced by "test", giving e.g.
                // "<rep><FINESS>.<Annee>.test.SyntheseLEG.html".
                string NomFichier = RepFichierPMSI + Etat.EtabEnCours.FINESS + "." + _periode.Annee + "." + ((_periode.ModeTest == true) ? @"test" : _periode.Mois.ToString()) + ".SyntheseLEG";
                _nomFichierRapport = new System.IO.FileInfo(NomFichier + @".html");

                return _nomFichierRapport;
            }
        }

        /// <summary>
        /// Propriété d'existance d'erreur
        /// </summary>
        public bool ErreurExiste
        {
            get
            {
                return _erreurExiste;
            }
            set
            {
                _erreurExiste = value;
            }
        }

        #endregion Propriétés

        #region METHODES PUBLIQUES

        /// <summary>
        /// Analyse du fichier contenant les erreurs issues du LEG et les englobe dans un fichier qui sera traité par le XSLT
        /// </summary>
        /// <param name="nomfichier">Nom du fichier LEG</param>
        public dsLEG GenererRapportErreurLEG(string nomfichier)
        {
            StreamReader oSR = null;
            string ligne = null;
            int compteur = 0;
            // The error flag is reset on each call, so it reflects only the file analysed by this
            // call.
            _erreurExiste = false;
            Dictionary<string, int> oHashTableLEG = new Dictionary<string, int>(); 
            Dictionary<string, string> oHashTableLibelleLEG = new Dictionary<string, string>();

            // If the PMSI field is neither HAD nor SSR, both dictionaries stay empty. The dataset
            // then has no rows, ErreurExiste stays false, and the HTML report is still produced.
            if (Etat.ChampPMSI == champPMSI.HAD) 
            {
                oHashTableLEG.Add("C", 0);
                oHashTableLEG.Add("S", 0);
                oHashTableLEG.Add("E", 0);
                oHashTableLEG.Add("R", 0);

                oHashTableLibelleLEG.Add("C", "Erreur de contrôles intra-RPSS");
                oHashTableLibelleLEG.Add("S", "Contrôle de stabilité des informations au sein du même séjour");
                oHashTableLibelleLEG.Add("E", "Contrôle de cohérence des enchaînements");
                oHashTableLibelleLEG.Add("R", "Autres contrôles");
            }
            else if (Etat.ChampPMSI == champPMSI.SSR)
            {
                //1 Erreurs d'implémentation de la fonction groupage ou erreur d'exécution d'un programme.
                //2 Erreurs détectées par les contrôles effectués sur un RHS.
                //3 Erreurs detectées par les contrôles effectués entre les RHS d'une même suite.
                //4 Erreurs détectées lors du parcours de l'arbre de décision du GN.
                //5 Erreurs détectées lors de la détermination de la racine du GME.
                //R Contrôle de cohérence inter-RHS.
                //A Contrôle de cohérence des données inter-suite

                oHashTableLEG.Add("1", 0);
                oHashTableLEG.Add("2", 0);
                oHashTableLEG.Add("3", 0);
                oHashTableLEG.Add("4", 0);
                oHashTableLEG.Add("5", 0);
                oHashTableLEG.Add("A", 0);
                oHashTableLEG.Add("R", 0);

                oHashTableLibelleLEG.Add("1", "Erreurs d'implémentation de la fonction groupage ou erreur d'éxécution d'un programme");
                oHashTableLibelleLEG.Add("2", "Erreurs détectées par les contrôles effectués sur un RHS");
                oHashTableLibelleLEG.Add("3", "Erreurs detectées par les contrôles effectués entre les RHS d'une même suite");
                oHashTableLibelleLEG.Add("4", "Erreurs détectées lors du parcours de l'arbre de décision du GN");
                oHashTableLibelleLEG.Add("5", "Erreurs détectées lors de la détermination de la racine du GME");
                oHashTableLibelleLEG.Add("R", "Contrôle de cohérence inter-RHS");
                oHashTableLibelleLEG.Add("A", "Contrôle de cohérence des données inter-suite");

            }
    

            try
            {
                if (System.IO.File.Exists(nomfichier))
                {
                    oSR = new System.IO.StreamReader(nomfichier);

                    while ((ligne = oSR.ReadLine()) != null)
                    {
                        compteur += 1;
                        string chaineLEG = "";

                        // The key list is rebuilt for every line of the file, but it always holds
                        // the same keys, so the result never changes between lines.
                        foreach (string s in oHashTableLEG.Keys)
                        {
                            chaineLEG = chaineLEG + s + ";";
                        }

                        // The key string ends with a separator, so the split also yields an empty
                        // string. Outside SSR it fails ContainsKey and is ignored; in SSR it falls
                        // into the column scan but matches none of "1" to "5", so nothing is
                        // counted.
                        foreach (string s in chaineLEG.Split(';'))
                        {
                            if (Etat.ChampPMSI != champPMSI.SSR)
                            {
                                // Regex.Matches counts every occurrence of the letter anywhere on
                                // the line, in any field, not just in an error column. A line with
                                // two "C" characters adds 2 to "C".
                                if (oHashTableLEG.ContainsKey(s))
                                    oHashTableLEG[s] += Regex.Matches(ligne, s).Count;
                            }
                            else
                            {
                                //Cas plusieurs propriétés à vérifier
                                if ((s == "R") || (s == "A"))
                                {
                                    if (oHashTableLEG.ContainsKey(s))
                                        oHashTableLEG[s] += Regex.Matches(ligne, s).Count;
                                }
                                else //Cas ligne des erreurs significatives
                                {
                                    // Pour les erreurs significatives
                                    string[] lignesplit = ligne.Split(';');

                                    // Les colonnes des erreurs commencent à la 7ème colonne donc indice à 6
                                    for (int i = 6; i < lignesplit.Length; i++)
                                    {
                                        // On recherche si l'erreur commence par un 0
                                        if (lignesplit[i].StartsWith("0"))
                                        {
                                            int valeur = 0;

                                            if (int.TryParse(lignesplit[i], out valeur))
                                            {
                                                if (valeur < 10)
                                                {
                                                    if (s == "1")
                                                        oHashTableLEG["1"]++;
                                                }

                                                if ((valeur >= 10) && (valeur < 200))
                                                {
                                                    if (s == "2")
                                                        oHashTableLEG["2"]++;
                                                }

                                                if ((valeur >= 200) && (valeur < 300))
                                                {
                                                    if (s == "3")
                                                        oHashTableLEG["3"]++;
                                                }


                                                if ((valeur >= 300) && (valeur < 400))
                                                {
                                                    if (s == "4")
                                                        oHashTableLEG["4"]++;
                                                }

                                                // There is no upper bound, so any parsed value of
                                                // 400 or more is counted under "5".
                                                if ((valeur >= 400))
                                                {
                                                    if (s == "5")
                                                        oHashTableLEG["5"]++;
                                                }


                                            }

                                        }
                                    }
                                }
                            }
                           
                        }

                    }

                    // Création de l'objet XML type
                    // A ce stade on va créer l'objet XML qui sera au format défini par le schéma XSD et qui servira à la transformation par le XSLT
                    _ctrlLEG = new dsLEG();

                    // The dataset was recreated just before this loop, so rows from an earlier
                    // call are discarded. The MCO method does not do this.
                    foreach (string s in oHashTableLEG.Keys)
                    {
                        dsLEG.ERREUR_LEGRow oErreurRow = _ctrlLEG.ERREUR_LEG.NewERREUR_LEGRow();

                        oErreurRow.TypeErreur = s;
                        oErreurRow.LibErreur = oHashTableLibelleLEG[s];
                        oErreurRow.NbErreur = oHashTableLEG[s].ToString();

                        // Ajout au Dataset
                        _ctrlLEG.ERREUR_LEG.Rows.Add(oErreurRow);

                        if (oHashTableLEG[s] > 0)
                        {
                            _erreurExiste = true;
                        }

                    }

                    // On génère le fichier de synthèse
                    GenenerFichierHTMLSyntheseLEG();

                }
                else
                {
                    // This exception is thrown inside the try, so the catch below wraps it again
                    // under "GenererRapportErreurLEG".
                    throw new AramisException("Le fichier de controles n'existe pas.", "ImporterLEG");
                }
            }
            catch (Exception e)
            {
                throw new AramisException(e, "GenererRapportErreurLEG");
            }
            finally
            {
                // The reader is closed even when reading or report generation throws.
                if (oSR != null)
                    oSR.Close();
            }

            return _ctrlLEG;

        }

        /// <summary>
        /// Analyse du fichier contenant les erreurs issues du LEG et les englobe dans un fichier qui sera traité par le XSLT
        /// </summary>
        /// <param name="finess">Numéro Finess</param>
        /// <param name="nomfichierLEG">Nom du fichier LEG</param>
        /// <param name="lstNumSequentielTra">Liste des numéros séquentiels des TRA</param>
        public dsLEG GenererRapportErreurLEG_MCO(string finess, string nomfichierLEG, Dictionary<string, string> lstNumSequentielTra)
        {
            StreamReader oSR = null;
            string ligne = null;
            int compteur = 0;
            Dictionary<string, int> oHashTableLEG = new Dictionary<string, int>(); 
            Dictionary<string, string> oHashTableLibelleLEG = new Dictionary<string, string>();

            // The keys start with ";" so that only a letter directly after a field separator is
            // counted.
            oHashTableLEG.Add(";C", 0);
            oHashTableLEG.Add(";G", 0);
            oHashTableLEG.Add(";I", 0);
            oHashTableLEG.Add(";P", 0);

            oHashTableLibelleLEG.Add(";C", "Erreur de contrôles");
            oHashTableLibelleLEG.Add(";G", "Erreur de groupage");
            oHashTableLibelleLEG.Add(";I", "Erreur d'implémentation (erreur système)");
            oHashTableLibelleLEG.Add(";P", "Autres erreurs");
           
            try
            {
                // When the file is missing, this method returns the current dataset without
                // throwing, unlike GenererRapportErreurLEG.
                if (System.IO.File.Exists(nomfichierLEG))
                {
                    oSR = new System.IO.StreamReader(nomfichierLEG);

                    while ((ligne = oSR.ReadLine()) != null)
                    {
                        string[] lignesplit = ligne.Split(';');
                        // A line with fewer than four fields throws here. The error is wrapped by
                        // the catch and stops the whole analysis.
                        string numsequentielLigne = lignesplit[3];

                        // Only lines whose fourth field is one of the given TRA sequence numbers
                        // are counted. All other lines are skipped.
                        if (lstNumSequentielTra.ContainsKey(numsequentielLigne))
                        {
                            compteur += 1;
                            string chaineLEG = "";

                            foreach (string s in oHashTableLEG.Keys)
                            {
                                // A different separator is used here because the keys themselves
                                // contain ";".
                                chaineLEG = chaineLEG + s + "|";
                            }

                            foreach (string s in chaineLEG.Split('|'))
                            {
                                if (oHashTableLEG.ContainsKey(s))
                                    oHashTableLEG[s] += Regex.Matches(ligne, s).Count;
                            }
                        }

                    }

                    // Création de l'objet XML type
                    // A ce stade on va créer l'objet XML qui sera au format défini par le schéma XSD et qui servira à la transformation par le XSLT

                    foreach (string s in oHashTableLEG.Keys)
                    {
                        // Rows are appended to the existing dataset. Repeated calls on the same
                        // instance, for example once per FINESS, accumulate rows, and the Finess
                        // column tells them apart. ErreurExiste is not reset here either, so it
                        // stays true once any call has found an error.
                        dsLEG.ERREUR_LEGRow oErreurRow = _ctrlLEG.ERREUR_LEG.NewERREUR_LEGRow();

                        oErreurRow.Finess = finess;
                        // The ";" prefix is only needed for matching, so it is removed from the
                        // stored error type.
                        oErreurRow.TypeErreur = s.Replace(";", "");
                        oErreurRow.LibErreur = oHashTableLibelleLEG[s];
                        oErreurRow.NbErreur = oHashTableLEG[s].ToString();

                        // Ajout au Dataset
                        _ctrlLEG.ERREUR_LEG.Rows.Add(oErreurRow);

                        if (oHashTableLEG[s] > 0)
                        {
                            _erreurExiste = true;
                        }

                    }

                    // On génère le fichier de synthèse
                    GenenerFichierHTMLSyntheseLEG();
                }
            }
            catch (Exception e)
            {
                throw new AramisException(e, "GenererRapportErreurLEG_MCO");
            }
            finally
            {
                if (oSR != null)
                    oSR.Close();
            }

            return _ctrlLEG;

        }

        /// <summary>
        /// Génération du fichier de résultats de la synthèse LEG
        /// </summary>
        private void GenenerFichierHTMLSyntheseLEG()
        {
            try
            {
                if (_ctrlLEG != null)
                {

                    // Préparation pour l'appel du XSLT
                    string NomFichierLEGXml = Path.ChangeExtension(NomFichierRapport.FullName, "xml");
                    // The XML is written next to the HTML report, with the same name but an .xml
                    // extension, as input for the XSLT.
                    _ctrlLEG.WriteXml(NomFichierLEGXml);

                    XslCompiledTransform fichierXslt = new XslCompiledTransform();

                    // Chargement du XSLT
                    fichierXslt.Load(Application.StartupPath + @"\IHM\SyntheseLEG.xslt");


                    // Transformation du fichier XML en HTML
                    fichierXslt.Transform(NomFichierLEGXml, NomFichierRapport.FullName);

                    // The temporary XML is removed only after a successful transform. If Load or
                    // Transform throws, the XML file is left on disk.
                    if (System.IO.File.Exists(NomFichierLEGXml))
                        System.IO.File.Delete(NomFichierLEGXml);
                }

            }
            catch (Exception e)
            {
                throw new AramisException(e, "GenenerFichierHTMLSyntheseLEG");
            }
        }

        #endregion METHODES PUBLIQUES
	}
}
