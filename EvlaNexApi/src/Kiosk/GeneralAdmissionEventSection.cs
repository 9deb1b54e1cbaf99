/*
 * One priced section of a general admission event, with its ticket limit.
 */
namespace EvlaNex.Api.Kiosk
{
	public class GeneralAdmissionEventSection
	{
		public int EventSectionId { get; set; }

		public string SectionTitle { get; set; }

		public double TicketPrice { get; set; }

		public int MaxTicketAllowed { get; set; }
	}
}
