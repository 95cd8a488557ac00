using System.Globalization;
using Infrastructure.Services;
using Xunit;

namespace VersaCountXP.Tests
{
    /// <summary>
    /// Texts come from the language resource, with its fallbacks.
    /// </summary>
    public class LocalizationTests
    {
        public LocalizationTests()
        {
            LocalizedStrings.CreateLanguageManager();
            LocalizedStrings.CurrentLanguage = new CultureInfo("en-US");
        }

        [Fact]
        public void KnownIdGivesItsTextInEveryListedLanguage()
        {
            Assert.Equal("Application is already running.", LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL118"));
            // No translation is shipped, so German falls back to the neutral English text.
            LocalizedStrings.CurrentLanguage = new CultureInfo("de-DE");
            Assert.Equal("Application is already running.", LocalizedStrings.GetResourceValues("IDS_Melvadex_LBL118", "fallback"));
        }

        [Fact]
        public void MissingIdGivesNothingOrTheFallback()
        {
            Assert.Null(LocalizedStrings.GetResourceValues("IDS_Melvadex_NONE"));
            Assert.Equal("fallback", LocalizedStrings.GetResourceValues("IDS_Melvadex_NONE", "fallback"));
        }
    }
}
