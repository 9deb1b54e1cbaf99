/*
 * Keeps the app's Settings under one key in a JSON-backed store. They are loaded lazily on the
 * first read, and the object last saved is cached.
 */
namespace EasyEntry.Core.Services
{
    public abstract class BaseSettingsService : JsonSettingsService, ISettingsService
    {
        private static readonly string SettingsKey = "settings";

        private Settings settings;

        public Settings Settings
        {
            get
            {
                if (settings == null)
                {
                    // Loading happens once, because later reads find the cached object. When
                    // nothing is stored, this gives a fresh Settings with its defaults.
                    LoadSettings();
                }
                return settings;
            }
            private set { settings = value; }
        }

        public Settings LoadSettings()
        {
            settings = GetValueOrDefault(SettingsKey, new Settings());

            return settings;
        }

        public void SaveSettings(Settings settings)
        {
            AddOrUpdateValue(SettingsKey, settings);
            Save();
            // Cached only after the write and Save succeed, so later reads return this object
            // without reloading.
            Settings = settings;
        }
    }
}
