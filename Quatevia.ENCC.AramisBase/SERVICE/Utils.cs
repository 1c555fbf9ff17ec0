/*
 * Static helpers for date, text and file tasks. CalculNumSem parses a day-month-year string and
 * passes it to NumeroDeLaSemaine, which returns a Monday-based week number. RecupererDateLundi
 * does the reverse and finds the Monday of a given week. TransformationParametre cleans a split
 * line in place and rebuilds it, and the three ConcatenerFichiers methods each join files into one
 * destination in their own way.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Diagnostics;
using Quatevia.ENCC.AramisBase.Common;

namespace Quatevia.ENCC.AramisBase.SERVICE
{
    /// <summary>
    /// Méthodes utilitaires spécifiques pour ARAMIS
    /// </summary>
    public static class Utils
    {

        public static int CalculNumSem(string dateChaine)
        {
            // Expects eight digits in DDMMYYYY order: "15032024" gives day 15, month 3, year 2024.
            return NumeroDeLaSemaine(new DateTime(Convert.ToInt32(dateChaine.Substring(4, 4)), Convert.ToInt32(dateChaine.Substring(2, 2)), Convert.ToInt32(dateChaine.Substring(0, 2))));
        }

        public static int NumeroDeLaSemaine(DateTime date)
        {
            bool jeudi = false;
            int numJourAnnee = date.DayOfYear;
            // Sunday is 0 in DayOfWeek; it is remapped to 7 so days run Monday 1 to Sunday 7.
            int premierJourAnnee = (int)new DateTime(date.Year, 1, 1).DayOfWeek;
            int dernierJourAnnee = (int)new DateTime(date.Year, 12, 31).DayOfWeek;

            if (premierJourAnnee == 0)
                premierJourAnnee = 7;
            if (dernierJourAnnee == 0)
                dernierJourAnnee = 7;

            // Counts the days from 1 January through the first Sunday. If the year starts on a
            // Thursday (4), that gives 4.
            int joursPremiereSemaineRestantes = 8 - premierJourAnnee;

            if ((premierJourAnnee == 4) || (dernierJourAnnee == 4))
                jeudi = true;

            // Counts whole weeks after the partial first week. Example: the year starts Thursday
            // and the date is 5 January, so ceil((5 - 4) / 7) = 1, then the increment below makes
            // it week 2.
            int NumSemaine = (int)Math.Ceiling((numJourAnnee - joursPremiereSemaineRestantes) / 7.0);

            // A partial first week with four or more days, so one that holds the Thursday, counts
            // as week 1.
            if (joursPremiereSemaineRestantes >= 4)
                NumSemaine++;

            // Only a year that starts or ends on a Thursday can have a week 53; otherwise those
            // days belong to week 1 of the next year.
            if (NumSemaine > 52 && !jeudi)
                NumSemaine = 1;

            // Dates before week 1 take the last week number of the previous year, found by
            // recursing on 31 December.
            if (NumSemaine == 0)
                NumSemaine = NumeroDeLaSemaine(new DateTime(date.Year - 1, 12, 31));

            return NumSemaine;
        }


        /// <summary>
        /// Récupérer la date du lundi par rapport à un numéro et une année donnés
        /// </summary>
        /// <param name="numerosemaine"></param>
        /// <param name="annee"></param>
        /// <returns></returns>
        public static DateTime RecupererDateLundi(int numerosemaine, int annee)
        {
            DateTime jour = new DateTime(annee, 1, 1);
            int i = 1;

            // Moves to the first Thursday, then back to its Monday, which can fall in the previous
            // December; that Monday starts week 1.
            while (jour.DayOfWeek != DayOfWeek.Thursday)
            {
                jour = jour.AddDays(1);
            }

            while (jour.DayOfWeek != DayOfWeek.Monday)
            {
                jour = jour.AddDays(-1);
            }

            // Adds 7 days per week after the first, so a week number of 1 or less returns the
            // week-1 Monday.
            while (i < numerosemaine)
            {
                jour = jour.AddDays(7);
                i += 1;
            }

            return jour;
        }

        /// <summary>
        /// Rewrites param in place: each item is trimmed, and every double quote, tab and backslash
        /// is removed. ligne is then rebuilt from the items, joined with ';'.
        /// </summary>
        public static void TransformationParametre(ref string[] param, ref string ligne)
        {
            try
            {
                for (int i = 0; i < param.Length; i++)
                {
                    param[i] = param[i].Trim();

                    int position = 0;

                    do
                    {
                        position = param[i].IndexOf('\"');

                        if (position >= 0)
                            param[i] = param[i].Remove(position, 1);

                    }
                    while (position >= 0);

                    do
                    {
                        position = param[i].IndexOf('\t');

                        if (position >= 0)
                            param[i] = param[i].Remove(position, 1);

                    }
                    while (position >= 0);


                    do
                    {
                        position = param[i].IndexOf(@"\");

                        if (position >= 0)
                            param[i] = param[i].Remove(position, 1);

                    }
                    while (position >= 0);
                }

                // With an empty array, ligne stays null, the Remove below throws, and the error
                // surfaces as AramisException.
                ligne = null;

                foreach (string s in param)
                {
                    ligne = ligne + s + ";";
                }

                // Suppression du dernier point virgule
                ligne = ligne.Remove(ligne.Length - 1, 1);

            }
            catch (Exception ex)
            {
                throw new AramisException(ex, "TransformationParametre");
            }
        }

        public static void ConcatenerFichiersProcess(List<string> fichiers, string destFileName)
        {
            string cmd = @" /c copy ";
            foreach (string s in fichiers)
            {
                cmd = cmd + "\"" + s + "\"" + @" + ";
            }
            // Drops the trailing "+ " so the command reads copy "a" + "b" "dest". WaitForExit
            // blocks until cmd.exe finishes.
            cmd = cmd.Substring(0, cmd.Length - 2) + "\"" + destFileName + "\"";

            var process = new Process
            {
                StartInfo = new ProcessStartInfo("cmd.exe", cmd)
                {
                    UseShellExecute = false
                }
            };
            process.Start();
            process.WaitForExit();
            process.Dispose();
        }

        public static void ConcatenerFichiersWriteAllLines(List<string> fichiers, string destFileName)
        {
            // Reads the source lines lazily and rewrites each one with a line terminator, so
            // original line endings are not kept.
            File.WriteAllLines(destFileName,
                fichiers.ToArray().SelectMany(File.ReadLines));
        }

        public static void ConcatenerFichiersStreamCopyTo(List<string> fichiers, string destFileName)
        {
            string[] fichiersIn = fichiers.ToArray();
            using (Stream destination = File.Create(destFileName))
            {
                foreach (string inputPath in fichiersIn)
                {
                    using (Stream input = File.OpenRead(inputPath))
                    {
                        // Copies raw bytes in list order, so encoding and line endings pass
                        // through unchanged.
                        input.CopyTo(destination);
                    }
                }
            }
        }
    }
}
