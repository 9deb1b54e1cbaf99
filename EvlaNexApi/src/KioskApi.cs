/*
 * Typed client for the kiosk endpoints under api/v1/kiosk/. Each method names an endpoint and
 * packs its arguments into anonymous objects: the first becomes the query string and the second
 * the JSON body, both handled by BaseApiClient. Calls about one order are tied together by the
 * orderIdentifier that Cart replies carry, and tour calls by tourGroupId and tourPassId.
 * GetPrintTicketUrl and GetPrintTourGroupUrl only build an address and send nothing.
 */
namespace EvlaNex.Api
{
	using System;
	using System.Collections.Generic;
	using System.Threading.Tasks;
	using Kiosk;

	public class KioskApi : BaseApiClient
	{
		/// <summary>
		/// A null or blank domain falls back to BaseApiClient.ProductionSite.
		/// </summary>
		public KioskApi(string domain = null)
			: base(CreateBaseUrl(domain, "api/v1/kiosk/"))
		{
		}

		public Task<SiteSettings> GetSiteSettingsAsync(string site)
		{
			site = site.Replace("http://", string.Empty);
			site = site.Replace("https://", string.Empty);
			return ExecuteGetRequest<SiteSettings>("GetSettings", new
			{
				site
			});
		}

		public Task<IEnumerable<GeneralAdmissionEvent>> GetGeneralAdmissionEventsAsync(string site)
		{
			site = site.Replace("http://", string.Empty);
			site = site.Replace("https://", string.Empty);
			return ExecuteGetRequest<IEnumerable<GeneralAdmissionEvent>>("GetGAEvents", new
			{
				site
			});
		}

		public Task<IEnumerable<OpenTicketEvent>> GetOpenTicketEventsAsync(string site)
		{
			site = site.Replace("http://", string.Empty);
			site = site.Replace("https://", string.Empty);
			return ExecuteGetRequest<IEnumerable<OpenTicketEvent>>("GetOTEvents", new
			{
				site
			});
		}

		public Task<GeneralAdmissionEventDetails> GetGeneralAdmissionEventDetailsAsync(int eventSectionTimeId)
		{
			return ExecuteGetRequest<GeneralAdmissionEventDetails>("GetGAEventDetail", new
			{
				eventSectionTimeId
			});
		}

		public Task<OpenTicketEventDetails> GetOpenTicketEventDetailsAsync(int eventId)
		{
			return ExecuteGetRequest<OpenTicketEventDetails>("GetOTEventDetail", new
			{
				eventId
			});
		}

		public Task<VenueDetails> GetVenueDetails(int venueId)
		{
			return ExecuteGetRequest<VenueDetails>("GetVenue", new
			{
				venueId
			});
		}

		public Task<Cart> AddToCartAsync(
			string apiKey, 
			string applicationId, 
			int eventInstanceId, 
			int quantity, 
			int eventType, 
			double discount, 
			string orderIdentifier = null)
		{
			// orderIdentifier goes in the query string and the item fields go in the JSON body.
			// When orderIdentifier is null the query still carries an empty "orderIdentifier=".
			// Later cart calls take the returned Cart's OrderIdentifier.
			return ExecutePostRequest<Cart>(
				"AddToCart",
				new 
				{
					orderIdentifier
				}, 
				new 
				{
					apiKey, applicationId, eventInstanceId, quantity, eventType, discount
				});
		}

		public Task<Cart> ViewCartAsync(string orderIdentifier)
		{
			return ExecuteGetRequest<Cart>("GetShoppingCart", new
			{
				orderIdentifier
			});
		}

		public Task<Cart> UpdateCartItemQuantityAsync(string orderIdentifier, int orderItemId, int quantity)
		{
			// The order goes in the query string; the line and its new quantity go in the body as
			// { orderItemId, quantity }.
			return ExecutePutRequest<Cart>("UpdateCartItem", new
			{
				orderIdentifier
			}, new 
			{
				orderItemId, quantity
			});
		}

		public Task<Cart> DeleteCartItemAsync(string orderIdentifier, int orderItemId)
		{
			// DELETE sends no body, so both keys go in the query string, as in
			// "DeleteCartItem?orderIdentifier=abc&orderItemId=7".
			return ExecuteDeleteRequest<Cart>("DeleteCartItem", new 
			{
				orderIdentifier, orderItemId
			});
		}

		public Task<bool> DeleteCartAsync(string orderIdentifier)
		{
			return ExecuteDeleteRequest<bool>("DeleteCart", new 
			{
				orderIdentifier
			});
		}

		public Task<CheckoutResponse> CheckoutByCCTrackDataAsync(string orderIdentifier, string trackData, string cvv, string zipCode)
		{
			// Track data, CVV and zip code go in the JSON body rather than the URL, and only the
			// order is named in the query. CheckoutByCCDetailsAsync below splits its values the
			// same way.
			return ExecutePostRequest<CheckoutResponse>(
				"CheckoutByCCTrackData", 
				new 
				{
					orderIdentifier
				}, 
				new 
				{
					trackData, cvv, zipCode
				});
		}

		public Task<CheckoutResponse> CheckoutByCCDetailsAsync(string orderIdentifier, string ccNumber, string expiryMonth, string expiryYear, string cvv, string zipCode)
		{
			return ExecutePostRequest<CheckoutResponse>(
				"CheckoutByCCDetail",
				new 
				{
					orderIdentifier
				},
				new 
				{
					ccNumber, expiryMonth, expiryYear, cvv, zipCode
				});
		}

		public Task<string> GetOrderQRCodeImageUrl(string orderIdentifier)
		{
			// The reply must be a JSON string, which is deserialized to its text.
			return ExecuteGetRequest<string>("GetQRCode", new 
			{
				orderIdentifier
			});
		}

		public Task<bool> SendOrderByEmailAsync(string orderIdentifier, string email)
		{
			// The reply is read as a JSON boolean. The order goes in the query and the address in
			// the body, and SendOrderBySMSAsync below does the same with a number.
			return ExecutePostRequest<bool>(
				"SendEmail", 
				new 
				{
					orderIdentifier
				}, new 
				{
					email
				});
		}

		public Task<bool> SendOrderBySMSAsync(string orderIdentifier, string number)
		{
			return ExecutePostRequest<bool>(
				"SendSMS",
				new
				{
					orderIdentifier
				}, 
				new
				{
					number
				});
		}

		public Task<BatchVerifyAdmitResponse> BatchVerifyAdmit(int[] ticketIds)
		{
			// With no query object the URL is just "BatchVerifyAdmit", and the ids go in the body
			// as { ticketIds: [...] }.
			return ExecutePostRequest<BatchVerifyAdmitResponse>("BatchVerifyAdmit", null, new
			{
				ticketIds
			});
		}

		public string GetPrintTicketUrl(string ticketId)
		{
			// Builds the absolute address without sending anything. Ticket "12" becomes the kiosk
			// base URL followed by "PrintTourPass?ticketId=12", with the id URL-encoded.
			var parametersUrl = CreateRequestUrl("PrintTourPass", new
			{
				ticketId
			});

			return new Uri(BaseUrl, parametersUrl).ToString();
		}

		public Task<GetTourGroupsByStatusResponse> GetTourGroupsByStatus(
			string apiKey, 
			string applicationId, 
			int eventId, 
			Kiosk.TourGroupStatus tourGroupStatus)
		{
			// Query values pass through ToString, so the status is cast to send
			// "tourGroupStatus=1" rather than "ReadyForDeparture". departureDate is today's UTC
			// date, so near midnight it can differ from the local date.
			return ExecuteGetRequest<GetTourGroupsByStatusResponse>("GetTourGroupsByStatus", new
			{
				apiKey,
				applicationId,
				eventId,
				tourGroupStatus = (int)tourGroupStatus,
				departureDate = DateTime.UtcNow.ToString("MM/dd/yyyy")
			});
		}

		public string GetPrintTourGroupUrl(string apiKey, string applicationId, int tourGroupId)
		{
			// As in GetPrintTicketUrl, only an address is built, and apiKey and applicationId end
			// up in its query string.
			var parametersUrl = CreateRequestUrl("PrintTourGroup", new 
			{
				apiKey,
				applicationId,
				tourGroupId
			});

			return new Uri(BaseUrl, parametersUrl).ToString();
		}

		public Task<CreateTourGroupResponse> CreateTourGroup(
			string apiKey, 
			string applicationId, 
			int eventId,
			string tourGroupTitle)
		{
			// A null query object leaves the URL as the bare endpoint name, and every value
			// travels in the JSON body.
			return ExecutePostRequest<CreateTourGroupResponse>(
				"CreateTourGroup", 
				null, 
				new
				{
					apiKey,
					applicationId,
					eventId,
					tourGroupTitle
				});
		}

		public Task<ApiResponse> AssignTourPassToTourGroup(
			string apiKey, 
			string applicationId, 
			int tourPassId, 
			int tourGroupId)
		{
			return ExecutePostRequest<ApiResponse>(
				"AssignTourPassToTourGroup",
				null,
				new
				{
					apiKey,
					applicationId,
					tourPassId,
					tourGroupId
				});
		}

		public Task<ApiResponse> ChangeTourGroupStatus(
			string apiKey,
			string applicationId,
			int tourGroupId,
			Kiosk.TourGroupStatus tourGroupStatus)
		{
			// The cast sends the status as its number in the body (Departed is 2), matching
			// GetTourGroupsByStatus.
			return ExecutePostRequest<ApiResponse>(
				"ChangeTourGroupStatus",
				null,
				new
				{
					apiKey,
					applicationId,
					tourGroupId,
					tourGroupStatus = (int)tourGroupStatus
				});
		}

		public Task<ApiResponse> SendReceipt(
			string apiKey,
			string applicationId,
			string orderIdentifier,
			string mobileNumber,
			string email)
		{
			// Unlike SendOrderByEmailAsync and SendOrderBySMSAsync, this puts the order and
			// credentials in the body and accepts a number and an email together. It returns an
			// ApiResponse instead of a bare bool.
			return ExecutePostRequest<ApiResponse>(
				"SendReceipt",
				null,
				new
				{
					apiKey,
					applicationId,
					orderIdentifier,
					mobileNumber,
					email
				});
		}

		public Task<ApiResponse> SendTourPass(
			string apiKey,
			string applicationId,
			int tourPassId,
			string mobileNumber,
			string email)
		{
			return ExecutePostRequest<ApiResponse>(
				"SendTourPass",
				null,
				new
				{
					apiKey,
					applicationId,
					tourPassId,
					mobileNumber,
					email
				});
		}

		public Task<ApiResponse> SendTourGroupList(
			string apiKey,
			string applicationId,
			int tourGroupId,
			string mobileNumber,
			string email)
		{
			return ExecutePostRequest<ApiResponse>(
				"SendTourGroupList",
				null,
				new
				{
					apiKey,
					applicationId,
					tourGroupId,
					mobileNumber,
					email
				});
		}
	}
}
