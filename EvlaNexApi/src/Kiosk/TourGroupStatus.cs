/*
 * Tour group stages; KioskApi sends them as their numbers 0, 1 and 2.
 */
namespace EvlaNex.Api.Kiosk
{
	public enum TourGroupStatus
	{
		Pending,
		ReadyForDeparture,
		Departed
	}
}
