/*
 * Drives the phone host through the settings screen: first start, checks that stop Save from
 * leaving, the busy state and dialog for an unreachable domain, the ways of saving, domain
 * suggestions, reopening settings from the menu, and the defaults of the advanced options. Several
 * tests run one Phone twice. Both runs share its data folder, so the second starts from what the
 * first saved, as a restart would.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Xunit;

namespace EasyEntry.Tests
{
    public class PhoneSettingsTests : IClassFixture<ServerFixture>
    {
        readonly ServerFixture server;

        public PhoneSettingsTests(ServerFixture server) => this.server = server;

        // The screens a run printed, each from its "== " header on; [0] holds what came before the first.
        string[] Screens(Phone phone, string flags, params string[] commands) => phone.Run(flags, commands).Split("== ");

        [Fact]
        public void FirstStartShowsSettingsWithSignUpLink()
        {
            // With an empty data folder the app opens on settings. Clicking the agreement link
            // must fire a view intent for the sign-up page.
            var output = new Phone(server.BaseUrl).Run("", "screen", "click txtViewAgreement");
            // up:no means there is no up navigation on first start.
            Assert.Contains("== SettingsView  360x640  up:no", output);
            // Each field must appear on its own line of the dump: a newline and two spaces, the
            // id, then a space.
            foreach (var id in new[] { "txtViewDomain", "txtViewApiKey", "setDefaults", "txtViewAgreement" })
                Assert.Contains("\n  " + id + " ", output);
            Assert.Contains("intent: android.intent.action.VIEW https://www.ticketing.example/sign-up", output);
        }

        [Fact]
        public void SaveRefusesMissingDomainAndRelativeExternalUrl()
        {
            // Saving with nothing typed, and then with a domain and a relative validation URL,
            // must each stay on settings with its own message.
            var s = Screens(new Phone(server.BaseUrl), "", "click btnSave", "screen",
                "type txtViewDomain demo.ticketing.example", "type txtViewApiKey external/validations", "click btnSave", "screen");
            Assert.Contains("txtValidationError TextView text=\"Enter your EvlaNex domain.\"", s[1]);
            Assert.StartsWith("SettingsView", s[2]);
            Assert.Contains("txtValidationError TextView text=\"Enter a valid ticket validation URL, or leave it empty.\"", s[2]);
        }

        [Fact]
        public void UnknownDomainShowsBusySpinnerThenDialogAndAfterOkNoSpinner()
        {
            // The spinner and the dialog show together while the lookup fails. After OK both are
            // gone and settings remains open.
            var s = Screens(new Phone(server.BaseUrl), "", "type txtViewDomain nowhere.example", "click btnSave", "screen", "ok", "screen");
            Assert.Contains("ProgressBar busy", s[1]);
            Assert.Contains("dialog title=\"\" message=\"Could not connect to nowhere.example.", s[1]);
            Assert.StartsWith("SettingsView", s[2]);
            Assert.DoesNotContain("busy", s[2]);
            Assert.DoesNotContain("dialog", s[2]);
        }

        /// <summary>
        /// Save works through the button and through the keyboard action of either text field.
        /// </summary>
        [Theory]
        [InlineData("click btnSave")]
        [InlineData("ime txtViewDomain")]
        [InlineData("ime txtViewApiKey")]
        public void SaveOpensMainViewScanningAndRestartGoesStraightThere(string save)
        {
            var phone = new Phone(server.BaseUrl);
            var output = phone.Run("", "type txtViewDomain demo.ticketing.example", save, "screen");
            // The settings activity finishes as the main view opens, and the main view starts the
            // back camera.
            Assert.Contains("activity: SettingsView finished\n== MainView", output);
            Assert.Contains("camera 0 back", output);
            // The restart takes the ApplicationId from the preferences: the demo site knows EXPIRED-1.
            output = phone.Run("", "screen", "scan EXPIRED-1", "screen");
            Assert.DoesNotContain("SettingsView", output);
            // An unknown barcode would show image=invalid, so image=unknown shows the barcode was
            // recognised and answered with another status.
            Assert.Contains("imgStatus ImageView image=unknown", output);
        }

        [Fact]
        public void TypingADomainSuggestsMatchesAndPickFillsTheField()
        {
            // "fest" matches a single known domain, which is offered as a suggestion. Picking
            // index 0 replaces the typed text with it.
            var s = Screens(new Phone(server.BaseUrl), "", "type txtViewDomain fest", "screen", "pick txtViewDomain 0", "screen");
            Assert.Contains("txtViewDomain AutoCompleteTextView text=\"fest\" focused suggestions=[festival.ticketing.example]", s[1]);
            Assert.Contains("txtViewDomain AutoCompleteTextView text=\"festival.ticketing.example\"", s[2]);
        }

        [Fact]
        public void MenuOpensSettingsWithSavedValuesAndHomeOrBackReturns()
        {
            var phone = new Phone(server.BaseUrl);
            // The first run saves a full set of settings, including the advanced options opened by
            // setDefaults.
            phone.Run("", "type txtViewDomain harbour.ticketing.example", "type txtViewApiKey http://127.0.0.1/external/validations",
                "click setDefaults", "type txtDeviceName Door 3", "pick spinnerCamera 1", "click chkDisplayScanResultUntilTap", "click btnSave");
            // s[1] is settings opened from the menu, s[2] the screen after home, and s[3] the
            // screen after back.
            var s = Screens(phone, "", "menu action_settings", "screen", "home", "screen", "menu action_settings", "back", "screen");
            // up:yes appears when settings is opened from the main view, and there the agreement
            // link is hidden.
            Assert.StartsWith("SettingsView  360x640  up:yes", s[1]);
            foreach (var line in new[] { "txtViewDomain AutoCompleteTextView text=\"harbour.ticketing.example\"",
                "txtViewApiKey EditText text=\"http://127.0.0.1/external/validations\"", "txtDeviceName EditText text=\"Door 3\"",
                "spinnerCamera Spinner selected=\"Front\"", "chkDisplayScanResultUntilTap CheckBox text=\"Show each scan result until tapped\" checked" })
                Assert.Contains(line, s[1]);
            Assert.DoesNotContain("txtViewAgreement", s[1]);
            Assert.StartsWith("MainView", s[2]);
            Assert.StartsWith("MainView", s[3]);
        }

        [Fact]
        public void SaveFromMenuWhenTheStoredCameraIsGoneTakesTheDevicesCamera()
        {
            var phone = new Phone(server.BaseUrl);
            // Settings stored with a camera id that this phone doesn't have.
            var settings = "{\"ServerUrl\":\"demo.ticketing.example\",\"ApplicationId\":\"demo-app\",\"Camera\":\"7\"}";
            // The preferences file holds the settings as one JSON string under the "settings" key,
            // so the settings are serialized twice.
            File.WriteAllText(Path.Combine(phone.Data, "com.evlanex.easyentry_preferences.json"),
                JsonSerializer.Serialize(new Dictionary<string, string> { ["settings"] = settings }));
            // With camera 7 stored, saving from the menu falls back to the device's camera 0.
            var s = Screens(phone, "", "menu action_settings", "click btnSave", "screen");
            Assert.StartsWith("MainView", s[1]);
            Assert.Contains("camera 0 back", s[1]);
        }

        [Theory]
        [InlineData("", "Back", "My Phone P5")]
        [InlineData("--tablet", "Front", "My Tab T10")]
        public void AdvancedOptionsDefaultToTheDevicesCameraAndMyModel(string flags, string camera, string name)
        {
            // A phone defaults to the back camera and a tablet to the front one, each with its own
            // model name filled in as the device name.
            var output = new Phone(server.BaseUrl).Run(flags, "click setDefaults", "screen");
            Assert.Contains($"spinnerCamera Spinner selected=\"{camera}\"", output);
            Assert.Contains($"txtDeviceName EditText text=\"{name}\"", output);
        }
    }
}
