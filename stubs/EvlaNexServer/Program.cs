// Stands in for the EvlaNex ticketing web API that TicketApi, SitesApi, KioskApi and PrintTicketApi call, a customer's external validation receiver and the ticket printer.
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace EvlaNexServer
{
    /// <summary>
    /// Keeps all its data in memory: Build reads data.json from the assembly's folder once, and
    /// nothing is written back, so admissions, carts, passes and tour groups last only as long as
    /// the process. Every route but the form receiver goes through M, which merges the query string
    /// and any JSON body into one Rq and runs the handler under a lock on db. Order numbers, order
    /// items, passes and tour groups all take their ids from the one counter, Next.
    /// </summary>
    enum St { Success = 100, Expired = 200, AlreadyAdmitted = 300, NotFound = 400, PaymentDue = 500, CheckID = 600, PaymentDueAndCheckId = 700 }
    class Site { public string Domain, ApplicationId, ApiKey; public double TaxRate, ServiceFee; public JObject Settings; }
    class Ticket
    {
        public string Barcode, Site, BillingName, Company, JobTitle, LicenceNumber, ParticipantFirstName, ParticipantLastName, TicketType, EventImageUrl, AdmittedBy;
        public int TicketId, OrderItemId, ShowId; public bool Paid, CheckId, Admitted; public DateTime ValidUntil; public DateTime? AdmittedAt;
    }
    class Section { public int Id, MaxTicketAllowed; public string SectionTitle; public double TicketPrice; }
    class Time { public int EventSectionTimeId; public string DateTime; }
    class Ev
    {
        public int EventId, EventType, VenueId; public string Site, Title, MobileDescription, ImagePathUrl, OpenTicketTransportLateMsg;
        public bool PastCutOffTimeForTodayVehicle; public List<Time> Times = new(); public List<Section> Sections;
    }
    class OpenTicket { public int TicketId, EventId; public string Site; public bool Admitted; }
    class Item
    {
        public int OrderItemId, EventInstanceId, EventId, EventType, Quantity; public string Title, ImageUrl; public double ItemPrice;
        [JsonIgnore] public int Max; [JsonIgnore] public double Fee, Tax;
        public double ServiceFee => Math.Round(Fee * Quantity, 2);
        public double SalesTax => Math.Round(ItemPrice * Quantity * Tax, 2);
        public int MaxQuantityAllowedToAdd => Max - Quantity;
    }
    class Cart
    {
        public string OrderIdentifier, OrderNumber; public List<Item> Items = new(); [JsonIgnore] public Site Site;
        public double SubTotal => Math.Round(Items.Sum(i => i.ItemPrice * i.Quantity), 2);
        public double ServiceFee => Math.Round(Items.Sum(i => i.ServiceFee), 2);
        public double TaxTotal => Math.Round(Items.Sum(i => i.SalesTax), 2);
        public double GrandTotal => Math.Round(SubTotal + ServiceFee + TaxTotal, 2);
    }
    class Pass { public int Id, EventId, Count, Group; public string Site; }
    class Group
    {
        public int TourGroupId, PassengerCount, TourGroupStatus; public string TourGroupTitle; public DateTime DepartureTime;
        [JsonIgnore] public Site Site; [JsonIgnore] public int EventId;
    }
    class Db
    {
        public List<Site> Sites; public List<Ticket> Tickets; public List<JObject> Venues; public List<Ev> Events; public List<OpenTicket> OpenTickets;
        public Dictionary<string, Cart> Carts = new(); public List<Pass> Passes = new(); public List<Group> Groups = new();
        public List<Dictionary<string, string>> Received = new(); public int Next = 1000;
    }
    class Rq
    {
        public string Domain, Keyword, Site, ApplicationId, ApiKey, Barcode, DeviceName, OrderIdentifier, Email, Number, MobileNumber, TourGroupTitle, DepartureDate, TicketId, TicketUrl;
        public string[] Barcodes; public int[] TicketIds; public double Discount;
        public int EventSectionTimeId, EventId, VenueId, EventInstanceId, Quantity, EventType, OrderItemId, TourPassId, TourGroupId, TourGroupStatus;
    }

    public static class Program
    {
        public static void Main(string[] args) => Build(args).Run();

        public static WebApplication Start(string url)
        {
            var app = Build(new[] { "--urls", url });
            app.StartAsync().GetAwaiter().GetResult();
            return app;
        }

        static WebApplication Build(string[] args)
        {
            var dir = Path.GetDirectoryName(typeof(Program).Assembly.Location);
            var b = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = dir });
            b.Logging.SetMinimumLevel(LogLevel.Warning);
            var app = b.Build();
            app.Lifetime.ApplicationStarted.Register(() => Console.WriteLine("EvlaNex stand-in listening on " + string.Join(" ", app.Urls)));
            var db = JsonConvert.DeserializeObject<Db>(File.ReadAllText(Path.Combine(dir, "data.json")));
            const string T = "api/v1/tickets/", K = "api/v1/kiosk/";
            int Id() => ++db.Next;
            string N(string d) => d?.Replace("https://", "").Replace("http://", "").Trim().TrimEnd('/').ToLowerInvariant();
            string Img(string s) => "https://images.ticketing.example/qr/" + s + ".png";
            object F(int code, string why) => new { Success = false, ResponseCode = code, ResponseReason = why };
            object Ok = new { Success = true, ResponseCode = 200, ResponseReason = "OK" };
            Site ByKey(Rq r) => db.Sites.FirstOrDefault(s => s.ApiKey == r.ApiKey && s.ApplicationId == r.ApplicationId);
            object BadKey = F(401, "apiKey and applicationId don't belong to one site");
            Cart C(Rq r) => r.OrderIdentifier != null && db.Carts.TryGetValue(r.OrderIdentifier, out var c) ? c : null;
            IEnumerable<Ev> Evs(Rq r, int type) => db.Events.Where(e => e.EventType == type && e.Site == N(r.Site));
            JObject Venue(int id) => db.Venues.FirstOrDefault(v => (int)v["VenueId"] == id);
            void M(string verb, string path, Func<Rq, string, object> f) => app.MapMethods(path, new[] { verb }, async (HttpContext c) =>
            {
                var j = new JObject();
                foreach (var q in c.Request.Query) if (q.Value.ToString() != "") j[q.Key] = q.Value.ToString();
                var body = await new StreamReader(c.Request.Body).ReadToEndAsync();
                if (body.TrimStart().StartsWith("{")) j.Merge(JObject.Parse(body));
                var r = j.ToObject<Rq>();
                string json;
                lock (db) json = JsonConvert.SerializeObject(f(r, $"{c.Request.Scheme}://{c.Request.Host}/"));
                return Results.Content(json, "application/json");
            });

            object Scan(Rq r, string barcode)
            {
                var site = db.Sites.FirstOrDefault(s => s.ApplicationId == r.ApplicationId);
                var t = db.Tickets.FirstOrDefault(x => x.Barcode == barcode && x.Site == site?.Domain);
                if (t == null) return new { Barcode = barcode, ResponseStatus = St.NotFound, ResponseStatusMessage = "Ticket not found" };
                var name = t.ParticipantFirstName + " " + t.ParticipantLastName;
                var (s, m) = t.ValidUntil < DateTime.UtcNow ? (St.Expired, $"Ticket expired on {t.ValidUntil:yyyy-MM-dd}")
                    : t.Admitted ? (St.AlreadyAdmitted, $"Already admitted {t.AdmittedAt:yyyy-MM-dd HH:mm} UTC by {t.AdmittedBy}")
                    : !t.Paid && t.CheckId ? (St.PaymentDueAndCheckId, $"Payment due, and check the ID of {name}")
                    : !t.Paid ? (St.PaymentDue, "Payment due")
                    : t.CheckId ? (St.CheckID, $"Check the ID of {name}")
                    : (St.Success, $"<h2>Welcome</h2><p>{name}</p><p>{t.TicketType}</p>");
                if (s == St.Success) { t.Admitted = true; t.AdmittedBy = r.DeviceName ?? "batch"; t.AdmittedAt = DateTime.UtcNow; }
                return new
                {
                    t.Barcode, t.BillingName, t.Company, t.JobTitle, t.LicenceNumber, t.OrderItemId, t.Paid, t.ParticipantFirstName, t.ParticipantLastName,
                    ResponseStatus = s, ResponseStatusMessage = m, t.TicketId, t.TicketType, t.EventImageUrl, t.ShowId
                };
            }
            M("GET", T + "GetApplicationIdByDomain", (r, u) => db.Sites.FirstOrDefault(s => s.Domain == N(r.Domain))?.ApplicationId);
            M("GET", T + "ScanBarCode", (r, u) => Scan(r, r.Barcode));
            M("POST", T + "ScanBarCodeDetailV2", (r, u) => Scan(r, r.Barcode));
            M("POST", T + "BatchValidateTickets", (r, u) => r.Barcodes.Select(x => Scan(r, x)).ToList());
            M("GET", "api/v1/sites/SearchDomain", (r, u) => db.Sites.Select(s => s.Domain)
                .Where(d => !string.IsNullOrWhiteSpace(r.Keyword) && d.Contains(r.Keyword.Trim(), StringComparison.OrdinalIgnoreCase)).ToArray());
            app.MapPost("external/validations", async (HttpContext c) =>
            {
                var d = (await c.Request.ReadFormAsync()).ToDictionary(x => x.Key, x => x.Value.ToString());
                lock (db) db.Received.Add(d);
                Console.WriteLine("external: " + string.Join(", ", d.Select(x => x.Key + "=" + x.Value)));
                return Results.Ok();
            });
            M("GET", "external/validations", (r, u) => db.Received);

            M("GET", K + "GetSettings", (r, u) => db.Sites.FirstOrDefault(s => s.Domain == N(r.Site))?.Settings);
            M("GET", K + "GetGAEvents", (r, u) => Evs(r, 1).SelectMany(e => e.Times.Select(t => new
            { t.EventSectionTimeId, e.EventId, e.Title, t.DateTime, PriceStartFrom = e.Sections.Min(s => s.TicketPrice), e.ImagePathUrl, e.EventType })));
            M("GET", K + "GetOTEvents", (r, u) => Evs(r, 2).Select(e => new
            { e.EventId, e.Title, PriceStartFrom = e.Sections.Min(s => s.TicketPrice), e.ImagePathUrl, e.EventType, e.OpenTicketTransportLateMsg, e.PastCutOffTimeForTodayVehicle }));
            M("GET", K + "GetGAEventDetail", (r, u) =>
            {
                var (e, t) = db.Events.SelectMany(x => x.Times, (x, t) => (x, t)).FirstOrDefault(p => p.t.EventSectionTimeId == r.EventSectionTimeId);
                return e == null ? null : new
                {
                    t.EventSectionTimeId, e.EventId, e.Title, e.MobileDescription, t.DateTime, e.ImagePathUrl, e.EventType, Venue = (string)Venue(e.VenueId)?["Title"], e.VenueId,
                    QRCode = Img("event-" + e.EventId), Sections = e.Sections.Select(s => new { EventSectionId = s.Id, s.SectionTitle, s.TicketPrice, s.MaxTicketAllowed })
                };
            });
            M("GET", K + "GetOTEventDetail", (r, u) =>
            {
                var e = db.Events.FirstOrDefault(x => x.EventType == 2 && x.EventId == r.EventId);
                return e == null ? null : new
                {
                    e.EventId, e.Title, e.MobileDescription, e.ImagePathUrl, e.EventType, Venue = (string)Venue(e.VenueId)?["Title"], e.VenueId, QRCode = Img("event-" + e.EventId),
                    Sections = e.Sections.Select(s => new { OpenTicketSectionId = s.Id, s.SectionTitle, s.TicketPrice, s.MaxTicketAllowed }), e.PastCutOffTimeForTodayVehicle, e.OpenTicketTransportLateMsg
                };
            });
            M("GET", K + "GetVenue", (r, u) => Venue(r.VenueId));

            M("POST", K + "AddToCart", (r, u) =>
            {
                var site = ByKey(r);
                var e = db.Events.FirstOrDefault(x => x.EventType == r.EventType && x.Site == site?.Domain && x.Sections.Any(s => s.Id == r.EventInstanceId));
                var c = C(r);
                if (e == null || r.OrderIdentifier != null && c?.Site != site) return null;
                if (c == null) db.Carts.Add((c = new Cart { OrderIdentifier = Guid.NewGuid().ToString("N"), OrderNumber = "EE" + Id(), Site = site }).OrderIdentifier, c);
                var s = e.Sections.First(x => x.Id == r.EventInstanceId);
                var i = c.Items.FirstOrDefault(x => x.EventInstanceId == s.Id);
                if (i == null) c.Items.Add(i = new Item
                {
                    OrderItemId = Id(), EventInstanceId = s.Id, EventId = e.EventId, EventType = e.EventType, Title = e.Title + " - " + s.SectionTitle, ImageUrl = e.ImagePathUrl,
                    ItemPrice = Math.Max(0, s.TicketPrice - r.Discount), Max = s.MaxTicketAllowed, Fee = site.ServiceFee, Tax = site.TaxRate
                });
                i.Quantity = Math.Min(i.Quantity + r.Quantity, i.Max);
                return c;
            });
            M("GET", K + "GetShoppingCart", (r, u) => C(r));
            M("PUT", K + "UpdateCartItem", (r, u) =>
            {
                var c = C(r);
                var i = c?.Items.FirstOrDefault(x => x.OrderItemId == r.OrderItemId);
                if (i != null) i.Quantity = Math.Min(r.Quantity, i.Max);
                return c;
            });
            M("DELETE", K + "DeleteCartItem", (r, u) => { var c = C(r); c?.Items.RemoveAll(x => x.OrderItemId == r.OrderItemId); return c; });
            M("DELETE", K + "DeleteCart", (r, u) => r.OrderIdentifier != null && db.Carts.Remove(r.OrderIdentifier));
            // Checkout never charges anything: a known cart always gets a 402 decline and stays in
            // place, and an unknown one gets 404, so a paid order can't be reached through this
            // server.
            foreach (var p in new[] { "CheckoutByCCTrackData", "CheckoutByCCDetail" })
                M("POST", K + p, (r, u) => C(r) is Cart c
                    ? new { Success = false, ResponseCode = 402, ResponseReason = "Payment declined: the card was not charged", ShoppingCart = c }
                    : F(404, "Order not found"));

            M("GET", K + "GetQRCode", (r, u) => C(r) is Cart c ? Img("order-" + c.OrderNumber) : null);
            // Send and Deliver only write a line to the console; no email or text message leaves
            // the machine.
            bool Send(Cart c, string how, string to)
            {
                if (c == null) return false;
                Console.WriteLine($"{how}: to {to}: order {c.OrderNumber}, {c.Items.Sum(i => i.Quantity)} ticket(s), total {c.GrandTotal:0.00}, {Img("order-" + c.OrderNumber)}");
                return true;
            }
            M("POST", K + "SendEmail", (r, u) => Send(C(r), "email", r.Email));
            M("POST", K + "SendSMS", (r, u) => Send(C(r), "sms", r.Number));
            object Deliver(Rq r, Func<Site, bool> found, string what)
            {
                var s = ByKey(r);
                if (s == null) return BadKey;
                if (!found(s)) return F(404, what + " not found");
                Console.WriteLine($"send: {what} to " + $"{r.MobileNumber} {r.Email}".Trim());
                return Ok;
            }
            M("POST", K + "SendReceipt", (r, u) => Deliver(r, s => C(r)?.Site == s, "receipt of order " + C(r)?.OrderNumber));
            M("POST", K + "SendTourPass", (r, u) => Deliver(r, s => db.Passes.Any(p => p.Id == r.TourPassId && p.Site == s.Domain), "tour pass " + r.TourPassId));
            M("POST", K + "SendTourGroupList", (r, u) => Deliver(r, s => db.Groups.Any(g => g.TourGroupId == r.TourGroupId && g.Site == s), "list of tour group " + r.TourGroupId));

            M("POST", K + "BatchVerifyAdmit", (r, u) =>
            {
                var ts = r.TicketIds.Select(id => db.OpenTickets.FirstOrDefault(t => t.TicketId == id)).ToList();
                if (ts.Count == 0 || ts.Contains(null)) return F(404, "Unknown open ticket");
                if (ts.Any(t => t.Admitted) || ts.Distinct().Count() < ts.Count) return F(409, "Ticket already admitted");
                ts.ForEach(t => t.Admitted = true);
                var p = new Pass { Id = Id(), Site = ts[0].Site, EventId = ts[0].EventId, Count = ts.Count };
                db.Passes.Add(p);
                return new { Success = true, ResponseCode = 200, ResponseReason = "Admitted", TourPassId = p.Id, TourPassPrintUrl = $"{u}{K}PrintTourPass?ticketId={p.Id}" };
            });
            M("GET", K + "GetTourGroupsByStatus", (r, u) =>
            {
                var s = ByKey(r);
                DateTime.TryParseExact(r.DepartureDate, "MM/dd/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var day);
                return s == null ? BadKey : new
                {
                    Success = true, ResponseCode = 200, ResponseReason = "OK",
                    TourGroups = db.Groups.Where(g => g.Site == s && g.EventId == r.EventId && g.TourGroupStatus == r.TourGroupStatus && g.DepartureTime.Date == day)
                };
            });
            M("POST", K + "CreateTourGroup", (r, u) =>
            {
                var s = ByKey(r);
                if (s == null) return BadKey;
                if (!db.Events.Any(e => e.EventType == 2 && e.EventId == r.EventId && e.Site == s.Domain)) return F(404, "Event not found");
                var g = new Group { TourGroupId = Id(), TourGroupTitle = r.TourGroupTitle, DepartureTime = DateTime.UtcNow, Site = s, EventId = r.EventId };
                db.Groups.Add(g);
                return new { Success = true, ResponseCode = 200, ResponseReason = "OK", NewTourGroupId = g.TourGroupId };
            });
            M("POST", K + "AssignTourPassToTourGroup", (r, u) =>
            {
                var s = ByKey(r);
                if (s == null) return BadKey;
                var p = db.Passes.FirstOrDefault(x => x.Id == r.TourPassId && x.Site == s.Domain);
                var g = db.Groups.FirstOrDefault(x => x.TourGroupId == r.TourGroupId && x.Site == s);
                if (p == null || g == null) return F(404, "Tour pass or tour group not found");
                if (p.Group != 0) return F(409, "Tour pass already in a tour group");
                if (g.TourGroupStatus != 0) return F(409, "Tour group is not pending");
                p.Group = g.TourGroupId;
                g.PassengerCount += p.Count;
                return Ok;
            });
            M("POST", K + "ChangeTourGroupStatus", (r, u) =>
            {
                var s = ByKey(r);
                if (s == null) return BadKey;
                var g = db.Groups.FirstOrDefault(x => x.TourGroupId == r.TourGroupId && x.Site == s);
                if (g == null) return F(404, "Tour group not found");
                if (r.TourGroupStatus < g.TourGroupStatus) return F(400, "A tour group's status only moves forward");
                g.TourGroupStatus = r.TourGroupStatus;
                return Ok;
            });

            // The print request only writes a line to the console and always answers true; nothing
            // is printed.
            M("GET", "TicketPrinter.svc/Print", (r, u) => { Console.WriteLine($"printer: ticket {r.TicketId} {r.TicketUrl}"); return true; });
            return app;
        }
    }
}
