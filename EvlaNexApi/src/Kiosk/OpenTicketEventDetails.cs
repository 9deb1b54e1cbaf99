/*
 * Detail reply of GetOpenTicketEventDetailsAsync. Unlike the general admission detail it carries
 * no date, its sections are keyed by OpenTicketSectionId, and it repeats the list entry's cut-off
 * flag and late message.
 */
using System.Collections.Generic;

namespace EvlaNex.Api.Kiosk
{
	public class OpenTicketEventDetails
	{
		public int EventId { get; set; }

		public string Title { get; set; }

		public string MobileDescription { get; set; }

		public string ImagePathUrl { get; set; }

		public int EventType { get; set; }

		public string Venue { get; set; }

		public int VenueId { get; set; }

		public string QRCode { get; set; }

		public List<OpenTicketEventSection> Sections { get; set; }

		public bool PastCutOffTimeForTodayVehicle { get; set; }

		public string OpenTicketTransportLateMsg { get; set; }
	}
}
