/*
 * Finishes saving settings handed over as a JSON string. It asks the server for the application id
 * of the entered domain, and only then persists the settings and opens the main screen. The view
 * model is busy from construction. An empty id or any exception shows a connection error naming
 * the domain, then closes this view model.
 */
using EasyEntry.Core.Services;
using MvvmCross.Platform;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;

namespace EasyEntry.Core.ViewModels
{
    public class SaveSettingsViewModel : BaseViewModel
    {
        public SaveSettingsViewModel()
        {
            IsBusy = true;
        }
        public void Init(string appSettingsStr)
        {
            var appSettings = JsonConvert.DeserializeObject<Settings>(appSettingsStr);

            SaveSettings(appSettings);
        }

        private async void SaveSettings(Settings appSettings)
        {
            var hasError = false;
            try
            {
                var appId = await TicketService.GetApplicationIdByDomain(appSettings.ServerUrl);

                // ApplicationId is filled in before saving, so the stored settings carry the id
                // that CustomAppStart checks on the next launch. The ticket service gets it too,
                // so scanning works at once.
                if (!string.IsNullOrWhiteSpace(appId))
                {
                    appSettings.ApplicationId = appId;
                    TicketService.ApplicationId = appId;
                    SettingsService.SaveSettings(appSettings);
                    ShowViewModel<MainViewModel>();
                }
                else
                {
                    hasError = true;
                }
            }
            catch (Exception ex)
            {
                Mvx.TaggedError("EasyEntry", ex.ToString());

                hasError = true;
            }

            if (hasError)
            {
                await ShowError(appSettings.ServerUrl);
                Close(this);
            }
        }

        private async Task ShowError(string domain)
        {
            var message = string.Format(this["ErrorServerConnectFormatText"], domain);
            await UserInteraction.AlertAsync(message, string.Empty, "OK");
        }
    }
}
