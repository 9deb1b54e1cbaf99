/*
 * Tour group as listed by GetTourGroupsByStatus; DepartureTime is deserialized into a DateTime.
 */
using System;

namespace EvlaNex.Api.Kiosk
{
	public class TourGroup
	{
		public int TourGroupId { get; set; }

		public string TourGroupTitle { get; set; }

		public DateTime DepartureTime { get; set; }

		public int PassengerCount { get; set; }

		public TourGroupStatus TourGroupStatus { get; set; }
	}
}
