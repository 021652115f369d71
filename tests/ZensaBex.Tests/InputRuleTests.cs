using ZensaBex.Converters;
using Xunit;

namespace ZensaBex.Tests
{
    /// <summary>
    /// The rule the sign-up pages' forward buttons wait for: a password counts from six characters
    /// (the phone mask is tested through PhonePage in AccountTests).
    /// </summary>
    public class InputRuleTests
    {
        [Fact]
        public void PasswordIsGoodFromSixCharacters()
        {
            var converter = new GoodPasswordConverter();

            Assert.False((bool)converter.Convert(5, typeof(bool), null, null));
            Assert.True((bool)converter.Convert(6, typeof(bool), null, null));
        }
    }
}
