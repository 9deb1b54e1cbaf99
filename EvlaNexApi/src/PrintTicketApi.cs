/*
 * Client for the ticket printer service. PrintAsync sends a ticket id and a URL as query values to
 * TicketPrinter.svc/Print and reads a boolean reply.
 */
using System.Threading.Tasks;

namespace EvlaNex.Api
{
	public class PrintTicketApi : BaseApiClient
	{
		public PrintTicketApi(string domain)
			: base(CreateBaseUrl(domain, "TicketPrinter.svc/"))
		{
		}

		public Task<bool> PrintAsync(string ticketId, string ticketUrl)
		{
			return ExecuteGetRequest<bool>("Print", new
			{
				ticketId,
				ticketUrl
			});
		}
	}
}
