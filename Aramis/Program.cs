/*
 * Starts the application: it turns on visual styles, sets the shared PMSI field and working year
 * in Etat, then runs the main window until it closes.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using Quatevia.ENCC.AramisBase.DOMAINE;
using Quatevia.ENCC.AramisBase.SERVICE;

namespace Quatevia.ENCC.Aramis
{
    static class Program
    {
        /// <summary>
        /// Point d'entrée de l'application ARAMIS SSR
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            Etat.ChampPMSI = champPMSI.SSR;
            // The working year is the entry assembly's major version number, so a major version of
            // 7 gives 7.
            Etat.ANNEE_EN_COURS = Assembly.GetEntryAssembly().GetName().Version.Major;

            Application.Run(new Aramis());
        }
    }
}
