/*
 * Tracks which workflow steps are valid for the current establishment, in a step table of its
 * database. From that it works out whether a step is accessible and which earlier steps are still
 * missing. Screen identifiers are first mapped to workflow steps by EtapeDuTravail. LireValidites
 * then builds one validity per step, starting from defaults and overlaying the stored rows, and
 * EtapesManquantes walks _ordreEtapes up to the requested step. Every write goes through
 * Enregistrer, which does nothing without an establishment FINESS and refreshes the tree menu
 * after saving. In SSR only a subset of steps is visible, and hidden steps never block access.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Quatevia.ENCC.AramisBase.Common;
using Quatevia.ENCC.AramisBase.DOMAINE;

namespace Quatevia.ENCC.AramisBase.SERVICE
{
    /// <summary>
    /// Etapes du travail sur l'établissement en cours, gardées dans sa base.
    /// Une étape est accessible quand toutes les étapes précédentes du travail sont valides.
    /// </summary>
    public class EtapeSrv
    {
        /// <summary>
        /// Etapes dans l'ordre du travail
        /// </summary>
        private static readonly EnumEtape[] _ordreEtapes =
        {
            EnumEtape.A_IDENT_ETAB, EnumEtape.B_IMPORT, EnumEtape.C_PARAM, EnumEtape.D_IDENT_SEJ, EnumEtape.E_UMSAC,
            EnumEtape.F_FICHIER, EnumEtape.F_FIC_ANNEXE, EnumEtape.F_EXPORT, EnumEtape.G_TRANSMISSION
        };

        /// <summary>
        /// Etapes du travail en SSR, les autres ne le concernent pas
        /// </summary>
        private static readonly EnumEtape[] _etapesSSR =
        {
            EnumEtape.A_IDENT_ETAB, EnumEtape.B_IMPORT, EnumEtape.E_UMSAC, EnumEtape.F_FICHIER, EnumEtape.G_TRANSMISSION
        };

        /// <summary>
        /// Holds one label for each step of _ordreEtapes. GererMessageEtape looks up every missing
        /// step here, so a step added to the order also needs a label, or the lookup throws.
        /// </summary>
        private static readonly Dictionary<EnumEtape, string> _libelles = new Dictionary<EnumEtape, string>
        {
            { EnumEtape.A_IDENT_ETAB, "Identification de l'établissement" },
            { EnumEtape.B_IMPORT, "Import des données PMSI" },
            { EnumEtape.C_PARAM, "Paramétrage" },
            { EnumEtape.D_IDENT_SEJ, "Identification des séjours" },
            { EnumEtape.E_UMSAC, "Correspondance UM-SAC" },
            { EnumEtape.F_FICHIER, "Import des fichiers" },
            { EnumEtape.F_FIC_ANNEXE, "Import des fichiers annexes" },
            { EnumEtape.F_EXPORT, "Export des fichiers" },
            { EnumEtape.G_TRANSMISSION, "Transmission vers la plateforme" }
        };

        #region Méthodes publiques

        /// <summary>
        /// Etat de l'étape : accessible, valide, visible
        /// </summary>
        public Etape RecupererEtape(EnumEtape etape)
        {
            try
            {
                // Screen identifiers that share a workflow step read the same stored validity.
                EnumEtape etapeTravail = EtapeDuTravail(etape);
                // EnumEtape.NULL is reported as accessible and visible without reading the
                // database.
                if (etapeTravail == EnumEtape.NULL)
                {
                    return new Etape(etape, true) { Visible = true };
                }
                Dictionary<EnumEtape, bool> validites = LireValidites();
                // The step is accessible when no earlier visible step is invalid, and it is valid
                // according to its own stored entry. The mapped step must belong to _ordreEtapes,
                // otherwise validites[etapeTravail] throws. Example in SSR:
                // ImportEnregFichiersEntreeOk maps to F_FICHIER, and the earlier visible steps are
                // A, B and E; if B is not valid, the step is not accessible.
                return new Etape(etape, EtapesManquantes(etapeTravail, validites).Count == 0, validites[etapeTravail]) { Visible = EstVisible(etapeTravail) };
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "RecupererEtape");
            }
        }

        /// <summary>
        /// "" si l'étape est accessible, sinon la liste des étapes à réaliser avant
        /// </summary>
        public string GererMessageEtape(EnumEtape etape)
        {
            try
            {
                // An empty string means the step is accessible. Each missing step adds one line,
                // for example "- Import des données PMSI\n- Correspondance UM-SAC\n".
                string message = string.Empty;
                EnumEtape etapeTravail = EtapeDuTravail(etape);
                if (etapeTravail != EnumEtape.NULL)
                {
                    foreach (EnumEtape manquante in EtapesManquantes(etapeTravail, LireValidites()))
                    {
                        message += "- " + _libelles[manquante] + "\n";
                    }
                }
                return message;
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "GererMessageEtape");
            }
        }

        /// <summary>
        /// Valide l'étape
        /// </summary>
        public void ValiderEtape(EnumEtape etape)
        {
            try
            {
                // ImportEnregFichiersEntreePasOk maps to F_FICHIER but records it as not valid.
                // Every other identifier records its step as valid.
                Enregistrer(etape != EnumEtape.ImportEnregFichiersEntreePasOk, EtapeDuTravail(etape));
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "ValiderEtape");
            }
        }

        /// <summary>
        /// Enregistre la validité de l'étape
        /// </summary>
        public void MAJEtape(Etape etape)
        {
            try
            {
                // Applies the same PasOk rule as ValiderEtape, combined with the Valide flag
                // carried by the step.
                Enregistrer(etape.Valide && etape.TypeEtape != EnumEtape.ImportEnregFichiersEntreePasOk, EtapeDuTravail(etape.TypeEtape));
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "MAJEtape");
            }
        }

        /// <summary>
        /// Dévalide l'étape et les suivantes, et remet à importer les fichiers qui en dépendent
        /// </summary>
        public void DevaliderEtapeImportPMSIOUArcanh(EnumEtape etape)
        {
            try
            {
                EnumEtape etapeTravail = EtapeDuTravail(etape);
                int debut = Array.IndexOf(_ordreEtapes, etapeTravail);
                // A step outside the order (IndexOf gives -1) or the absence of a current
                // establishment leaves everything unchanged.
                if (debut < 0 || string.IsNullOrEmpty(Etat.EtabEnCours.FINESS))
                {
                    return;
                }
                // Copies the step and every step after it. For B_IMPORT (index 1) this gives the 8
                // steps B through G, all set to false in one insertion, and then the files of that
                // step are blocked.
                EnumEtape[] etapes = new EnumEtape[_ordreEtapes.Length - debut];
                Array.Copy(_ordreEtapes, debut, etapes, 0, etapes.Length);
                Enregistrer(false, etapes);
                new FichierImportSrv().BloquerFichiersEtapeFichier(etapeTravail);
            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "DevaliderEtapeImportPMSIOUArcanh");
            }
        }

        #endregion

        #region private

        /// <summary>
        /// Etape du travail que représente l'identifiant d'étape d'un écran
        /// </summary>
        private static EnumEtape EtapeDuTravail(EnumEtape etape)
        {
            // Several screen identifiers share one workflow step. The default case passes values
            // through unchanged, including identifiers that already are workflow steps.
            switch (etape)
            {
                case EnumEtape.GenererFicSansPmsi:
                    return EnumEtape.A_IDENT_ETAB;
                case EnumEtape.ImportPmsi:
                    return EnumEtape.B_IMPORT;
                case EnumEtape.ReconstitutionParcours:
                    return EnumEtape.D_IDENT_SEJ;
                case EnumEtape.CorrespondanceUMSAC:
                case EnumEtape.ImportFichierParcoursSAC:
                    return EnumEtape.E_UMSAC;
                case EnumEtape.ImportEnregFichiersEntreeOk:
                case EnumEtape.ImportEnregFichiersEntreePasOk:
                    return EnumEtape.F_FICHIER;
                case EnumEtape.TransmissionEPop:
                    return EnumEtape.G_TRANSMISSION;
                default:
                    return etape;
            }
        }

        private static bool EstVisible(EnumEtape etape)
        {
            // Outside SSR every step is visible. In SSR only the steps listed in _etapesSSR are
            // visible.
            return Etat.ChampPMSI != champPMSI.SSR || Array.IndexOf(_etapesSSR, etape) >= 0;
        }

        /// <summary>
        /// Etapes visibles, précédant l'étape, qui ne sont pas valides
        /// </summary>
        private static List<EnumEtape> EtapesManquantes(EnumEtape etape, Dictionary<EnumEtape, bool> validites)
        {
            List<EnumEtape> manquantes = new List<EnumEtape>();
            foreach (EnumEtape precedente in _ordreEtapes)
            {
                // Only steps strictly before the requested one count. If the step is absent from
                // the order, every visible invalid step is returned.
                if (precedente == etape)
                {
                    break;
                }
                // Hidden steps are skipped, so in SSR C_PARAM and D_IDENT_SEJ never block access.
                if (EstVisible(precedente) && !validites[precedente])
                {
                    manquantes.Add(precedente);
                }
            }
            return manquantes;
        }

        /// <summary>
        /// Validité de chaque étape : sans établissement en cours aucune n'est valide ;
        /// l'identification de l'établissement est valide tant qu'elle n'a pas été dévalidée
        /// </summary>
        private Dictionary<EnumEtape, bool> LireValidites()
        {
            bool etablissement = !string.IsNullOrEmpty(Etat.EtabEnCours.FINESS);
            Dictionary<EnumEtape, bool> validites = new Dictionary<EnumEtape, bool>();
            foreach (EnumEtape etape in _ordreEtapes)
            {
                // The defaults make every step invalid except A_IDENT_ETAB, which is valid
                // whenever an establishment is selected. A stored row can still set it to false.
                validites[etape] = etablissement && etape == EnumEtape.A_IDENT_ETAB;
            }
            if (etablissement)
            {
                CreationTableEtape();
                foreach (List<object> ligne in Etat.BaseEtab.Selection(Requete.SELECT_ETAPE))
                {
                    EnumEtape etape;
                    // Stored names that do not parse, or that are not workflow steps, are ignored.
                    // If the same step appears more than once, the last row read wins.
                    if (Enum.TryParse(Convert.ToString(ligne[0]), out etape) && validites.ContainsKey(etape))
                    {
                        validites[etape] = Convert.ToBoolean(ligne[1]);
                    }
                }
            }
            return validites;
        }

        private void Enregistrer(bool valide, params EnumEtape[] etapes)
        {
            // Without an establishment nothing is saved and no error is raised.
            if (string.IsNullOrEmpty(Etat.EtabEnCours.FINESS))
            {
                return;
            }
            CreationTableEtape();
            List<Format> formats = new List<Format>();
            foreach (EnumEtape etape in etapes)
            {
                // EnumEtape.NULL, which ValiderEtape and MAJEtape may pass through, is skipped.
                if (etape == EnumEtape.NULL)
                {
                    continue;
                }
                Format f = new Format();
                f.ChampFormat.Add(new ChampFormat("Etape", 0, 0, DbType.String, etape.ToString()));
                f.ChampFormat.Add(new ChampFormat("Valide", 0, 0, DbType.Boolean, valide));
                formats.Add(f);
            }
            if (!Etat.BaseEtab.Insertion(Requete.INSERTION_ETAPE, formats))
            {
                throw new Exception(Message.ERREUR_UPDATE_ETAPE);
            }
            // The menu is refreshed only after a successful save, so it reflects the new
            // validities.
            IHM.TreeViewMenu.GetInstance().GererAffichageMenu();
        }

        private void CreationTableEtape()
        {
            if (!Etat.BaseEtab.VerificationTableExist(Requete.TABLE_ETAPE) && !Etat.BaseEtab.CreationNouvelleTable(Requete.CREATION_TABLE_ETAPE))
            {
                throw new Exception(string.Format(Message.ERREUR_CREATION_TABLE, Requete.TABLE_ETAPE));
            }
        }

        #endregion
    }
}
