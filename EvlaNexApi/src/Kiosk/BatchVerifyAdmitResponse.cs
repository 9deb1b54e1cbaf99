/*
 * Reply to BatchVerifyAdmit, adding a tour pass id and print URL.
 */
namespace EvlaNex.Api.Kiosk
{
	public class BatchVerifyAdmitResponse : ApiResponse
	{
		public int TourPassId { get; set; }

		public string TourPassPrintUrl { get; set; }
	}
}
