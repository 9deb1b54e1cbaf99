/*
 * One priced open ticket section with its ticket limit.
 */
namespace EvlaNex.Api.Kiosk
{
	public class OpenTicketEventSection
	{
		public int OpenTicketSectionId { get; set; }

		public string SectionTitle { get; set; }

		public double TicketPrice { get; set; }

		public int MaxTicketAllowed { get; set; }
	}
}
