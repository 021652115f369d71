using Xamarin.Forms;
using ZensaBex.Behaviors;
using ZensaBex.Converters;
using Xunit;

namespace ZensaBex.Tests
{
    /// <summary>
    /// The rules the sign-up pages' forward buttons wait for: a phone number typed through the
    /// mask is 12 characters when complete, and a password counts from six characters.
    /// </summary>
    public class InputRuleTests
    {
        [Fact]
        public void TypedPhoneDigitsFillTheMaskToTwelveCharacters()
        {
            var entry = new Entry();
            entry.Behaviors.Add(new MaskedBehavior { Mask = "XX XXX XX XX" });

            entry.Text = "501234567";

            Assert.Equal("50 123 45 67", entry.Text);
            Assert.Equal(12, entry.Text.Length);
        }

        [Fact]
        public void PasswordIsGoodFromSixCharacters()
        {
            var converter = new GoodPasswordConverter();

            Assert.False((bool)converter.Convert(5, typeof(bool), null, null));
            Assert.True((bool)converter.Convert(6, typeof(bool), null, null));
        }
    }
}
