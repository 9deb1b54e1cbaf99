/*
 * Client for the ticket endpoints under api/v1/tickets/. It looks up an application id by domain,
 * validates one barcode or a batch, and scans with device details. PostTicketValidation stands
 * apart: it forwards a validation result as form data to an outside URL on its own HttpClient.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using EvlaNex.Api.Ticket;
using Newtonsoft.Json;

namespace EvlaNex.Api
{

	public class TicketApi : BaseApiClient
	{
		public TicketApi(string domain = null) 
			: base(CreateBaseUrl(domain, "api/v1/tickets/"))
		{
		}

		public Task<string> GetApplicationIdByDomain(string domain)
		{
			return ExecuteGetRequest<string>("GetApplicationIdByDomain", new
			{
				domain
			});
		}

		public Task<TicketValidation[]> BatchValidateTicketsAsync(string[] barcodes, string applicationId)
		{
			return ExecutePostRequest<TicketValidation[]>(
				"BatchValidateTickets", 
				null,
				new
				{
					applicationId, barcodes
				});
		}

		public Task<TicketValidation> ValidateTicket(string applicationId, string barcode, string deviceName)
		{
			return ExecuteGetRequest<TicketValidation>("ScanBarCode", new
			{
				applicationId,
				barcode,
				deviceName
			});
		}

		public async Task PostTicketValidation(string externalValidationUrl, TicketValidation ticketValidation, string deviceName)
		{
			// The JSON round trip turns each property into a string entry keyed by property name,
			// ParticipantName included. OriginMachineName is not one of those names, so Add does
			// not collide.
			var obj = JsonConvert.DeserializeObject<Dictionary<string, string>>(JsonConvert.SerializeObject(ticketValidation));
			obj.Add("OriginMachineName", deviceName);

			var content = new FormUrlEncodedContent(obj);

			// No BaseAddress is set, so externalValidationUrl must be absolute.
			using var httpClient = new HttpClient();
			httpClient.DefaultRequestHeaders
				.Accept
				.Add(new MediaTypeWithQualityHeaderValue("application/x-www-form-urlencoded"));
			
			using var response = await httpClient.PostAsync(externalValidationUrl, content);
		}

		public Task<TicketValidation> ScanBarCodeDetail(
			string applicationId, 
			string barcode, 
			string deviceName,
			string manufacturer, 
			string model, 
			string operatingSystem)
		{
			// All scan and device values go in the body, and no query string is built.
			return ExecutePostRequest<TicketValidation>("ScanBarCodeDetailV2", null,
				new
				{
					applicationId,
					barcode,
					manufacturer,
					model,
					operatingSystem,
					deviceName
				});
		}
	}
}
