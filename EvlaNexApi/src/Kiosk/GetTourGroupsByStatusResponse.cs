/*
 * Reply to GetTourGroupsByStatus: the status fields plus the matching groups.
 */
namespace EvlaNex.Api.Kiosk
{
	public class GetTourGroupsByStatusResponse : ApiResponse
	{
		public TourGroup[] TourGroups { get; set; }
	}
}
