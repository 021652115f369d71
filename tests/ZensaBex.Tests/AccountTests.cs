using Android.Emulator;
using Xunit;
using ZensaBex.Server;
using ZensaBex.Services;

namespace ZensaBex.Tests
{
    /// <summary>
    /// The account jobs as a rider does them on the phone: sign-up's branches, sign-in, password
    /// recovery, the language, the profile, the dispatcher's numbers, the push token and exit.
    /// </summary>
    [Collection("server")]
    public class AccountTests
    {
        readonly ServerFixture fixture;

        public AccountTests(ServerFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// Builds the SMS the phone receives for +994 and the given digits, carrying the server's
        /// latest code for that number, so it must come after the step that made the server send
        /// one.
        /// </summary>
        string Sms(string digits) => "sms Your ZensaBex code: " + fixture.Server.LastCode("+994" + digits);

        /// <summary>A rider the server knows, with the password secret1.</summary>
        void Registered(string digits)
        {
            // Asks for and confirms a code directly against the server with service id 256, the
            // same id DataLayerTests uses, and blocks on each call, so the rider exists before any
            // phone is launched.
            var api = new ApiService();
            api.GetCode(256, "+994" + digits).Wait();
            // Confirming with the code just sent gives the account the password secret1 and the
            // name Aysel, which the tests later type back.
            Assert.True(api.ConfirmCode(256, "+994" + digits, fixture.Server.LastCode("+994" + digits), "secret1", "Aysel").Result.Success);
        }

        /// <summary>
        /// Opens the side menu and taps an item by its text, then returns the same phone so that it
        /// can be chained onto a launch.
        /// </summary>
        static Phone Menu(Phone phone, string item)
        {
            phone.Do("menu");
            phone.Do("tap " + item);
            return phone;
        }

        [Fact]
        public void CompletePhoneNumberGetsTheCodeWhichTheSmsFills()
        {
            var phone = AppPhone.Launch("mask");
            // The entry groups digits as they are typed; seven digits are too few, so the next tap
            // leaves the rider on PhonePage.
            Assert.Contains("phoneEntry = 55 222 00", phone.Do("type phoneEntry 5522200"));
            Assert.Contains("page: PhonePage", phone.Do("tap ForwardButton"));
            Assert.Contains("phoneEntry = 55 222 00 01", phone.Do("type phoneEntry 552220001"));
            // Nine digits complete the number, so the tap requests a code and the confirm page
            // shows its resend button counting from 5.
            Assert.Contains("Resend code: 5", phone.Do("tap ForwardButton"));

            // The SMS text fills the code boxes two characters each: the first box holds
            // characters 0-1 of the code and the third holds characters 4-5.
            var screen = phone.Do(Sms("552220001"));
            var code = fixture.Server.LastCode("+994552220001");
            Assert.Contains("codeEntry1 = " + code.Substring(0, 2), screen);
            Assert.Contains("codeEntry3 = " + code.Substring(4, 2), screen);
            // Asking again while the countdown runs only gives a toast.
            Assert.Contains("toast: Wait a little before asking for a new code", phone.Do("tap Resend code"));
            phone.Quit();
        }

        [Fact]
        public void RegisteredNumberIsSentToSignInWithItsPassword()
        {
            Registered("552220002");
            var phone = AppPhone.Launch("signin");
            phone.Do("type phoneEntry 552220002");

            // For a number that already has an account, Forward shows a notice and moves to
            // AuthorizePage instead of sending a code.
            var screen = phone.Do("tap ForwardButton");
            Assert.Contains("You already have an account. Sign in with your password.", screen);
            Assert.Contains("page: AuthorizePage", screen);
            phone.Do("tap Got it");
            phone.Do("type passwordEntry secret1");
            phone.Do("type nameEntry Aysel");
            Assert.Contains("Aysel!", phone.Do("tap ForwardButton"));
            phone.Quit();
        }

        [Fact]
        public void ForgottenPasswordIsSetAgainWithTheSmsCode()
        {
            Registered("552220003");
            var phone = AppPhone.Launch("forgot");
            phone.Do("tap Forgot password?");
            phone.Do("type phoneEntry 552220003");
            Assert.Contains("55 222 00 03", phone.Do("tap ForwardButton"));
            phone.Do(Sms("552220003"));
            phone.Do("type passwordEntry1 newpass1");
            phone.Do("type passwordEntry2 newpass2");
            phone.Do("type nameEntry Aysel");
            // Passwords that differ are refused with a toast, and the page stays. Retyping the
            // second one to match lets the same tap reach MainPage.
            Assert.Contains("toast: Passwords do not match", phone.Do("tap ForwardButton"));
            phone.Do("type passwordEntry2 newpass1");
            Assert.Contains("page: MainPage", phone.Do("tap ForwardButton"));
            phone.Quit();
        }

        [Fact]
        public void RussianChosenOnTheLanguagePageStaysAfterARestart()
        {
            // The language page is opened from the menu of a freshly signed-up install. After
            // choosing Russian, both the map's prompt and the menu read in Russian.
            var phone = Menu(AppPhone.SignedUp(fixture.Server, "language", "552220004"), "Language");
            phone.Do("tap Русский");
            Assert.Contains("[Куда едем?]", phone.Do("back"));
            Assert.Contains("Профиль]", phone.Do("menu"));
            phone.Quit();

            // fresh: false relaunches on the same install without wiping it, so the language must
            // come back from what the app saved.
            phone = AppPhone.Launch("language", fresh: false);
            Assert.Contains("[Куда едем?]", phone.Screen);
            phone.Quit();
        }

        [Fact]
        public void ProfileKeepsTheNameGenderEmailAndBirthday()
        {
            var phone = Menu(AppPhone.SignedUp(fixture.Server, "profile", "552220005"), "Profile");
            phone.Do("tap Name");
            phone.Do("type Name Leyla");
            phone.Do("tap Done");
            // The gender picker lists Female as item #1.
            Assert.Contains("#1 Female", phone.Do("tap Gender"));
            phone.Do("tap Female");
            phone.Do("tap Done");
            phone.Do("tap Email");
            phone.Do("type Email leyla@mail.az");
            phone.Do("tap Done");
            phone.Do("tap Date of birth");
            // The date is typed as day.month.year and is shown back in the same form.
            phone.Do("type date 20.12.1990");

            // Choose closes the date picker; the profile rows read [label | value].
            var screen = phone.Do("tap Choose");
            Assert.Contains("[Name | Leyla]", screen);
            Assert.Contains("[Gender | Female]", screen);
            Assert.Contains("[Date of birth | 20.12.1990]", screen);
            Assert.Contains("[Email | leyla@mail.az]", screen);
            phone.Quit();
        }

        [Fact]
        public void ChangedPasswordSignsInAfterARestart()
        {
            var phone = Menu(AppPhone.SignedUp(fixture.Server, "password", "552220006"), "Profile");
            // Changing the password starts with a code sent to the rider's own number, shown
            // grouped.
            Assert.Contains("55 222 00 06", phone.Do("tap Change password"));
            phone.Do(Sms("552220006"));
            phone.Do("type passwordEntry1 newpass1");
            phone.Do("type passwordEntry2 newpass1");
            Assert.Contains("page: ProfilePage", phone.Do("tap ForwardButton"));
            phone.Quit();

            // The relaunch opens straight on the map, so signing in with what was kept after the
            // change still works.
            phone = AppPhone.Launch("password", fresh: false);
            Assert.Contains("page: MainPage", phone.Screen);
            phone.Quit();
        }

        [Fact]
        public void ChangedAccountSignsInTheOtherPhone()
        {
            var phone = Menu(AppPhone.SignedUp(fixture.Server, "account", "552220007"), "Profile");
            // Change account opens PhonePage already filled with the current number.
            Assert.Contains("phoneEntry = 55 222 00 07", phone.Do("tap Change account"));
            phone.Do("type phoneEntry 552220017");
            phone.Do("tap ForwardButton");
            // The new number gets its own code. The name stays Aysel, and the menu then shows the
            // new full number.
            phone.Do(Sms("552220017"));
            Assert.Contains("page: MainPage", phone.Do("tap ForwardButton"));
            Assert.Contains("[Aysel | +994552220017]", phone.Do("menu"));
            phone.Quit();
        }

        [Fact]
        public void DeletedAccountIsForgottenByTheServer()
        {
            var phone = Menu(AppPhone.SignedUp(fixture.Server, "delete", "552220008"), "Profile");
            Assert.Contains("Delete your account?", phone.Do("tap Remove"));
            // After deletion, the same number leads to ConfirmCodePage, as for a number with no
            // account, and not to the AuthorizePage that a registered number gets.
            Assert.Contains("page: PhonePage", phone.Do("tap Yes"));
            phone.Do("type phoneEntry 552220008");
            Assert.Contains("page: ConfirmCodePage", phone.Do("tap ForwardButton"));
            phone.Quit();
        }

        [Fact]
        public void DispatcherNumberOpensTheDialer()
        {
            var phone = Menu(AppPhone.SignedUp(fixture.Server, "contacts", "552220009"), "Call dispatcher");
            // The row shows the number without its plus sign; tapping it hands +994502404040 to
            // the dialer.
            Assert.Contains("dialer: +994502404040", phone.Do("tap 994502404040"));
            phone.Quit();
        }

        [Fact]
        public void MenuCopiesThePushTokenOnTheSeventhTapAndExits()
        {
            var phone = AppPhone.SignedUp(fixture.Server, "exit", "552220010");
            phone.Do("menu");
            // The first six taps on the rider's name in the menu show no copy toast; only the
            // seventh copies the token.
            for (int i = 0; i < 6; i++)
            {
                Assert.DoesNotContain("Firebase token copied", phone.Do("tap Aysel"));
            }
            Assert.Contains("toast: Firebase token copied", phone.Do("tap Aysel"));
            Assert.Contains("home screen: the app is closed", phone.Do("tap Exit"));
            phone.Quit();
        }

        [Fact]
        public void SecondCodeRequestWhileTheFirstIsValidPassesThroughTheCaptcha()
        {
            var phone = AppPhone.Launch("captcha");
            phone.Do("type phoneEntry 552220011");
            phone.Do("tap ForwardButton");
            var first = fixture.Server.LastCode("+994552220011");
            // back returns to PhonePage while the first code is still valid, so asking again
            // brings up the captcha popup first.
            phone.Do("back");

            Assert.Contains("popup: CaptchaPopup", phone.Do("tap ForwardButton"));
            // Tapping the captcha's web view gets past it. The app then requests a new code, so
            // the server's last code for the number must differ from the first.
            Assert.Contains("page: ConfirmCodePage", phone.Do("tap captchaWebView"));
            Assert.NotEqual(first, fixture.Server.LastCode("+994552220011"));
            phone.Quit();
        }

        [Fact]
        public void WrongPasswordFallsBackToTheSmsCodeAndAWrongCodeIsRefused()
        {
            Registered("552220012");
            var phone = AppPhone.Launch("wrong");
            phone.Do("tap I have an account");
            phone.Do("type phoneEntry 552220012");
            phone.Do("type passwordEntry wrongpw");
            phone.Do("type nameEntry Aysel");
            // A wrong password does not sign in; it moves the rider to ConfirmCodePage instead.
            Assert.Contains("page: ConfirmCodePage", phone.Do("tap ForwardButton"));

            var code = fixture.Server.LastCode("+994552220012");
            // Any six digits other than the real code will do: 222222 is sent when the real code
            // happens to be 111111, so the typed code is always wrong.
            phone.Do("sms Your ZensaBex code: " + (code == "111111" ? "222222" : "111111"));
            Assert.Contains("toast: Incorrect code", phone.Do("tap ForwardButton"));
            phone.Quit();
        }
    }
}
