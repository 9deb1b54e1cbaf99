/*
 * Ticket service contract: looks up an application id by domain, searches domains by keyword, and
 * validates barcodes into TicketValidation results.
 */
using System.Threading;
using System.Threading.Tasks;
using EvlaNex.Api.Ticket;

namespace EasyEntry.Core.Services
{
	public interface ITicketService
	{
		string ApplicationId { get; set; }

		Task<string> GetApplicationIdByDomain(string domain);

		Task<TicketValidation> ValidateTicket(string barcode, string deviceName);

		Task PostTicketValidation(TicketValidation ticketValidation);

		Task<string[]> SearchDomain(string keyword, CancellationToken ct);

		/// <summary>
		/// Takes manufacturer, model and operating system beyond what ValidateTicket gets.
		/// </summary>
		Task<TicketValidation> ScanBarCodeDetail(string barcode, string deviceName, string manufacturer, string model, string operatingSystem);
	}
}
