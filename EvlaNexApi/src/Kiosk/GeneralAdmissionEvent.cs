/*
 * List entry from GetGeneralAdmissionEventsAsync. Its EventSectionTimeId is the key
 * GetGeneralAdmissionEventDetailsAsync expects, and DateTime stays as the server's text.
 */
using System;

namespace EvlaNex.Api.Kiosk
{
	public class GeneralAdmissionEvent
	{
		public int EventSectionTimeId { get; set; }

		public int EventId { get; set; }

		public string Title { get; set; }

		public string DateTime { get; set; }

		public double PriceStartFrom { get; set; }

		public string ImagePathUrl { get; set; }

		public int EventType { get; set; }
	}
}
