/*
 * Exception that holds a resource key in Melvadex772ErrorId and that key's localized text in
 * Melvadex772ErrorMessage. The parameterless constructor leaves both null, and the base Message is
 * never set.
 */
using System;


namespace Infrastructure.Services
{
    public class MelvadexException : Exception
    {
        // Default instantiation
        public MelvadexException()
            : base()
        {
        }

        public string Melvadex772ErrorMessage { get; set; }
        public string Melvadex772ErrorId { get; set; }
        public MelvadexException(string code)
        {
            this.Melvadex772ErrorMessage  = LocalizedStrings.GetResourceValues(code);
            this.Melvadex772ErrorId = code;
        }
    }
}
