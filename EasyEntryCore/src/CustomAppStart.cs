/*
 * Chooses the first screen. With no stored application id, the settings screen opens so that one
 * can be obtained. Otherwise the id is copied into the ticket service and the main screen opens.
 */
using EasyEntry.Core.Services;
using EasyEntry.Core.ViewModels;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;

namespace EasyEntry.Core
{
    public class CustomAppStart : MvxNavigatingObject, IMvxAppStart
    {
        public void Start(object hint = null)
        {
            var settingsSvc = Mvx.Resolve<ISettingsService>();

            if (string.IsNullOrWhiteSpace(settingsSvc.Settings.ApplicationId))
            {
                ShowViewModel<SettingsViewModel>();
                return;
            }

            // The ticket service keeps its own copy of the id, so it is set here before any ticket
            // call can use it.
            Mvx.Resolve<ITicketService>().ApplicationId = settingsSvc.Settings.ApplicationId;
            ShowViewModel<MainViewModel>();
        }
    }
}
