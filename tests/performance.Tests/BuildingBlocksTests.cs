/*
 * Facts on parts of the app that need no server: settings written to the settings file with typed
 * values and defaults, FormOptions, the two bool converters and Helper.IsUrlValid.
 */
using System.Globalization;
using System.IO;
using performance.Converters;
using performance.Helpers;
using performance.Models;
using performance.Services;
using Xunit;

namespace performance.Tests
{
    public class BuildingBlocksTests
    {
        /// <summary>
        /// An empty subclass is enough to get a BaseHttpService to call; ApiTests also uses it,
        /// setting BaseUrl to its own throwaway servers.
        /// </summary>
        internal class Service : BaseHttpService
        {
        }

        [Fact]
        public void SettingsAreKeptInTheSettingsFileWithTypedDefaults()
        {
            AppMobileSettings.UserEmail = "ana.perez@company.example";
            AppMobileSettings.UserNivel = 45;

            Assert.Equal("ana.perez@company.example", AppMobileSettings.UserEmail);
            Assert.Equal(45, AppMobileSettings.UserNivel);
            // Reading the file itself shows the e-mail was written to TestSetup.SettingsFile, not
            // just held in memory.
            Assert.Contains("ana.perez@company.example", File.ReadAllText(TestSetup.SettingsFile));

            // Blank and zero are put back because the settings live in a shared file;
            // PhoneValidate is then read without being set here and must come out false.
            AppMobileSettings.UserEmail = "";
            AppMobileSettings.UserNivel = 0;
            Assert.False(AppMobileSettings.PhoneValidate);
        }

        [Fact]
        public void FormOptionsPutsThePathUnderUrlAndSkipsABlankOne()
        {
            var service = new Service();

            Assert.Equal("api/legales", service.FormOptions(path: "api/legales")["url"]);
            // A whitespace-only path must give an empty collection, with no "url" entry at all.
            Assert.Empty(service.FormOptions(path: " "));
        }

        [Fact]
        public void ConvertersInvertBoolsAndTellTextFromBlank()
        {
            var inverse = new BoolInverseConverter();
            var content = new StringContentToBoolConverter();

            Assert.Equal(false, inverse.Convert(true, typeof(bool), null, CultureInfo.InvariantCulture));
            Assert.Equal(true, inverse.ConvertBack(false, typeof(bool), null, CultureInfo.InvariantCulture));
            Assert.Equal(true, content.Convert("foto.png", typeof(bool), null, CultureInfo.InvariantCulture));
            Assert.Equal(false, content.Convert("  ", typeof(bool), null, CultureInfo.InvariantCulture));
        }

        [Fact]
        public void OnlyAbsoluteWebAddressesAreValidUrls()
        {
            Assert.True(Helper.IsUrlValid("https://company.example/a.png"));
            Assert.False(Helper.IsUrlValid("foto.png"));
            // An absolute address with the ftp scheme is still rejected, so being absolute is not
            // enough.
            Assert.False(Helper.IsUrlValid("ftp://company.example/a.png"));
            Assert.False(Helper.IsUrlValid(null));
        }
    }
}
