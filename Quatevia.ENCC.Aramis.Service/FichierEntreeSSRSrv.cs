using System;
using System.Collections.Generic;

using Quatevia.ENCC.Aramis.DOMAINE;
using Quatevia.ENCC.AramisBase.Common;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.SERVICE;
using Quatevia.ENCC.AramisBase.SERVICE.IMPORTFICHIER;

namespace Quatevia.ENCC.Aramis.Service
{
    public class FichierEntreeSSRSrv : ControlerSrv
    {

        //#####################################################################
        // classe utilisée pour mutualiser les méthodes communes
        // entre fichier patient et fichier passage evenement
        //#####################################################################
        public FichierEntreeSSRSrv() { }




        //#####################################################################
        // méthodes communes entre fichier patient et fichier passage evenement
        //#####################################################################
#region public protected default sub


        /// <summary>
        /// Vérification de l'existence d'une présence sur une date
        /// dans une suite de séjours. La liste de séjours associés à l'identifiant
        /// est récupérée dans le cache en mémoire.
        ///
        /// Traitement selon conditions :
        /// 0] Si une date de présence est trouvée, on retourne l'id du séjour
        /// 1] Si le dernier séjour n'est pas une hospitalisation complète, on ajoute une erreur.
        /// 2] Si une présence existe la veille ou le lendemain, on retourne l'id de ce séjour
        ///    et on positionne le flag S-1 ou S+1 selon le jour de la semaine.
        /// 3] Si la date n'est ni le premier ni le dernier jour PMSI, on ajoute une erreur.
        /// 4] Si la date est extérieure aux séjours : dernier jour PMSI = dernier séjour,
        ///    sinon on ajoute une erreur.
        /// 5] Sinon on ajoute l'erreur de date extérieure.
        /// </summary>
        /// <param name="lstRHSSejour">liste des séjours récupérés du mémory cache</param>
        /// <param name="dateFichier">la date du fichier courant</param>
        /// <param name="ligne">la ligne courante</param>
        /// <param name="numeroligne">l'index de la ligne courante</param>
        /// <param name="bBloquant">indique une erreur bloquante</param>
        /// <param name="sFlag">flag de report sur le jour voisin</param>
        /// <returns>l'id validé du séjour courant ou '-1'</returns>
        protected int ControlerDatePresence(List<RHS> lstRHSSejour, DateTime dateFichier, string ligne, int numeroligne,
                                            ref bool bBloquant, ref string sFlag)
        {
            //valeur de sortie
            int iIdxSejouravecpresence = -1;
            // The flag is reset first so a value from a previous call is never returned. It is
            // only set on the neighbour-day paths and the last-PMSI-day path.
            sFlag = string.Empty;


            // redéclaration possible des codes erreurs et message en fonction du fichier en cours

            // erreur 1: Date de séjour présente dans l'UHCD de module ou d'hospi
            string sCODE1 = "F3-C14";
            // Codes and messages default to file 3 and are overridden below according to the file
            // under control. The error 2 messages get the first and last PMSI days substituted as
            // short dates in the current culture.
            string sMESS1 = Controle.LIB_F3_C14;
            // erreur 2: Date de séjour extérieure à la date UHCD de module ou d'hospi
            string sCODE2 = "F3-C15";
            string sMESS2 = Controle.LIB_F3_C15.Replace("@PremJourPMSI", Quatevia.ENCC.AramisBase.SERVICE.Etat.PremJourPMSI_SSR.ToShortDateString()).Replace("@DerJourPMSI", Quatevia.ENCC.AramisBase.SERVICE.Etat.DerJourPMSI_SSR.ToShortDateString());

            // erreur 3: Date de séjour présente dans l'hospit complète de module ou d'hospi
            string sCODE3 = "F3-C16";
            string sMESS3 = Controle.LIB_F3_C16;

            if (_dsControl.FichierEnControl.Id == 5)
            {
                sCODE1 = "F5-C12";
                sMESS1 = Controle.LIB_F5_C12;
                sCODE2 = "F5-C13";
                sMESS2 = Controle.LIB_F5_C13.Replace("@PremJourPMSI", Quatevia.ENCC.AramisBase.SERVICE.Etat.PremJourPMSI_SSR.ToShortDateString()).Replace("@DerJourPMSI", Quatevia.ENCC.AramisBase.SERVICE.Etat.DerJourPMSI_SSR.ToShortDateString());
                sCODE3 = "F5-C15";
                sMESS3 = Controle.LIB_F5_C15;
            }
            else if (_dsControl.FichierEnControl.Id == 7 || _dsControl.FichierEnControl.Id == 8)
            {
                // Files 7 and 8 share the same messages. Only the code carries the file number,
                // giving F7-C07 or F8-C07.
                sCODE1 = "F" + _dsControl.FichierEnControl.Id + "-C07";
                sMESS1 = Controle.LIB_F7_C07;
                sCODE2 = "F" + _dsControl.FichierEnControl.Id + "-C08";
                sMESS2 = Controle.LIB_F7_C08.Replace("@PremJourPMSI", Quatevia.ENCC.AramisBase.SERVICE.Etat.PremJourPMSI_SSR.ToShortDateString()).Replace("@DerJourPMSI", Quatevia.ENCC.AramisBase.SERVICE.Etat.DerJourPMSI_SSR.ToShortDateString());
                sCODE3 = "F" + _dsControl.FichierEnControl.Id + "-C09";
                sMESS3 = Controle.LIB_F7_C09;
            }
            else if (_dsControl.FichierEnControl.Id == 11)
            {
                sCODE1 = "F11-C11";
                sMESS1 = Controle.LIB_F11_C11;
                sCODE2 = "F11-C12";
                sMESS2 = Controle.LIB_F11_C12.Replace("@PremJourPMSI", Quatevia.ENCC.AramisBase.SERVICE.Etat.PremJourPMSI_SSR.ToShortDateString()).Replace("@DerJourPMSI", Quatevia.ENCC.AramisBase.SERVICE.Etat.DerJourPMSI_SSR.ToShortDateString());
                sCODE3 = "F11-C14";
                sMESS3 = Controle.LIB_F11_C14;
            }


            try
            {
                //la liste des séjours récupérés du mémory cache
                if (lstRHSSejour.Count <= 0)
                {
                    // non trouvé du tout
                    AjouterErreurDsControl(ref _dsControl, "CG007", Quatevia.ENCC.AramisBase.SERVICE.Controle.LIB_CG007, ligne, true, numeroligne);
                    // An identifier with no stay gets the blocking CG007 error, and -1 is returned
                    // without any date check.
                    bBloquant = true;
                }
                else
                {
                    // recherche de la présence sur le jour, la veille ou le lendemain
                    int iIdx_SejpresentSurJour = -1;
                    int iIdx_SejDernierJoursAvant = -1;
                    int iIdx_SejDernierJoursApres = -1;
                    bool bExterieur = false;

                    for (int iCntTabvalseSej = 0; iCntTabvalseSej < lstRHSSejour.Count; iCntTabvalseSej++)
                    {
                        if (lstRHSSejour[iCntTabvalseSej].DateSortie == default(DateTime))
                        {
                            if (!string.IsNullOrEmpty(lstRHSSejour[iCntTabvalseSej].DatesPresences))
                            {
                                // A missing exit date is taken from the last date in
                                // DatesPresences. The offset assumes every date is 8 characters in
                                // yyyyMMdd, each followed by exactly one separator, the last one
                                // included. For an 18-character string holding two dates, Length -
                                // 9 = 9, and the 8 characters from index 9 are the second date. If
                                // the tail has another shape, ParseExact throws, and this reaches
                                // the caller as an AramisException.
                                string tmp = lstRHSSejour[iCntTabvalseSej].DatesPresences.Substring(lstRHSSejour[iCntTabvalseSej].DatesPresences.Length - 9, 8);
                                // The derived date is written onto the RHS object itself. Anything
                                // else holding the same object, such as the cached dictionary,
                                // sees it afterwards, and this derivation is skipped on later
                                // calls.
                                lstRHSSejour[iCntTabvalseSej].DateSortie = DateTime.ParseExact(tmp, "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                            }
                            else
                            {
                                lstRHSSejour[iCntTabvalseSej].DateSortie = lstRHSSejour[iCntTabvalseSej].DateEntree;
                            }
                        }
                        // calcul de la date en fichier en extérieur de la suite de séjours
                        if (dateFichier < lstRHSSejour[iCntTabvalseSej].DateEntree ||
                            dateFichier > lstRHSSejour[iCntTabvalseSej].DateSortie)
                        {
                            // bExterieur is overwritten on every pass. After the loop it only
                            // reflects the last stay of the list. The loop only breaks on an exact
                            // match, and bExterieur is not read in that case.
                            bExterieur = true;
                        }
                        else
                        {
                            bExterieur = false;
                        }

                        // date présente sur séjours
                        if (lstRHSSejour[iCntTabvalseSej].DatesPresences.Contains(dateFichier.ToString("yyyyMMdd")))
                        {	// Id association séjour/presence
                            // This is a substring search for the yyyyMMdd date. The first stay
                            // containing the exact date wins and the scan stops. The value kept is
                            // the RHS Id, not the position in the list.
                            iIdx_SejpresentSurJour = lstRHSSejour[iCntTabvalseSej].Id;
                            break;	// on sort de la boucle principale
                        }


                        // For the neighbour days, the last matching stay in list order wins,
                        // because later matches overwrite earlier ones. A stay holding both the
                        // day before and the day after only counts for the day before, because the
                        // two tests are chained with else.
                        if (lstRHSSejour[iCntTabvalseSej].DatesPresences.Contains(dateFichier.AddDays(-1).ToString("yyyyMMdd")))
                        {	// Z-1
                            iIdx_SejDernierJoursAvant = lstRHSSejour[iCntTabvalseSej].Id;
                        }
                        else if (lstRHSSejour[iCntTabvalseSej].DatesPresences.Contains(dateFichier.AddDays(+1).ToString("yyyyMMdd")))
                        {
                            iIdx_SejDernierJoursApres = lstRHSSejour[iCntTabvalseSej].Id;
                        }
                    }

                    /****************************************************************************
                                        Contrôle méthode paranoiaque pour traiter le chaos.
                    ******************************************************************************/

                    // Essaie sur l'index courant du séjour
                    if (iIdx_SejpresentSurJour >= 0)
                    {
                        iIdxSejouravecpresence = iIdx_SejpresentSurJour;
                    }

                    // regeneration de l'erreur - F5-C12
                    else if (!lstRHSSejour[lstRHSSejour.Count - 1].HospitComplete)
                    {
                        // This test runs before the neighbour days. When the last stay of the
                        // suite is not a full hospitalisation, a miss on the exact date is
                        // blocking, even if the day before or after is present.
                        AjouterErreurDsControl(ref _dsControl, sCODE1, sMESS1, ligne, true, numeroligne);
                        bBloquant = true;
                    }
                    // Exception Z-1 ou +1 traitée, Calcul du dernier séjour résultant
                    else if ((iIdx_SejDernierJoursAvant >= 0) || (iIdx_SejDernierJoursApres >= 0))
                    {

                        // If only the day before matched, that stay is used. S-1 is set when the
                        // file date is a Monday, meaning the matching presence is on the Sunday
                        // before. If only the day after matched, S+1 is set when the file date is
                        // a Sunday. If both matched, a Sunday takes the day-before stay and any
                        // other day takes the day-after stay, with no flag.
                        if (iIdx_SejDernierJoursAvant >= 0 &&
                            iIdx_SejDernierJoursApres < 0)
                        {
                            iIdxSejouravecpresence = iIdx_SejDernierJoursAvant;

                            // on est juste sur le bord, on transmet le FLAG au handler superieur
                            if (dateFichier.DayOfWeek == DayOfWeek.Monday)
                                sFlag = "S-1";
                        }
                        else if (iIdx_SejDernierJoursApres >= 0 &&
                            iIdx_SejDernierJoursAvant < 0)
                        {
                            iIdxSejouravecpresence = iIdx_SejDernierJoursApres;
                            if (dateFichier.DayOfWeek == DayOfWeek.Sunday)
                                sFlag = "S+1";

                        }
                        else if (dateFichier.DayOfWeek == DayOfWeek.Sunday)
                        {
                            iIdxSejouravecpresence = iIdx_SejDernierJoursAvant;
                        }
                        else
                        {
                            iIdxSejouravecpresence = iIdx_SejDernierJoursApres;
                        }

                    }
                    else if (dateFichier != Quatevia.ENCC.AramisBase.SERVICE.Etat.PremJourPMSI_SSR && dateFichier != Quatevia.ENCC.AramisBase.SERVICE.Etat.DerJourPMSI_SSR)
                    {
                        // At this point no presence was found on the date or on either neighbour.
                        // Only the first and last PMSI days escape this blocking out-of-range
                        // error.
                        AjouterErreurDsControl(ref _dsControl, sCODE2, sMESS2, ligne, true, numeroligne);
                        bBloquant = true;
                    }
                    else if (bExterieur)
                    {
                        // F5-C14 et autres, date trouvée = premier/dernier jour de l'année
                        // positionne le jour trouvé sur le dernier séjour de la suite en cours

                        if (dateFichier == Quatevia.ENCC.AramisBase.SERVICE.Etat.DerJourPMSI_SSR)
                        {
                            // bExterieur here refers to the last stay of the list. On the last
                            // PMSI day outside that stay, the date is attached to the last stay,
                            // with S-1 when that day is a Sunday. On the first PMSI day, the code
                            // 3 error is raised instead.
                            iIdxSejouravecpresence = lstRHSSejour[lstRHSSejour.Count - 1].Id;
                            if (dateFichier.DayOfWeek == DayOfWeek.Sunday)
                                sFlag = "S-1";

                        }
                        else
                        {
                            AjouterErreurDsControl(ref _dsControl, sCODE3, sMESS3, ligne, true, numeroligne);
                            bBloquant = true;
                        }
                    }
                    else if (iIdxSejouravecpresence == -1)
                    {
                        // derniere erreur s'i c'est pas encore résolu..
                        // F5-C15 date extérieure au premier et dernier jour de l'année/des sejours.
                        string erreur = sMESS2.Substring(0, sMESS2.IndexOf(" sauf"));
                        // This is reached when the date is a PMSI bound that falls inside the last
                        // stay with no recorded presence. The message is sMESS2 cut just before "
                        // sauf", so every text used for sMESS2 must contain it, or Substring
                        // throws. The code gets a "bis" suffix, for example F3-C15bis.
                        AjouterErreurDsControl(ref _dsControl, sCODE2 + "bis", erreur, ligne, true, numeroligne);
                        bBloquant = true;
                    }
                }
                // The result is -1 whenever an error was recorded. bBloquant is only ever set to
                // true, never reset, so the caller must initialise it.
                return iIdxSejouravecpresence;
            }
            catch (Exception ex) { throw new AramisException(ex, "ControlerDatePresence"); }
        }

        /// <summary>
        /// Méthode importante.. permet de valider l'état de l'étape en cours
        /// puis met à jour l'affichage du menu
        /// </summary>
        protected void ValiderEtapFichier()
        {
            EtapeSrv etapeSrv = new Quatevia.ENCC.AramisBase.SERVICE.EtapeSrv();

            // On verifie que tt est ok avant de passer à l'étape suivante
            if (new Quatevia.ENCC.AramisBase.SERVICE.FichierImportSrv().VerifImportToutOk())
            {
                // The entry-file step is validated only when every import is OK; otherwise it is
                // stored as failed. The menu is refreshed after the update in both cases so it
                // shows the new step state.
                etapeSrv.ValiderEtape(Quatevia.ENCC.AramisBase.DOMAINE.EnumEtape.ImportEnregFichiersEntreeOk);
            }
            else
            {
                etapeSrv.MAJEtape(new Quatevia.ENCC.AramisBase.DOMAINE.Etape(Quatevia.ENCC.AramisBase.DOMAINE.EnumEtape.ImportEnregFichiersEntreePasOk, false));
            }

            Quatevia.ENCC.AramisBase.IHM.TreeViewMenu.GetInstance().GererAffichageMenu();
        }


        /// <summary>
        /// Méthode appelée pour faire le nettoyage pré-import
        /// des tables de chargement, des tables de conso et des erreurs
        /// </summary>
        public void SupprimerDonneesFichierEntree()
        {
            // The order matters. A failed drop throws and stops the sequence, so the conso tables
            // and the errors are then left in place.
            SuppressionToutesCharge();
            SupprimerTouteConso();
            (new ErreurSrv()).SupprimerToutesErreur();
        }

        // à appeler avec précaution !!
        /// <summary>
        /// Méthode appelée pour faire le nettoyage pré-import des tables de chargements
        /// </summary>
        public void SuppressionToutesCharge()
        {
            // Each table is dropped only if it exists, so the method can run again after a partial
            // run. A DropTable returning false raises an exception naming the table, and the
            // remaining tables are not dropped.
            try
            {
                // suppresion de la table chargemap.dbo
                if (Etat.BaseEtab.VerificationTableExist(RequeteSSR.TABLE_CHARGEMATMED))
                    if (!Etat.BaseEtab.DropTable(string.Format(Requete.DROP_TABLE, RequeteSSR.TABLE_CHARGEMATMED)))
                        throw new Exception(string.Format(Message.ERREUR_DROP_TABLE, RequeteSSR.TABLE_CHARGEMATMED));
                // suppresion de la table chargespep
                if (Etat.BaseEtab.VerificationTableExist(RequeteSSR.TABLE_CHARGESPEPHARMA))
                    if (!Etat.BaseEtab.DropTable(string.Format(Requete.DROP_TABLE, RequeteSSR.TABLE_CHARGESPEPHARMA)))
                        throw new Exception(string.Format(Message.ERREUR_DROP_TABLE, RequeteSSR.TABLE_CHARGESPEPHARMA));
                // suppresion de la table chargedipomed
                if (Etat.BaseEtab.VerificationTableExist(RequeteSSR.TABLE_CHARGEDISPOMED))
                    if (!Etat.BaseEtab.DropTable(string.Format(Requete.DROP_TABLE, RequeteSSR.TABLE_CHARGEDISPOMED)))
                        throw new Exception(string.Format(Message.ERREUR_DROP_TABLE, RequeteSSR.TABLE_CHARGEDISPOMED));
                // suppresion de la table chargetranscptttiers
                if (Etat.BaseEtab.VerificationTableExist(RequeteSSR.TABLE_CHARGETRANSCPTTIERS))
                    if (!Etat.BaseEtab.DropTable(string.Format(Requete.DROP_TABLE, RequeteSSR.TABLE_CHARGETRANSCPTTIERS)))
                        throw new Exception(string.Format(Message.ERREUR_DROP_TABLE, RequeteSSR.TABLE_CHARGETRANSCPTTIERS));
                // suppresion de la chargetranscptdispomed
                if (Etat.BaseEtab.VerificationTableExist(RequeteSSR.TABLE_CHARGETRANSCPTDISPMED))
                    if (!Etat.BaseEtab.DropTable(string.Format(Requete.DROP_TABLE, RequeteSSR.TABLE_CHARGETRANSCPTDISPMED)))
                        throw new Exception(string.Format(Message.ERREUR_DROP_TABLE, RequeteSSR.TABLE_CHARGETRANSCPTDISPMED));
                // suppresion de la chargemedlib
                if (Etat.BaseEtab.VerificationTableExist(RequeteSSR.TABLE_CHARGEMEDLIB))
                    if (!Etat.BaseEtab.DropTable(string.Format(Requete.DROP_TABLE, RequeteSSR.TABLE_CHARGEMEDLIB)))
                        throw new Exception(string.Format(Message.ERREUR_DROP_TABLE, RequeteSSR.TABLE_CHARGEMEDLIB));
                // suppresion de la chargeactlib)
                if (Etat.BaseEtab.VerificationTableExist(RequeteSSR.TABLE_CHARGEACTLIB))
                    if (!Etat.BaseEtab.DropTable(string.Format(Requete.DROP_TABLE, RequeteSSR.TABLE_CHARGEACTLIB)))
                        throw new Exception(string.Format(Message.ERREUR_DROP_TABLE, RequeteSSR.TABLE_CHARGEACTLIB));
            }
            catch (Exception ex) { throw new AramisException(ex, "SuppressionToutesCharge"); }
        }




        /// <summary>
        /// Méthode appelée pour faire le nettoyage pré-import des tables de conso ou de
        ///  travail
        /// </summary>
        public void SupprimerTouteConso()
        {
            // The same pattern applies here: missing tables are skipped, and the first failed drop
            // stops the sequence.
            try
            {
                // suppresion de la table consoimplantsssac
                if (Etat.BaseEtab.VerificationTableExist(RequeteSSR.TABLE_CONSOSIIPSSAC))
                    if (!Etat.BaseEtab.DropTable(string.Format(Requete.DROP_TABLE, RequeteSSR.TABLE_CONSOSIIPSSAC)))
                        throw new Exception(string.Format(Message.ERREUR_DROP_TABLE, RequeteSSR.TABLE_CONSOSIIPSSAC));
                // suppresion de la table conso samtp
                if (Etat.BaseEtab.VerificationTableExist(RequeteSSR.TABLE_CONSOSAMTP))
                    if (!Etat.BaseEtab.DropTable(string.Format(Requete.DROP_TABLE, RequeteSSR.TABLE_CONSOSAMTP)))
                        throw new Exception(string.Format(Message.ERREUR_DROP_TABLE, RequeteSSR.TABLE_CONSOSAMTP));
                // suppresion de la table conso samtp metier
                if (Etat.BaseEtab.VerificationTableExist(RequeteSSR.TABLE_CONSOSAMTPMETIER))
                    if (!Etat.BaseEtab.DropTable(string.Format(Requete.DROP_TABLE, RequeteSSR.TABLE_CONSOSAMTPMETIER)))
                        throw new Exception(string.Format(Message.ERREUR_DROP_TABLE, RequeteSSR.TABLE_CONSOSAMTPMETIER));
                // suppresion de la table app roulant
                if (Etat.BaseEtab.VerificationTableExist(RequeteSSR.TABLE_APPAREILROULANT))
                    if (!Etat.BaseEtab.DropTable(string.Format(Requete.DROP_TABLE, RequeteSSR.TABLE_APPAREILROULANT)))
                        throw new Exception(string.Format(Message.ERREUR_DROP_TABLE, RequeteSSR.TABLE_APPAREILROULANT));
                // suppresion de la table conso prothese
                if (Etat.BaseEtab.VerificationTableExist(RequeteSSR.TABLE_CONSOPROTHESE))
                    if (!Etat.BaseEtab.DropTable(string.Format(Requete.DROP_TABLE, RequeteSSR.TABLE_CONSOPROTHESE)))
                        throw new Exception(string.Format(Message.ERREUR_DROP_TABLE, RequeteSSR.TABLE_CONSOPROTHESE));

            }
            catch (Exception ex) { throw new AramisException(ex, "SupprimerTouteConso"); }
        }

#endregion

        //#####################################################################
        // private et propriétés non visibles
        //#####################################################################
        #region private

        protected int _idfichier;
        protected string _nomfichier;

        /// <summary>
        /// These static fields are shared by every instance and every derived class. They hold the
        /// RHS cache and the FINESS and identification type it was loaded for.
        /// </summary>
        protected static TypeIdentSejour _finessEnCoursTypeIdent;

        protected static string _finessEnCoursIdentifiantPMSI = "";
        protected static Dictionary<string, List<RHS>> _listeTousRHSDico;

        /// <summary>
        /// This is evaluated when the instance is created. A change of establishment afterwards is
        /// not reflected.
        /// </summary>
        protected string _nomRepFichiers = Etat.EtabEnCours.CheminEtablissement + System.Configuration.ConfigurationManager.AppSettings["REP_FICHIERS"];

        /// <summary>
        /// There is one control dataset per instance. Errors added by ControlerDatePresence
        /// accumulate here.
        /// </summary>
        protected dsControle _dsControl = new dsControle();
#endregion

        //#####################################################################
        // Getters et setters
        //#####################################################################
        #region Getter/Setter
        #region properties

        /// <summary>
        /// Accesseur en lecture/écriture du numéroFIchier
        /// </summary>
        public int Idfichier
        {
            get { return _idfichier; }
            set { _idfichier = value; }
        }

        /// <summary>
        /// Accesseur en lecture/écriture du nomFIchier
        /// </summary>
        public string Nomfichier
        {
            get { return _nomfichier; }
            set { _nomfichier = value; }
        }

        public dsControle DsControl
        {
            get
            {
                return _dsControl;
            }
        }

        public int NbLigne
        {
            get { return base.Nbligne; }
        }
#endregion
        #region Statics Lazy Access Only
        /// <summary>
        /// Accesseur en lecture des RHS récupérés du métier, chargés à la demande
        /// </summary>
        public static Dictionary<string, List<RHS>> ListeTousRHS_Dico
        {
            get
            {

                // false -> les clefs d'identification ont changé corriger dans prefs
                if (_finessEnCoursIdentifiantPMSI != Quatevia.ENCC.AramisBase.SERVICE.Etat.EtabEnCours.FINESS ||
                    _finessEnCoursTypeIdent != Quatevia.ENCC.AramisBase.SERVICE.Etat.EtabEnCours.IdentSej)
                {
                    // The cache is dropped when the current FINESS or identification type differs
                    // from the ones it was loaded with.
                    _listeTousRHSDico = null;
                }

                // The cache is also reloaded when it is empty, so an establishment without any RHS
                // triggers a query on every read.
                if (_listeTousRHSDico == null || _listeTousRHSDico.Count <= 0)
                {
                    RHSSrv srv = new RHSSrv();
                    _listeTousRHSDico = srv.RecupererTousRHSDico(Quatevia.ENCC.AramisBase.SERVICE.Etat.EtabEnCours.IdentSej);
                    _finessEnCoursIdentifiantPMSI = Quatevia.ENCC.AramisBase.SERVICE.Etat.EtabEnCours.FINESS;
                    _finessEnCoursTypeIdent = Quatevia.ENCC.AramisBase.SERVICE.Etat.EtabEnCours.IdentSej;
                }
                return _listeTousRHSDico;
            }
            // The setter does not update the FINESS and identification-type keys. An assigned
            // dictionary survives only while they still match, and assigning null forces a reload
            // on the next read.
            set { _listeTousRHSDico = value; }
        }

        #endregion

        /// <summary>
        /// Accesseur en lecture des RHS d'un identifiant
        /// </summary>
        /// <param name="typeident"></param>
        /// <param name="numeroidentification"></param>
        /// <returns>la liste des RHS associés à l'identifiant</returns>
        public static List<RHS> ObtenirListeRHS(TypeIdentSejour typeident, String numeroidentification)
        {
            List<RHS> listeRhs = new List<RHS>();

            try
            {
                // When found, the cached list itself is returned, so changes made by the caller
                // affect the cache. An unknown identifier gets a new empty list. A null identifier
                // makes ContainsKey throw, which is wrapped in AramisException.
                if (ListeTousRHS_Dico.ContainsKey(numeroidentification))
                {
                    listeRhs = ListeTousRHS_Dico[numeroidentification];
                }
            }
            catch (Exception ex) { throw new AramisException(ex, "ObtenirListeRHS"); }

            return listeRhs;
        }

#endregion
    }
}
