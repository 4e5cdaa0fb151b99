/*
 * End-to-end checks of the app's start-up and account jobs, each driving a fresh PhoneRun by text
 * commands and asserting on its screen dump. Each test opens the run with await using, so it is
 * disposed at the end. SignUp creates a player on the run's backend and returns it for LogIn. Do
 * returns the screen after its steps, and Screen reads the current one. WaitFor is used where the
 * expected page arrives later, after a restart or a registration, instead of reading Screen at
 * once.
 */
using System.Threading.Tasks;
using Belnolin.Core.Shared.ApiResponses;
using Xunit;

namespace DorraNor.Tests.Jobs
{
    public class StartJobsTests
    {
        [Fact]
        public async Task NewDeviceOpensIntroductionAndStoredLoginOpensMainPage()
        {
            // A fresh run must open on the introduction, with a Register button and no error text.
            await using var phone = await PhoneRun.StartAsync();
            Assert.Contains("IntroductionPage", phone.Screen);
            Assert.Contains("[Register]", phone.Screen);
            Assert.DoesNotContain("error", phone.Screen);

            // Signing up and logging in before Restart is what lets the restarted app skip the
            // introduction; the page comes later, so WaitFor polls for it.
            var anna = phone.SignUp("anna");
            phone.LogIn(anna);
            phone.Restart();

            Assert.Contains("pages: MainPage{", phone.WaitFor("pages: MainPage{"));
            // Exactly one push device must be recorded for the player after login and restart, so
            // the restart must not add a second one.
            Assert.Single(anna.PushDevices);
        }

        [Fact]
        public async Task IntroductionLinksLeadOn()
        {
            await using var phone = await PhoneRun.StartAsync();

            // The contact link goes to the launcher as a mailto address rather than opening a
            // page.
            Assert.Contains("Launcher: mailto:", phone.Do("tap info@company.example"));
            Assert.Contains("RegisterPage", phone.Do("tap Register"));
            // back returns from RegisterPage to the introduction first, so both links are tapped
            // from the same page.
            Assert.Contains("LoginPage", phone.Do("back", "tap Log in"));
        }

        [Fact]
        public async Task LoginFlagsEachRefusalAndTheFifthWrongPasswordOpensReset()
        {
            await using var phone = await PhoneRun.StartAsync();
            phone.SignUp("anna");

            // Empty fields give the required-field message; an unknown identifier and then a wrong
            // password for an existing nickname each give their own message.
            Assert.Contains("is required", phone.Do("tap Log in", "tap Sign in"));
            Assert.Contains("Unknown e-mail address or nickname", phone.Do("type Email nobody", "type Password x", "tap Sign in"));
            Assert.Contains("Wrong password", phone.Do("type Email anna", "tap Sign in"));
            // Three more wrong attempts make four in all, and the login page must still sit on top
            // of the introduction.
            phone.Do("tap Sign in", "tap Sign in", "tap Sign in");
            Assert.Contains("IntroductionPage > LoginPage", phone.Screen);

            // The fifth wrong password pushes ResetPasswordPage above the login page.
            Assert.Contains("> ResetPasswordPage", phone.Do("tap Sign in"));
        }

        [Fact]
        public async Task LoginWithTheRightPasswordReachesMainPageTabs()
        {
            await using var phone = await PhoneRun.StartAsync();

            phone.LogIn(phone.SignUp("anna"));

            Assert.Contains("pages: MainPage{", phone.Screen);
            Assert.Contains("tab [Boards]", phone.Screen);
            Assert.Contains("tab [Settings]", phone.Screen);
        }

        [Fact]
        public async Task RegisterShowsRefusalsThenLogsIn()
        {
            await using var phone = await PhoneRun.StartAsync();
            // The nickname used here is taken first, so the registration below can run into a
            // duplicate nickname.
            phone.SignUp("bob");

            phone.Do("tap Register", "type FirstName Anna", "type LastName de Vries", "type NickName bob",
                "type Email anna@example", "type Password secret1", "tap I accept the terms of use and privacy");
            // An address with no domain suffix is refused as not valid.
            Assert.Contains("not valid", phone.Do("tap Register"));
            // With a valid address the next refusal names the taken nickname, and the register
            // page stays open.
            Assert.Contains("bob", phone.Do("type Email anna@example.org", "tap Register"));
            Assert.Contains("RegisterPage", phone.Screen);

            // Changing only the nickname lets registration go through; the backend must then hold
            // a player with the new nickname and address.
            phone.Do("type NickName anna", "tap Register");

            Assert.Contains("pages: MainPage{", phone.WaitFor("pages: MainPage{"));
            Assert.Contains(phone.Backend.Players, p => p.NickName == "anna" && p.Email == "anna@example.org");
        }

        [Fact]
        public async Task RegisterWithoutTheBackendAlerts()
        {
            await using var phone = await PhoneRun.StartAsync();
            // Stopping the backend before registering makes the request fail, which shows as an
            // alert; answering OK leaves the register page open.
            await phone.StopBackendAsync();

            phone.Do("tap Register", "type FirstName Anna", "type LastName de Vries", "type NickName anna",
                "type Email anna@example.org", "type Password secret1", "tap I accept the terms of use and privacy", "tap Register");

            Assert.Contains("Registration failed: ", phone.Screen);
            Assert.Contains("RegisterPage", phone.Do("answer OK"));
        }

        [Fact]
        public async Task ResetPasswordByNicknameReturnsToLogin()
        {
            await using var phone = await PhoneRun.StartAsync();
            phone.SignUp("anna");

            // Reset accepts a nickname in place of an e-mail address.
            phone.Do("tap Log in", "tap Reset password", "type E-mail address or nickname anna", "tap Reset");
            Assert.Contains("We have sent you an e-mail", phone.Screen);

            Assert.Contains("LoginPage \"Log in\"]", phone.Do("tap Go to login"));
        }

        [Fact]
        public async Task RejectedVersionOpensAppVersionPage()
        {
            await using var phone = await PhoneRun.StartAsync();
            // An update-warning version action on the backend makes AppVersionPage appear after
            // login, later than the login itself, so WaitFor is used; dismiss must close it.
            phone.Backend.VersionAction = VersionAction.UpdateWarning;

            phone.LogIn(phone.SignUp("anna"));
            Assert.Contains("AppVersionPage", phone.WaitFor("AppVersionPage"));

            Assert.DoesNotContain("AppVersionPage", phone.Do("tap dismiss"));
        }
    }
}
