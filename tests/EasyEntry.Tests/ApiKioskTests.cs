/*
 * Runs the kiosk client against the in-process server that every test in this class shares,
 * through catalogue lookups, cart building, refused checkout, order delivery, tour passes and
 * groups, and printing. The server keeps its state for the whole class and the test order is not
 * fixed. Each test therefore works on its own sections, orders or barcodes, so no test depends on
 * what another has added or admitted. Cart totals are all checked through one helper that compares
 * the four amounts together.
 */
using System.Linq;
using System.Threading.Tasks;
using EvlaNex.Api;
using EvlaNex.Api.Kiosk;
using Xunit;

namespace EasyEntry.Tests
{
    public class ApiKioskTests : IClassFixture<ServerFixture>
    {
        /// <summary>
        /// The credential pair the server accepts for the demo site. Later calls pair harbour
        /// values with it, or use them alone, to show that other combinations are refused.
        /// </summary>
        const string Key = "demo-key", App = "demo-app";
        readonly ServerFixture server;
        readonly KioskApi k;

        public ApiKioskTests(ServerFixture server)
        {
            this.server = server;
            k = new KioskApi(server.BaseUrl);
        }

        /// <summary>
        /// Compares the four totals as one tuple, so a mismatch shows all of them at once. Doubles
        /// are compared exactly, so each expected value must equal the server's figure exactly,
        /// e.g. 46.2 = 40 + 3 + 3.2.
        /// </summary>
        static void Totals(Cart c, double sub, double fee, double tax, double grand) =>
            Assert.Equal((sub, fee, tax, grand), (c.SubTotal, c.ServiceFee, c.TaxTotal, c.GrandTotal));

        [Fact]
        public async Task Catalogue()
        {
            // The lookup accepts a domain with a scheme as well as a bare one, and a second site
            // yields its own tile size.
            var s = await k.GetSiteSettingsAsync("https://demo.ticketing.example");
            Assert.Equal(("Demo Box Office", true, EventTileSize.Tall, "en-US"), (s.StoreName, s.SmsEnabled, s.EventTileSize, s.Culture));
            Assert.Equal(EventTileSize.Large, (await k.GetSiteSettingsAsync("harbour.ticketing.example")).EventTileSize);
            var ga = (await k.GetGeneralAdmissionEventsAsync("demo.ticketing.example")).ToList();
            // One event can be listed once per section time, so both entries share the same title
            // and starting price.
            Assert.Equal(new[] { 11, 12 }, ga.Select(e => e.EventSectionTimeId));
            Assert.All(ga, e => Assert.Equal(("Jazz Night", 25.0), (e.Title, e.PriceStartFrom)));
            var ot = Assert.Single(await k.GetOpenTicketEventsAsync("demo.ticketing.example"));
            Assert.Equal((3, "City Bus Tour", 15.0), (ot.EventId, ot.Title, ot.PriceStartFrom));
            var gd = await k.GetGeneralAdmissionEventDetailsAsync(12);
            Assert.Equal(("2030-06-02 20:00", "Demo Hall", 1), (gd.DateTime, gd.Venue, gd.EventId));
            Assert.Equal(new[] { (101, 25.0, 8), (102, 40.0, 4) }, gd.Sections.Select(x => (x.EventSectionId, x.TicketPrice, x.MaxTicketAllowed)));
            var od = await k.GetOpenTicketEventDetailsAsync(3);
            Assert.Equal(new[] { (301, "Adult", 30.0), (302, "Child", 15.0) }, od.Sections.Select(x => (x.OpenTicketSectionId, x.SectionTitle, x.TicketPrice)));
            // The venue id comes from the open-ticket details, which ties the two lookups
            // together. An unknown venue id yields null rather than an error.
            var venue = await k.GetVenueDetails(od.VenueId);
            Assert.Equal(("Demo Hall", "Springfield"), (venue.Title, venue.City));
            Assert.Null(await k.GetVenueDetails(99));
        }

        [Fact]
        public async Task CartArithmetic()
        {
            // A call without an order id opens a new cart. The totals in this test fit a fee of
            // 1.5 per ticket and tax of 8% of the subtotal: 2 tickets at 20 give 40 + 3 + 3.2 =
            // 46.2.
            var c = await k.AddToCartAsync(Key, App, 101, 2, 1, 5);
            Totals(c, 40, 3, 3.2, 46.2);
            // 6 more can be added: the section cap of 8 from the catalogue minus the 2 already in
            // the cart.
            Assert.Equal((20.0, 6), (c.Items[0].ItemPrice, c.Items[0].MaxQuantityAllowedToAdd));
            var id = c.OrderIdentifier;
            // Passing the order id adds to the same cart. Asking for 9 of section 102, whose cap
            // is 4, leaves 4 in the cart and nothing more to add.
            c = await k.AddToCartAsync(Key, App, 102, 9, 1, 0, id);
            Assert.Equal(id, c.OrderIdentifier);
            var balcony = c.Items.Single(i => i.EventInstanceId == 102);
            Assert.Equal((4, 0), (balcony.Quantity, balcony.MaxQuantityAllowedToAdd));
            // 40 + 4 × 40 = 200; 6 tickets × 1.5 = 9; 8% of 200 = 16; 200 + 9 + 16 = 225.
            Totals(c, 200, 9, 16, 225);
            c = await k.UpdateCartItemQuantityAsync(id, balcony.OrderItemId, 3);
            // With the balcony line cut to 3: 40 + 120 = 160, 5 tickets give a fee of 7.5, tax is
            // 12.8, total 180.3.
            Totals(c, 160, 7.5, 12.8, 180.3);
            c = await k.DeleteCartItemAsync(id, c.Items.Single(i => i.EventInstanceId == 101).OrderItemId);
            // Removing section 101 leaves 3 × 40 = 120, fee 4.5, tax 9.6, total 134.1. Viewing the
            // cart afresh must give the same figures.
            Totals(c, 120, 4.5, 9.6, 134.1);
            Totals(await k.ViewCartAsync(id), 120, 4.5, 9.6, 134.1);
            Assert.NotEqual(c.OrderNumber, (await k.AddToCartAsync(Key, App, 101, 1, 1, 0)).OrderNumber);
            // Both calls must return null: the harbour key is refused with the demo app and also
            // with its own app.
            Assert.Null(await k.AddToCartAsync("harbour-key", App, 101, 1, 1, 0));
            Assert.Null(await k.AddToCartAsync("harbour-key", "harbour-app", 101, 1, 1, 0));
            // Deleting succeeds only once. After that the cart can't be viewed and a second delete
            // reports false.
            Assert.True(await k.DeleteCartAsync(id));
            Assert.Null(await k.ViewCartAsync(id));
            Assert.False(await k.DeleteCartAsync(id));
        }

        [Fact]
        public async Task CheckoutIsRefused()
        {
            // Builds a cart of two open tickets, then tries to check out with card track data and
            // with typed card details.
            var c = await k.AddToCartAsync(Key, App, 301, 2, 2, 0);
            var r1 = await k.CheckoutByCCTrackDataAsync(c.OrderIdentifier, "%B4111111111111111^DOE/J^30121010000?", "123", "62701");
            var r2 = await k.CheckoutByCCDetailsAsync(c.OrderIdentifier, "4111111111111111", "12", "2030", "123", "62701");
            foreach (var r in new[] { r1, r2 })
            {
                // Each refusal must give a reason and return the cart with its totals unchanged.
                Assert.False(r.Success);
                Assert.False(string.IsNullOrWhiteSpace(r.ResponseReason));
                Assert.Equal(c.GrandTotal, r.ShoppingCart.GrandTotal);
            }
            // The cart viewed after both attempts must still match the totals from before
            // checkout.
            Totals(await k.ViewCartAsync(c.OrderIdentifier), c.SubTotal, c.ServiceFee, c.TaxTotal, c.GrandTotal);
            // An unknown order id is refused, and no cart comes back with the refusal.
            var unknown = await k.CheckoutByCCDetailsAsync("nope", "4111111111111111", "12", "2030", "123", "62701");
            Assert.Equal((false, null), (unknown.Success, unknown.ShoppingCart));
        }

        [Fact]
        public async Task Delivery()
        {
            var id = (await k.AddToCartAsync(Key, App, 302, 1, 2, 0)).OrderIdentifier;
            // The QR image address must contain the order number.
            Assert.Contains((await k.ViewCartAsync(id)).OrderNumber, await k.GetOrderQRCodeImageUrl(id));
            Assert.Null(await k.GetOrderQRCodeImageUrl("nope"));
            Assert.Equal((true, false), (await k.SendOrderByEmailAsync(id, "ada@mail.example"), await k.SendOrderByEmailAsync("nope", "ada@mail.example")));
            Assert.True(await k.SendOrderBySMSAsync(id, "+15550100"));
            // A receipt goes out only for the demo key and app together; another pair or a mixed
            // pair fails.
            Assert.True((await k.SendReceipt(Key, App, id, "+15550100", null)).Success);
            Assert.False((await k.SendReceipt("harbour-key", "harbour-app", id, "+15550100", null)).Success);
            Assert.False((await k.SendReceipt(Key, "harbour-app", id, "+15550100", null)).Success);
        }

        [Fact]
        public async Task TourPassesAndGroups()
        {
            // Admitting two barcodes at once yields one pass, whose print address is the one the
            // client builds from the pass id.
            var pass = await k.BatchVerifyAdmit(new[] { 9001, 9002 });
            Assert.True(pass.Success);
            Assert.Equal(k.GetPrintTicketUrl(pass.TourPassId.ToString()), pass.TourPassPrintUrl);
            // A batch that repeats the already admitted 9002, or that holds an unknown barcode,
            // fails as a whole.
            foreach (var ids in new[] { new[] { 9002, 9003 }, new[] { 1 } })
                Assert.False((await k.BatchVerifyAdmit(ids)).Success);
            // 9003 can still be admitted alone, so the failed batch containing it did not use it
            // up.
            var pass2 = await k.BatchVerifyAdmit(new[] { 9003 });
            Assert.True(pass2.Success);
            // The attempt with the harbour app right after this creates no group, so the pending
            // list below holds exactly one.
            var g = await k.CreateTourGroup(Key, App, 3, "Morning bus");
            Assert.True(g.Success);
            Assert.False((await k.CreateTourGroup(Key, "harbour-app", 3, "x")).Success);
            Assert.True((await k.AssignTourPassToTourGroup(Key, App, pass.TourPassId, g.NewTourGroupId)).Success);
            // A pass can join a group only once.
            Assert.False((await k.AssignTourPassToTourGroup(Key, App, pass.TourPassId, g.NewTourGroupId)).Success);
            var tg = Assert.Single((await k.GetTourGroupsByStatus(Key, App, 3, TourGroupStatus.Pending)).TourGroups);
            // The passenger count is 2 because the assigned pass covers two barcodes.
            Assert.Equal((g.NewTourGroupId, "Morning bus", 2), (tg.TourGroupId, tg.TourGroupTitle, tg.PassengerCount));
            Assert.True((await k.ChangeTourGroupStatus(Key, App, g.NewTourGroupId, TourGroupStatus.ReadyForDeparture)).Success);
            Assert.Single((await k.GetTourGroupsByStatus(Key, App, 3, TourGroupStatus.ReadyForDeparture)).TourGroups);
            // A status can't move back to pending, and a group that is ready for departure takes
            // no more passes.
            Assert.False((await k.ChangeTourGroupStatus(Key, App, g.NewTourGroupId, TourGroupStatus.Pending)).Success);
            Assert.False((await k.AssignTourPassToTourGroup(Key, App, pass2.TourPassId, g.NewTourGroupId)).Success);
            Assert.True((await k.SendTourPass(Key, App, pass.TourPassId, null, "ada@mail.example")).Success);
            Assert.False((await k.SendTourPass(Key, App, 424242, null, "ada@mail.example")).Success);
            Assert.True((await k.SendTourGroupList(Key, App, g.NewTourGroupId, "+15550100", null)).Success);
            // A wrong key gives an unsuccessful response rather than an exception.
            Assert.False((await k.GetTourGroupsByStatus("wrong-key", App, 3, TourGroupStatus.Pending)).Success);
        }

        [Fact]
        public async Task Print()
        {
            var printer = new PrintTicketApi(server.BaseUrl);
            // The printer is given the same address the kiosk client builds for that ticket id.
            Assert.True(await printer.PrintAsync("9001", k.GetPrintTicketUrl("9001")));
        }
    }
}
