/*
 * Venue record returned by KioskApi.GetVenueDetails, whose id comes from an event detail's
 * VenueId. It holds the address, phone, QR code, hours and image.
 */
namespace EvlaNex.Api.Kiosk
{
	public class VenueDetails
	{
		public int VenueId { get; set; }

		public string Title { get; set; }

		public string StreetAddress { get; set; }

		public string City { get; set; }

		public string State { get; set; }

		public string ZipCode { get; set; }

		public string Country { get; set; }

		public string Phone { get; set; }

		public string QrCode { get; set; }

		public string OperationHours { get; set; }

		public string ImagePathUrl { get; set; }
	}
}
