using System.Globalization;
using System.Linq;
using System.Reflection;
using ZensaBex.Resx;
using Xunit;

namespace ZensaBex.Tests
{
    /// <summary>
    /// Every screen text comes from AppResources; a key missing from a language's own .resx shows
    /// null (or another language) on the screens once that language is picked on LanguagePage.
    /// </summary>
    public class StringResourcesTests
    {
        [Theory]
        [InlineData("")]
        [InlineData("uk")]
        [InlineData("ru")]
        [InlineData("az")]
        public void EveryDesignerKeyHasItsOwnTextInEachLanguage(string culture)
        {
            var set = AppResources.ResourceManager.GetResourceSet(new CultureInfo(culture), true, false);
            var keys = typeof(AppResources).GetProperties(BindingFlags.Public | BindingFlags.Static)
                .Where(p => p.PropertyType == typeof(string)).Select(p => p.Name).ToList();

            Assert.Equal(232, keys.Count);
            Assert.All(keys, key => Assert.False(string.IsNullOrWhiteSpace(set.GetString(key)), key));
        }
    }
}
