/*
 * Result of a ticket scan as returned by the ticket endpoints; ResponseStatus gives the outcome as
 * one of the numeric codes below.
 */
namespace EvlaNex.Api.Ticket
{
	public class TicketValidation
	{
		public string Barcode { get; set; }

		public string BillingName { get; set; }

		public string Company { get; set; }

		public string JobTitle { get; set; }

		public string LicenceNumber { get; set; }

		public int OrderItemId { get; set; }

		public bool Paid { get; set; }

		public string ParticipantFirstName { get; set; }

		public string ParticipantLastName { get; set; }

		public TicketValidationStatus ResponseStatus { get; set; }

		public string ResponseStatusMessage { get; set; }

		public int TicketId { get; set; }

		public string TicketType { get; set; }

		public string EventImageUrl { get; set; }

		public int ShowId { get; set; }

		/// <summary>
		/// Nulls become empty strings, so the space is always there: "Ana" with null gives "Ana ",
		/// and two nulls give " ".
		/// </summary>
		public string ParticipantName => $"{ParticipantFirstName ?? string.Empty} {ParticipantLastName ?? string.Empty}";
	}

	/// <summary>
	/// Codes step by 100, so a JSON value of 300 deserializes to AlreadyAdmitted.
	/// </summary>
	public enum TicketValidationStatus
	{
		Success = 100,
		Expired = 200,
		AlreadyAdmitted = 300,
		NotFound = 400,
		PaymentDue = 500,
		CheckID = 600,
		PaymentDueAndCheckId = 700
	}
}
