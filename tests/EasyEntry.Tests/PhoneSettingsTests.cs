using Xunit;

namespace EasyEntry.Tests
{
    public class PhoneSettingsTests : IClassFixture<ServerFixture>
    {
        readonly ServerFixture server;

        public PhoneSettingsTests(ServerFixture server) => this.server = server;

        [Fact]
        public void FirstStartShowsSettingsWithSignUpLink()
        {
            var output = new Phone(server.BaseUrl).Run("", "screen", "click txtViewAgreement");
            Assert.Contains("== SettingsView  360x640  up:no", output);
            foreach (var id in new[] { "txtViewDomain", "txtViewApiKey", "setDefaults", "txtViewAgreement" })
                Assert.Contains("\n  " + id + " ", output);
            Assert.Contains("intent: android.intent.action.VIEW https://www.ticketing.example/sign-up", output);
        }
    }
}
