/*
 * Platform contract for playing a sound picked by its string name.
 */
namespace EasyEntry.Core.Services
{
	public interface IMediaService
	{
		void PlaySound(string name);
	}
}
