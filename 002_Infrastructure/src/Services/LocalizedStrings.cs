using System.Globalization;
using System.Resources;
using System.Reflection;

namespace Infrastructure.Services
{
    /// <summary>
    /// The LocalizedStrings class stores all the static global values used for localization.
    /// </summary>
    public static class LocalizedStrings
    {
        /// <summary>
        /// The current language.
        /// </summary>
        public static CultureInfo CurrentLanguage { get; set; }

        /// <summary>
        /// The resource manager.
        /// </summary>
        public static ResourceManager LanguageManager { get; set; }

        /// <summary>
        /// The creates a instance of RessourceManager.
        /// </summary>
        public static void CreateLanguageManager()
        {
            // CreateLanguageManager must run before any lookup; until it does, GetResourceValues
            // returns an empty string, or the fallback, because the null reference is caught.
            LanguageManager = new ResourceManager("Infrastructure.Resources.Languages.lang",Assembly.GetExecutingAssembly());
        }

        /// <summary>
        /// The Resource values.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns>The localized string.</returns>
        public static string GetResourceValues(string id)
        {
            try
            {
                // When CurrentLanguage is null, the current UI culture is used.
                return LanguageManager.GetString(id, CurrentLanguage);
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Get the Resource Values.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="current">The value returned when no localized string is found.</param>
        /// <returns>The localized string, or the given value.</returns>
       public static string GetResourceValues(string id, string current)
        {
            try
            {
                // The lookup runs twice, and an empty translation counts as missing, so the
                // fallback is returned.
                if (!string.IsNullOrEmpty(LanguageManager.GetString(id, CurrentLanguage)))
                {
                    return LanguageManager.GetString(id, CurrentLanguage);
                }
                else
                {
                    return current;
                }
                
            }
            catch
            {
                return current;
            }
        }
    }
}
