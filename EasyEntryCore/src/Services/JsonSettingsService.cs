using Newtonsoft.Json;

namespace EasyEntry.Core.Services
{
    public abstract class JsonSettingsService
    {
        public abstract void Save();

        protected abstract string GetValue(string key);

        protected abstract void AddOrUpdateValue(string key, string value);

        /// <summary>
        /// Updates or adds the value.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="value">Value.</param>
        public void AddOrUpdateValue(string key, object value)
        {
            var valueJsonString = JsonConvert.SerializeObject(value);

            AddOrUpdateValue(key, valueJsonString);
        }

        /// <summary>
        /// Gets the value or default.
        /// </summary>
        /// <returns>The or default value.</returns>
        /// <param name="key">Key.</param>
        /// <param name="defaultValue">Default value.</param>
        public T GetValueOrDefault<T>(string key, T defaultValue = default(T))
        {
            T result;

            var valueJsonString = GetValue(key);

            if (valueJsonString != null)
            {
                result = JsonConvert.DeserializeObject<T>(valueJsonString);
            }
            else
            {
                result = defaultValue;
            }

            return result;
        }
    }
}
