/*
 * Drives the phone host through scans against this class's server and checks three kinds of
 * output. These are sounds, recognised by the byte counts the host prints; result screens, with
 * their colour, image and message; and the camera preview's position and size. Most runs first
 * type the demo domain and save, so scanning starts on the main view. Each test uses its own
 * barcode because admissions stay on the server for the whole class.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

namespace EasyEntry.Tests
{
    public class PhoneScanTests : IClassFixture<ServerFixture>
    {
        /// <summary>
        /// Ding and Error are matched against the numbers on the host's "sound: N bytes" lines.
        /// Back is the preview block for the back camera filling a portrait screen.
        /// </summary>
        const string Ding = "26504", Error = "52964", Back = "SurfaceView at=0,0 size=360x640\n  camera 0 back preview=1280x720";
        readonly ServerFixture server;

        public PhoneScanTests(ServerFixture server) => this.server = server;

        static string[] Cmds(params string[] c) => c.Prepend("type txtViewDomain demo.ticketing.example").ToArray();
        static string[] Sounds(string o) => Regex.Matches(o, @"sound: (\d+) bytes").Select(m => m.Groups[1].Value).ToArray();
        /// <summary>
        /// Element [0] holds everything printed before the first screen dump, including the sounds
        /// of scans made before it.
        /// </summary>
        static string[] Screens(string o) => o.Split("== ");

        [Fact]
        public void ValidTicketShowsSuccessThenScansAgain()
        {
            var s = Screens(new Phone(server.BaseUrl).Run("", Cmds("click btnSave", "scan VALID-1", "screen", "wait 2500", "screen")));
            // s[1] is the result screen just after the scan; s[2] is the preview again after the
            // 2.5 second wait.
            Assert.Equal(new[] { Ding }, Sounds(s[0]));
            Assert.Contains("bg=#FF2E7D32\n  imgStatus ImageView image=valid\n  resultMessage WebView text=\"Welcome Ada Lovelace Standing\" color=white", s[1]);
            Assert.Contains(Back, s[2]);
        }

        [Fact]
        public void SameTicketAgainAndUnknownTicketGiveErrors()
        {
            // A second scan of the same barcode and a scan of an unknown one each give the error
            // sound.
            var o = new Phone(server.BaseUrl).Run("", Cmds("click btnSave", "scan VALID-2", "wait 2500", "scan VALID-2", "screen", "wait 2500", "scan NO-SUCH-1", "screen"));
            Assert.Equal(new[] { Ding, Error, Error }, Sounds(o));
            Assert.Matches("bg=#FFEF6C00\n  imgStatus ImageView image=previouslyused\n  resultMessage WebView text=\"Already admitted [^\"]+\" color=white", o);
            Assert.Contains("bg=#FFFFCDD2\n  imgStatus ImageView image=invalid\n  resultMessage WebView text=\"Ticket not found\" color=black", o);
        }

        [Fact]
        public async Task OnlySuccessIsPostedToExternalUrl()
        {
            var url = server.BaseUrl + "/external/validations";
            // The external URL goes into the txtViewApiKey field. The second scan finds the ticket
            // already admitted, so Single shows that only the success was posted.
            var o = new Phone(server.BaseUrl).Run("", Cmds("type txtViewApiKey " + url, "click btnSave", "scan VALID-3", "wait 2500", "scan VALID-3"));
            Assert.Equal(new[] { Ding, Error }, Sounds(o));
            var posted = JsonDocument.Parse(await new HttpClient().GetStringAsync(url)).RootElement.EnumerateArray().Single();
            Assert.Equal("VALID-3", posted.GetProperty("Barcode").GetString());
            Assert.StartsWith("Android-", posted.GetProperty("OriginMachineName").GetString());
        }

        [Fact]
        public void ResultStaysUntilTouched()
        {
            // After the wait the result is still shown; only the touch brings back the preview.
            var s = Screens(new Phone(server.BaseUrl).Run("", Cmds("click setDefaults", "click chkDisplayScanResultUntilTap", "click btnSave",
                "scan VALID-4", "wait 2500", "screen", "touch", "screen")));
            Assert.Contains("image=valid", s[1]);
            Assert.Contains(Back, s[2]);
        }

        [Fact]
        public void ServerDownShowsErrorThenScansAgain()
        {
            var phone = new Phone(server.BaseUrl);
            // A first run against the working server saves the settings.
            phone.Run("", Cmds("click btnSave"));
            // Binding to port 0 and then stopping gives a loopback port with no listener, so
            // connections to it fail.
            var closed = new TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            var down = new Phone("http://127.0.0.1:" + ((IPEndPoint)closed.LocalEndpoint).Port);
            closed.Stop();
            // Copying the saved preferences lets the second phone start straight on the main view,
            // so its run needs no domain commands.
            foreach (var f in Directory.GetFiles(phone.Data)) File.Copy(f, Path.Combine(down.Data, Path.GetFileName(f)));
            var s = Screens(down.Run("", "scan ANY-1", "screen", "ok", "screen"));
            Assert.Equal(new[] { Error }, Sounds(s[0]));
            Assert.Contains("dialog title=\"Unable to validate ticket\" message=\"Could not connect to demo.ticketing.example.", s[1]);
            Assert.Contains(Back, s[2]);
        }

        [Fact]
        public void OtherCameraAfterSettingsChangeIsLetterboxedInPortrait()
        {
            var s = Screens(new Phone(server.BaseUrl).Run("", Cmds("click btnSave", "screen", "menu action_settings", "click setDefaults", "pick spinnerCamera 1", "click btnSave", "screen")));
            Assert.Contains(Back, s[1]);
            // The front preview, 352×288, is 288 wide when turned to portrait. Scaled to 360 wide
            // it is 440 tall, centred in 640 at (640 − 440) / 2 = 100. The back preview, 1280×720,
            // scales to 360×640 and fills the screen.
            Assert.Contains("SurfaceView at=0,100 size=360x440\n  camera 1 front preview=352x288", s[2]);
        }

        [Fact]
        public void TabletPreviewIsLetterboxedInLandscape()
        {
            var o = new Phone(server.BaseUrl).Run("--tablet", Cmds("click btnSave", "screen"));
            Assert.Contains("MainView  1280x800", o);
            // 1280×960 scaled to the 800-high screen is 1066 wide, centred at (1280 − 1066) / 2 =
            // 107.
            Assert.Contains("SurfaceView at=107,0 size=1066x800\n  camera 1 front preview=1280x960", o);
        }
    }
}
