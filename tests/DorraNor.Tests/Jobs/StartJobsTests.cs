using System.Threading.Tasks;
using Xunit;

namespace DorraNor.Tests.Jobs
{
    public class StartJobsTests
    {
        [Fact]
        public async Task NewDeviceOpensIntroduction()
        {
            await using var phone = await PhoneRun.StartAsync();

            Assert.Contains("IntroductionPage", phone.Screen);
            Assert.Contains("[Register]", phone.Screen);
            Assert.DoesNotContain("error", phone.Screen);
        }

        [Fact]
        public async Task LoginReachesMainPageTabs()
        {
            await using var phone = await PhoneRun.StartAsync();

            phone.LogIn(phone.SignUp("anna"));

            Assert.True(phone.Screen.Contains("pages: MainPage{"), phone.Screen);
            Assert.Contains("tab [Settings]", phone.Screen);
        }
    }
}
