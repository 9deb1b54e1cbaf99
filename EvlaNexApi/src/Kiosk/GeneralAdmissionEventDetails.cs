/*
 * Detail reply of GetGeneralAdmissionEventDetailsAsync. VenueId can be passed to GetVenueDetails,
 * and each entry in Sections carries its own price and MaxTicketAllowed limit.
 */
using System.Collections.Generic;

namespace EvlaNex.Api.Kiosk
{
	public class GeneralAdmissionEventDetails
	{
		public int EventSectionTimeId { get; set; }

		public int EventId { get; set; }

		public string Title { get; set; }

		public string MobileDescription { get; set; }

		public string DateTime { get; set; }

		public string ImagePathUrl { get; set; }

		public int EventType { get; set; }

		public string Venue { get; set; }

		public int VenueId { get; set; }

		public string QRCode { get; set; }

		public List<GeneralAdmissionEventSection> Sections { get; set; }
	}
}
