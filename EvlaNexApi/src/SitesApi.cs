/*
 * Domain search client that queries api/v1/sites/SearchDomain with a keyword and passes the
 * caller's cancellation token through.
 */
using System.Threading;
using System.Threading.Tasks;

namespace EvlaNex.Api
{
	public class SitesApi : BaseApiClient
	{
		public SitesApi(string domain = null) 
			: base(CreateBaseUrl(domain, "api/v1/sites/"))
		{
		}

		public Task<string[]> SearchDomain(string keyword, CancellationToken ct)
		{
			return ExecuteGetRequest<string[]>("SearchDomain", new
			{
				keyword
			}, ct);
		}
	}
}
