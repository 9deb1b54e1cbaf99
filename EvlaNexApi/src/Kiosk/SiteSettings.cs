/*
 * Per-site kiosk configuration returned by GetSiteSettingsAsync. It holds store labels and
 * messages, checkout requirements such as zip code and CVV, terms-and-conditions text, the event
 * tile size and a culture name.
 */
namespace EvlaNex.Api.Kiosk
{
	public class SiteSettings
	{
		public string StoreName { get; set; }

		public string OrderCompleteMessage { get; set; }

		public bool SmsEnabled { get; set; }

		public string EventsLabel { get; set; }

		public string OpenTicketsLabel { get; set; }

		public string HomeImageUrl { get; set; }

		public bool CheckoutZipcodeRequired { get; set; }

		public bool CheckoutCvvRequired { get; set; }

		public string BillingInfoMustMatchWarning { get; set; }

		public string OpenTicketTransportLateMsg { get; set; }

		public bool TocRequired { get; set; }

		public string TocText { get; set; }

		public string TocTitle { get; set; }

		public string TocPageTitle { get; set; }

		public EventTileSize EventTileSize { get; set; }

		public string Culture { get; set; }
	}
}
