/*
 * Reply to CreateTourGroup, carrying the id of the new group.
 */
namespace EvlaNex.Api.Kiosk
{
	public class CreateTourGroupResponse : ApiResponse
	{
		public int NewTourGroupId { get; set; }
	}
}
