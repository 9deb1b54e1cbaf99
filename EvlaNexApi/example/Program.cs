// The library's example: every client of EvlaNex.Api against a server, by default the stand-in at http://127.0.0.1:5080.
using EvlaNex.Api;
using EvlaNex.Api.Kiosk;
using Newtonsoft.Json;

// The first argument, if given, replaces the server; trailing slashes are trimmed because later
// calls append paths such as "/external/validations" to it.
var site = args.Length > 0 ? args[0].TrimEnd('/') : "http://127.0.0.1:5080";
const string Key = "demo-key";
// Prints a label and the object as one line of JSON, so the anonymous objects below show only the
// fields picked for them.
void Show(string what, object o) => Console.WriteLine($"{what}: {JsonConvert.SerializeObject(o)}");

var tickets = new TicketApi(site);
// The application id looked up here is passed on to the ticket calls and to the kiosk's cart,
// receipt and tour calls.
var app = await tickets.GetApplicationIdByDomain("demo.ticketing.example");
Show("application id of demo.ticketing.example", app);
var v = await tickets.ValidateTicket(app, "VALID-2", "example");
Show("ScanBarCode VALID-2", new { v.ResponseStatus, v.ResponseStatusMessage, v.ParticipantName });
var d = await tickets.ScanBarCodeDetail(app, "VALID-2", "example", "Acme", "Phone 1", "Android 7");
Show("ScanBarCodeDetail VALID-2", new { d.ResponseStatus, d.ResponseStatusMessage });
foreach (var b in await tickets.BatchValidateTicketsAsync(new[] { "VALID-3", "EXPIRED-1", "UNPAID-1", "NOPE-1" }, app))
    Show("batch " + b.Barcode, new { b.ResponseStatus, b.ResponseStatusMessage });
// Sends the earlier result v for VALID-2 to the site's validations endpoint.
await tickets.PostTicketValidation(site + "/external/validations", v, "example");
Console.WriteLine("posted VALID-2 to " + site + "/external/validations");
Show("SearchDomain ticketing", await new SitesApi(site).SearchDomain("ticketing", CancellationToken.None));

var kiosk = new KioskApi(site);
Show("settings", (await kiosk.GetSiteSettingsAsync("https://demo.ticketing.example")).StoreName);
// First() throws if the site returns no general admission events, which ends the run; the same
// holds for the open ticket events below.
var ga = (await kiosk.GetGeneralAdmissionEventsAsync("demo.ticketing.example")).First();
Show("GA events", ga);
var gad = await kiosk.GetGeneralAdmissionEventDetailsAsync(ga.EventSectionTimeId);
Show("GA sections", gad.Sections);
var ot = (await kiosk.GetOpenTicketEventsAsync("demo.ticketing.example")).First();
Show("OT sections", (await kiosk.GetOpenTicketEventDetailsAsync(ot.EventId)).Sections);
Show("venue", (await kiosk.GetVenueDetails(gad.VenueId)).Title);

// Called without an order identifier, this starts a cart; the identifier it returns ties the later
// cart, checkout, message and delete calls to the same order.
var cart = await kiosk.AddToCartAsync(Key, app, gad.Sections[0].EventSectionId, 2, ga.EventType, 5);
var id = cart.OrderIdentifier;
cart = await kiosk.AddToCartAsync(Key, app, gad.Sections[1].EventSectionId, 1, ga.EventType, 0, id);
// Items[1] needs the returned cart to list at least two items, so both sections must have been
// added above.
cart = await kiosk.UpdateCartItemQuantityAsync(id, cart.Items[1].OrderItemId, 2);
cart = await kiosk.DeleteCartItemAsync(id, cart.Items[0].OrderItemId);
Show("cart", await kiosk.ViewCartAsync(id));
Show("checkout", (await kiosk.CheckoutByCCDetailsAsync(id, "4111111111111111", "12", "2030", "123", "62701")).ResponseReason);
Show("QR code", await kiosk.GetOrderQRCodeImageUrl(id));
Show("email sent", await kiosk.SendOrderByEmailAsync(id, "ada@mail.example"));
Show("SMS sent", await kiosk.SendOrderBySMSAsync(id, "+15550100"));
Show("receipt", await kiosk.SendReceipt(Key, app, id, null, "ada@mail.example"));

// The pass for the two verified ids supplies the TourPassId and print URL used by the assign, send
// and print calls.
var pass = await kiosk.BatchVerifyAdmit(new[] { 9001, 9002 });
Show("tour pass", pass);
var group = await kiosk.CreateTourGroup(Key, app, ot.EventId, "Morning bus");
Show("tour group", group);
Show("assign", await kiosk.AssignTourPassToTourGroup(Key, app, pass.TourPassId, group.NewTourGroupId));
Show("pending groups", (await kiosk.GetTourGroupsByStatus(Key, app, ot.EventId, TourGroupStatus.Pending)).TourGroups);
Show("ready", await kiosk.ChangeTourGroupStatus(Key, app, group.NewTourGroupId, TourGroupStatus.ReadyForDeparture));
Show("send pass", await kiosk.SendTourPass(Key, app, pass.TourPassId, "+15550100", null));
Show("send group list", await kiosk.SendTourGroupList(Key, app, group.NewTourGroupId, null, "guide@mail.example"));
Show("printed", await new PrintTicketApi(site).PrintAsync(pass.TourPassId.ToString(), pass.TourPassPrintUrl));
// The cart is deleted last, after every call that uses its identifier.
Show("cart deleted", await kiosk.DeleteCartAsync(id));
