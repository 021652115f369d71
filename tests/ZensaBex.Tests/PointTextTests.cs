/*
 * Checks how Point turns its address fields into the two text lines each place list shows, and
 * when text set directly on Main and Description is kept.
 */
using ZensaBex.Models.CalveViaModels;
using Xunit;

namespace ZensaBex.Tests
{
    /// <summary>
    /// The address lines every list of places shows come from Point.Main and Point.Description.
    /// </summary>
    public class PointTextTests
    {
        [Fact]
        public void StreetAddressShowsStreetAndBuildingThenSettlementAndRegion()
        {
            // Main joins street and building with ", ", and Description joins settlement and
            // region the same way.
            var point = new Point { StreetName = "Nizami", BuildingNumber = "5", SettlementName = "Bakı", RegionName = "Abşeron" };

            Assert.Equal("Nizami, 5", point.Main);
            Assert.Equal("Bakı, Abşeron", point.Description);
        }

        [Fact]
        public void NamedPlaceShowsItsNameThenItsAddress()
        {
            // With an object name, the name takes Main, and street, building and region move to
            // Description.
            var point = new Point { ObjectName = "Flame Towers", StreetName = "Mehdi Huseyn", BuildingNumber = "1A", RegionName = "Bakı" };

            Assert.Equal("Flame Towers", point.Main);
            Assert.Equal("Mehdi Huseyn, 1A, Bakı", point.Description);
        }

        [Fact]
        public void AutocompleteTextIsKeptOnlyWhenFlaggedFirst()
        {
            // Object initializers assign in written order, so the flag is set before Main and
            // Description and their text is kept.
            var flagged = new Point { IsGoogleAutoComplete = true, Main = "Fountain Square", Description = "Baku" };
            // Without the flag the Main set here is ignored, and the settlement, its only address
            // field, is shown.
            var plain = new Point { SettlementName = "Sumqayıt", Main = "ignored" };

            Assert.Equal("Fountain Square", flagged.Main);
            Assert.Equal("Baku", flagged.Description);
            Assert.Equal("Sumqayıt", plain.Main);
        }
    }
}
