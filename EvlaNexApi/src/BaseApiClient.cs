/*
 * Shared HTTP plumbing for the API clients. A subclass fixes its base URL through CreateBaseUrl,
 * and each endpoint method calls one of the Execute*Request helpers with an endpoint name and an
 * anonymous query object; PUT and POST calls also pass a body object. ExecuteRequest builds the
 * query string with CreateRequestUrl and sends the call on a new HttpClient rooted at BaseUrl. It
 * then deserializes the JSON reply into T.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace EvlaNex.Api
{
	public abstract class BaseApiClient
	{
		/// <summary>
		/// Read once when the type is initialized. The environment variable overrides the default
		/// host, and CreateBaseUrl uses this value whenever no domain is given.
		/// </summary>
		public static readonly string ProductionSite = Environment.GetEnvironmentVariable("EVLANEX_API_SITE") ?? "https://developerapi.ticketing.example";
		public static readonly string TestingSite = "https://developerapi-testing.ticketing.example";

		protected readonly Uri BaseUrl;

		public BaseApiClient(Uri baseUrl)
		{
			BaseUrl = baseUrl;
		}

		/// <summary>
		/// A null, empty or blank domain falls back to ProductionSite, and a domain that is not
		/// absolute makes the Uri constructor throw. The relativeUrl arguments end in '/', so
		/// endpoint names resolve beneath them: a blank domain plus "api/v1/kiosk/" gives the
		/// production host followed by /api/v1/kiosk/.
		/// </summary>
		protected static Uri CreateBaseUrl(string domain, string relativeUrl)
		{
			if(string.IsNullOrWhiteSpace(domain))
			{
				domain = ProductionSite;
			}

			return new Uri(new Uri(domain, UriKind.Absolute), relativeUrl);
		}

		protected Task<T> ExecuteGetRequest<T>(string url, object parameters, CancellationToken? ct = null)
		{
			return ExecuteRequest<T>(url, RequestMethod.Get, parameters, null, ct);
		}

		protected Task<T> ExecutePutRequest<T>(string url, object parameters, object data, CancellationToken? ct = null)
		{
			return ExecuteRequest<T>(url, RequestMethod.Put, parameters, data, ct);
		}

		protected Task<T> ExecutePostRequest<T>(string url, object parameters, object data, CancellationToken? ct = null)
		{
			return ExecuteRequest<T>(url, RequestMethod.Post, parameters, data, ct);
		}

		protected Task<T> ExecuteDeleteRequest<T>(string url, object parameters, CancellationToken? ct = null)
		{
			return ExecuteRequest<T>(url, RequestMethod.Delete, parameters, null, ct);
		}

		protected async Task<T> ExecuteRequest<T>(
			string url, 
			RequestMethod requestMethod, 
			object parameters, 
			object data,
			CancellationToken? ct)
		{
			// A default token can never be cancelled, so a call without a token runs to
			// completion.
			if(!ct.HasValue)
			{
				ct = new CancellationToken();
			}

			url = CreateRequestUrl(url, parameters);

			using var httpClient = new HttpClient
			{
				BaseAddress = BaseUrl,
			};
			httpClient.DefaultRequestHeaders
				.Accept
				.Add(new MediaTypeWithQualityHeaderValue("application/json"));

			HttpContent httpContent = null;

			if(data != null)
			{
				httpContent = new StringContent(JsonConvert.SerializeObject(data), Encoding.UTF8, "application/json");
			}

			HttpResponseMessage response = null;

			switch(requestMethod)
			{
				case RequestMethod.Get:
					response = await httpClient.GetAsync(url, ct.Value);
					break;
				case RequestMethod.Put:
					response = await httpClient.PutAsync(url, httpContent, ct.Value);
					break;
				case RequestMethod.Post:
					response = await httpClient.PostAsync(url, httpContent, ct.Value);
					break;
				case RequestMethod.Delete:
					response = await httpClient.DeleteAsync(url, ct.Value);
					break;
				default:
					throw new ArgumentOutOfRangeException(
						nameof(requestMethod), 
						"requestMethod needs to be either Get, Put, Post or Delete");
			}

			// If cancellation arrives after the reply, the reply is dropped rather than
			// deserialized.
			ct.Value.ThrowIfCancellationRequested();

			using (response)
			{
				return JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync());
			}
		}

		/// <summary>
		/// Appends each property of the parameters object as name=value, URL-encoding both parts,
		/// joining pairs with '&amp;' and following the order reflection returns. A null value
		/// leaves "name=", and a null or property-less object returns url unchanged. Example:
		/// "DeleteCartItem" with { orderIdentifier = "a b", orderItemId = 5 } gives
		/// "DeleteCartItem?orderIdentifier=a+b&amp;orderItemId=5".
		/// </summary>
		protected string CreateRequestUrl(string url, object parameters)
		{
			var sb = new StringBuilder();

			if(parameters != null)
			{
				var typeInfo = parameters.GetType();

				foreach(var prop in typeInfo.GetRuntimeProperties())
				{
					var paramName = prop.Name;
					var paramValue = prop.GetValue(parameters);

					if(sb.Length > 0)
					{
						sb.Append('&');
					}

					sb.Append(WebUtility.UrlEncode(paramName));
					sb.Append('=');
					if(paramValue != null)
					{
						sb.Append(WebUtility.UrlEncode(paramValue.ToString()));
					}
				}
			}

			var parametersUrl = sb.ToString();

			if(!string.IsNullOrWhiteSpace(parametersUrl))
			{
				url = $"{url}?{parametersUrl}";
			}

			return url;
		}

		protected enum RequestMethod
		{
			Get,
			Put,
			Post,
			Delete
		}
	}
}
