/*
 * Checks the ticket client against the in-process server that this class shares, covering
 * domain-to-application lookup, single, repeated and batch barcode validation, domain search,
 * forwarding a validation to an external receiver, and query string building. The server remembers
 * admissions, so each test admits its own barcode. A second scan of that barcode must then report
 * it as already admitted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using EvlaNex.Api;
using EvlaNex.Api.Ticket;
using Newtonsoft.Json;
using Xunit;
using static EvlaNex.Api.Ticket.TicketValidationStatus;

namespace EasyEntry.Tests
{
    public class ApiTicketTests : IClassFixture<ServerFixture>
    {
        readonly ServerFixture server;
        readonly TicketApi api;

        public ApiTicketTests(ServerFixture server)
        {
            this.server = server;
            api = new TicketApi(server.BaseUrl);
        }

        [Fact]
        public async Task ApplicationIdByDomain()
        {
            Assert.Equal("demo-app", await api.GetApplicationIdByDomain("demo.ticketing.example"));
            // The lookup ignores scheme, letter case and a trailing slash; an unknown domain gives
            // null.
            Assert.Equal("harbour-app", await api.GetApplicationIdByDomain("https://Harbour.ticketing.example/"));
            Assert.Null(await api.GetApplicationIdByDomain("unknown.ticketing.example"));
        }

        [Fact]
        public async Task ScanBarCodeDetailAppliesEachStatusRule()
        {
            // Fixes the device fields so that the cases differ only in app and barcode.
            Task<TicketValidation> Scan(string app, string code) => api.ScanBarCodeDetail(app, code, "door-1", "Acme", "Phone 1", "Android 7");
            // A barcode from the harbour site is not found under the demo app. CHECKID-1 appears
            // twice to show that a CheckID result does not admit the ticket.
            var cases = new[]
            {
                ("demo-app", "NOPE-1", NotFound), ("demo-app", "HARBOUR-1", NotFound), ("demo-app", "EXPIRED-1", Expired),
                ("demo-app", "ADMITTED-1", AlreadyAdmitted), ("demo-app", "UNPAID-ID-1", PaymentDueAndCheckId), ("demo-app", "UNPAID-1", PaymentDue),
                ("demo-app", "CHECKID-1", CheckID), ("demo-app", "CHECKID-1", CheckID)
            };
            foreach (var (app, code, status) in cases)
            {
                var v = await Scan(app, code);
                Assert.Equal((code, status), (v.Barcode, v.ResponseStatus));
                Assert.False(string.IsNullOrWhiteSpace(v.ResponseStatusMessage));
            }
            // VALID-1 is admitted only here. The second scan therefore reports AlreadyAdmitted,
            // with a message naming the door of the first scan.
            var ok = await Scan("demo-app", "VALID-1");
            Assert.Equal((Success, "Ada Lovelace", 1001, 5001, 1, "Standing", "Analytical Ltd"), (ok.ResponseStatus, ok.ParticipantName, ok.TicketId, ok.OrderItemId, ok.ShowId, ok.TicketType, ok.Company));
            var again = await Scan("demo-app", "VALID-1");
            Assert.Equal(AlreadyAdmitted, again.ResponseStatus);
            Assert.Contains("door-1", again.ResponseStatusMessage);
        }

        [Fact]
        public async Task ValidateTicketAdmitsOnce()
        {
            var v = await api.ValidateTicket("demo-app", "VALID-2", "door-2");
            Assert.Equal((Success, "Alan Turing", "Balcony"), (v.ResponseStatus, v.BillingName, v.TicketType));
            Assert.Equal(AlreadyAdmitted, (await api.ValidateTicket("demo-app", "VALID-2", "door-3")).ResponseStatus);
        }

        [Fact]
        public async Task BatchValidatesEachBarcodeInOrder()
        {
            // A barcode repeated inside one batch is admitted at its first entry and reported as
            // already admitted at the second. Results come back in input order.
            var vs = await api.BatchValidateTicketsAsync(new[] { "VALID-3", "VALID-3", "EXPIRED-1", "NOPE-1" }, "demo-app");
            Assert.Equal(new[] { "VALID-3", "VALID-3", "EXPIRED-1", "NOPE-1" }, vs.Select(v => v.Barcode));
            Assert.Equal(new[] { Success, AlreadyAdmitted, Expired, NotFound }, vs.Select(v => v.ResponseStatus));
        }

        [Fact]
        public async Task SearchDomainIgnoresCase()
        {
            var sites = new SitesApi(server.BaseUrl);
            // Three known domains contain "ticketing", and matching ignores case.
            Assert.Equal(3, (await sites.SearchDomain("ticketing", CancellationToken.None)).Length);
            Assert.Equal(new[] { "harbour.ticketing.example" }, await sites.SearchDomain("HARB", CancellationToken.None));
        }

        [Fact]
        public async Task PostTicketValidationReachesTheReceiver()
        {
            var v = await api.ValidateTicket("demo-app", "VALID-4", "door-4");
            // The origin name sent is the one given here, not the door that validated the ticket.
            await api.PostTicketValidation(server.BaseUrl + "/external/validations", v, "door-7");
            // Reads the receiver's list of posts and takes the newest one. Numeric fields are read
            // into strings here, so the ticket id and status code are compared as text.
            var got = JsonConvert.DeserializeObject<List<Dictionary<string, string>>>(await new HttpClient().GetStringAsync(server.BaseUrl + "/external/validations")).Last();
            Assert.Equal(("door-7", "VALID-4", "1004", "Edsger", "Dijkstra", "100"),
                (got["OriginMachineName"], got["Barcode"], got["TicketId"], got["ParticipantFirstName"], got["ParticipantLastName"], got["ResponseStatus"]));
        }

        /// <summary>
        /// A subclass whose only job is to reach the protected URL builder.
        /// </summary>
        class Probe : BaseApiClient
        {
            public Probe() : base(new Uri("http://localhost/")) { }
            public string Url(string url, object parameters) => CreateRequestUrl(url, parameters);
        }

        [Fact]
        public void CreateRequestUrlEncodesParameters()
        {
            // A space becomes +, reserved characters are percent-encoded, and a null value gives
            // an empty pair. Pairs follow the anonymous type's property order. With no parameters,
            // the path comes back with no "?".
            Assert.Equal("X?a=b+c%26d%3De%2Ff&n=&i=5", new Probe().Url("X", new { a = "b c&d=e/f", n = (string)null, i = 5 }));
            Assert.Equal("X", new Probe().Url("X", null));
        }
    }
}
