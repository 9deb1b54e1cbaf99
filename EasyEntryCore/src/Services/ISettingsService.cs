/*
 * Settings store contract: a current Settings property, plus load and save.
 */
namespace EasyEntry.Core.Services
{
	public interface ISettingsService
	{
		Settings Settings { get; }

		Settings LoadSettings();

		void SaveSettings(Settings settings);
	}
}
