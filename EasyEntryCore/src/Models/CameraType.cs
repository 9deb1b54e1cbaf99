/*
 * Lists camera facings: back, front, or Unspecified for neither.
 */
namespace EasyEntry.Core.Models
{
	public enum CameraType
	{
		Back,
		Front,
		Unspecified
	}
}
