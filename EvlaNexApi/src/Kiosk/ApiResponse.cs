/*
 * Status block shared by the kiosk response types that inherit it.
 */
namespace EvlaNex.Api.Kiosk
{
	public class ApiResponse
	{
		public bool Success { get; set; }

		public int ResponseCode { get; set; }

		public string ResponseReason { get; set; }
	}
}
