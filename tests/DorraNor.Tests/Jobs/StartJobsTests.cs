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
    }
}
