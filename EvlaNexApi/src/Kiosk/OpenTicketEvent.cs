/*
 * List entry from GetOpenTicketEventsAsync. EventId is the key for GetOpenTicketEventDetailsAsync,
 * and the entry also carries the cut-off flag and its message.
 */
namespace EvlaNex.Api.Kiosk
{
	public class OpenTicketEvent
	{
		public int EventId { get; set; }

		public string Title { get; set; }

		public double PriceStartFrom { get; set; }

		public string ImagePathUrl { get; set; }

		public int EventType { get; set; }

		public string OpenTicketTransportLateMsg { get; set; }

		public bool PastCutOffTimeForTodayVehicle { get; set; }
	}
}
