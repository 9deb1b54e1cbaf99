/*
 * Holds the user-editable configuration. The settings service stores it as JSON, and
 * SettingsViewModel passes it between screens as a JSON string.
 */
using System;

namespace EasyEntry.Core
{
    public class Settings
    {
        /// <summary>
        /// Gets or sets the version number
        /// </summary>
        public string Version { get; set; }
        public string ServerUrl { get; set; }
        public string ApplicationId { get; set; }
        public string ExternalValidationUrl { get; set; }
        public bool ShowAdvancedOptions { get; set; }
        public string DeviceName { get; set; }
        public string Camera { get; set; }
        public bool DisplayScanResultUntilTap { get; set; }

        public Settings()
        {
            Version = "1.0";
            // A null camera id makes SettingsViewModel pick the best available camera when it
            // loads.
            Camera = null;
        }
    }
}
