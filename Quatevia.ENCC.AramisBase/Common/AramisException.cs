/*
 * Two exception types: one wraps a technical error with a text naming where it happened, the other
 * carries a message for the user plus an optional window title.
 */
using System;

namespace Quatevia.ENCC.AramisBase.Common
{
    /// <summary>
    /// Erreur applicative : garde le contexte (méthode) où elle est survenue.
    /// </summary>
    public class AramisException : Exception
    {
        private string _contexte;

        public string Contexte
        {
            get { return _contexte; }
        }

        /// <summary>
        /// Reuses the inner exception's message and keeps that exception as InnerException, so its
        /// details and stack trace stay reachable.
        /// </summary>
        public AramisException(Exception ex, string contexte)
            : base(ex.Message, ex)
        {
            _contexte = contexte;
        }

        public AramisException(string message, string contexte)
            : base(message)
        {
            _contexte = contexte;
        }
    }

    /// <summary>
    /// Information à afficher à l'utilisateur (pas une erreur technique).
    /// </summary>
    public class AramisInfoException : Exception
    {
        /// <summary>
        /// Remains an empty string when the one-argument constructor is used and the property is
        /// never set.
        /// </summary>
        private string _titreFenetre = "";

        public string TitreFenetre
        {
            get { return _titreFenetre; }
            set { _titreFenetre = value; }
        }

        public AramisInfoException(string message)
            : base(message)
        {
        }

        public AramisInfoException(string message, string titreFenetre)
            : base(message)
        {
            _titreFenetre = titreFenetre;
        }
    }
}
