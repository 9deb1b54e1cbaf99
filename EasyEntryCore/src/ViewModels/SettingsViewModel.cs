/*
 * Backs the settings screen. The constructor fills the camera list and copies the stored settings
 * into the bound properties. Saving validates and trims the text fields, then sends a new Settings
 * object as JSON to SaveSettingsViewModel, which resolves the application id and persists it.
 * Validation messages land in ValidationError, and any edit of either URL clears it.
 * SelectedCamera and SelectedCameraIndex mirror each other, so a view can bind to either one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Core.ViewModels;
using EasyEntry.Core.Services;
using System.Linq.Expressions;
using EasyEntry.Core.Models;
using Newtonsoft.Json;

namespace EasyEntry.Core.ViewModels
{
    public class SettingsViewModel : BaseViewModel
    {
        public string Version
        {
            // Prefixes the platform version with v, so a version of 2.3 shows as "v2.3".
            get { return string.Format("v{0}", PlatformService.Version); }
        }

        private string serverUrl;
        public string ServerUrl
        {
            get
            {
                return serverUrl;
            }
            set
            {
                if (serverUrl != value)
                {
                    serverUrl = value;
                    RaisePropertyChanged(() => ServerUrl);
                    // Editing a URL clears the shown error, so a message about the old value does
                    // not stay on screen.
                    ValidationError = null;
                }
            }
        }

        private string externalValidationUrl;
        public string ExternalValidationUrl
        {
            get
            {
                return externalValidationUrl;
            }
            set
            {
                if (externalValidationUrl != value)
                {
                    externalValidationUrl = value;
                    RaisePropertyChanged(() => ExternalValidationUrl);
                    ValidationError = null;
                }
            }
        }

        public string validationError;

        public string ValidationError
        {
            get
            {
                return validationError;
            }
            private set
            {
                validationError = value;
                RaisePropertyChanged(() => ValidationError);
            }
        }

        public bool showAdvancedOptions;

        public bool ShowAdvancedOptions
        {
            get
            {
                return showAdvancedOptions;
            }
            set
            {
                if (showAdvancedOptions != value)
                {
                    showAdvancedOptions = value;
                    RaisePropertyChanged(() => ShowAdvancedOptions);
                }
            }
        }

        public bool displayScanResultUntilTap;

        public bool DisplayScanResultUntilTap
        {
            get
            {
                return displayScanResultUntilTap;
            }
            set
            {
                if (displayScanResultUntilTap != value)
                {
                    displayScanResultUntilTap = value;
                    RaisePropertyChanged(() => DisplayScanResultUntilTap);
                }
            }
        }

        public string deviceName;

        public string DeviceName
        {
            get
            {
                return deviceName;
            }
            set
            {
                if (deviceName != value)
                {
                    deviceName = value;
                    RaisePropertyChanged(() => DeviceName);
                }
            }
        }

        public IEnumerable<Camera> Cameras { get; private set; }

        private Camera _selectedCamera;
        public Camera SelectedCamera
        {
            get
            {
                return _selectedCamera;
            }
            set
            {
                if (_selectedCamera != value)
                {
                    _selectedCamera = value;
                    // Keeps the index in step with the chosen camera. The equality checks in both
                    // setters stop the two properties from updating each other without end. This
                    // line needs Cameras to be a list for IndexOf.
                    SelectedCameraIndex = (Cameras as IList<Camera>).IndexOf(value);
                    RaisePropertyChanged(() => SelectedCamera);
                }
            }
        }

        int _selectedCameraIndex = -1;
        public int SelectedCameraIndex
        {
            get
            {
                return _selectedCameraIndex;
            }
            set
            {
                if (_selectedCameraIndex != value)
                {
                    _selectedCameraIndex = value;
                    // Setting an index picks the camera at that position. For example, 1 selects
                    // the second camera, whose setter writes 1 back to this index; that value is
                    // equal, so it stops there.
                    SelectedCamera = Cameras.ElementAt(value);
                    RaisePropertyChanged(() => SelectedCameraIndex);
                }
            }
        }

        public MvxCommand SaveCommand
        {
            get
            {
                // Each read builds a new command. Validation runs only when the command executes,
                // not as a can-execute check.
                return new MvxCommand(() => SaveSettings());
            }
        }

        public MvxCommand NavigateBackCommand
        {
            get
            {
                return new MvxCommand(() => Close(this));
            }
        }

        public SettingsViewModel()
        {
            // Cameras must be filled before LoadSettings, because loading checks the stored camera
            // id against them.
            Cameras = PlatformService.GetCameras();
            LoadSettings();
        }

        public bool CanSaveCommandExecute()
        {
            // Runs the full validation, which also trims the text fields and writes them back.
            string message;
            return AreSettingsValid(out message);
        }

        private void LoadSettings()
        {
            var settings = SettingsService.LoadSettings();

            if (settings != null)
            {
                // The URL fields are written straight to their backing fields. Loading them
                // therefore raises no change notification and does not touch ValidationError.
                serverUrl = settings.ServerUrl;
                externalValidationUrl = settings.ExternalValidationUrl;
                ShowAdvancedOptions = settings.ShowAdvancedOptions;
                // A missing stored name falls back to the computed device name.
                DeviceName = settings.DeviceName ?? PlatformService.GetDeviceNameComputed();
                
                // A stored camera id that is blank or not among the current cameras is replaced by
                // the best camera. For example, an id saved for a camera the device no longer
                // lists gets replaced.
                if (string.IsNullOrWhiteSpace(settings.Camera) || !Cameras.Any(c => c.Id == settings.Camera))
                {
                    settings.Camera = PlatformService.GetBestCameraId();
                }

                SelectedCamera = Cameras.FirstOrDefault(c => c.Id == settings.Camera);

                DisplayScanResultUntilTap = settings.DisplayScanResultUntilTap;
            }
        }

        private void SaveSettings()
        {
            string message;
            if (AreSettingsValid(out message))
            {
                // ApplicationId is left unset here because SaveSettingsViewModel fills it after
                // asking the server. Version takes the constructor default.
                var settings = new Settings
                {
                    ServerUrl = this.ServerUrl,
                    ShowAdvancedOptions = this.ShowAdvancedOptions,
                    ExternalValidationUrl = this.ExternalValidationUrl,
                    DeviceName = this.DeviceName ?? PlatformService.GetDeviceNameComputed(),
                    Camera = this.SelectedCamera.Id,
                    DisplayScanResultUntilTap = DisplayScanResultUntilTap,
                };

                // The parameter name appSettingsStr must match SaveSettingsViewModel.Init, which
                // deserializes this JSON back into Settings.
                ShowViewModel<SaveSettingsViewModel>(new { appSettingsStr = JsonConvert.SerializeObject(settings) });
            }
            else
            {
                // Shows the first rule that failed. The values remain as trimmed by the
                // validation.
                ValidationError = message;
            }
        }
        
        /// <summary>
        /// Trims each text field first, writing it back through its setter so the view shows the
        /// trimmed value. For example, "  abc " becomes "abc" and a whitespace-only field becomes
        /// null. The server field is required. The external URL is optional, but when given it must
        /// parse as an absolute URI.
        /// </summary>
        public bool AreSettingsValid(out string message)
        {
            message = null;

            this.ServerUrl = this.ServerUrl.TrimToNullSafe();
            this.ExternalValidationUrl = this.ExternalValidationUrl.TrimToNullSafe();
            this.DeviceName = this.DeviceName.TrimToNullSafe();

            if (string.IsNullOrWhiteSpace(this.ServerUrl))
            {
                message = this["EnterValidEvlaNexDomainText"];
                return false;
            }

            if (!string.IsNullOrWhiteSpace(this.ExternalValidationUrl) && !IsValidUrl(this.ExternalValidationUrl))
            {
                message = this["EnterValidExternalUrlText"];
                return false;
            }

            return true;
        }

        private async void ShowError(string domain)
        {
            var message = string.Format(this["ErrorServerConnectFormatText"], domain);
            await UserInteraction.AlertAsync(message, string.Empty, "OK");
        }

        private static bool IsValidUrl(string url)
        {
            // Accepts only strings that parse as an absolute URI; a relative path with no scheme
            // is rejected.
            return Uri.TryCreate(url, UriKind.Absolute, out _);
        }
    }
}
