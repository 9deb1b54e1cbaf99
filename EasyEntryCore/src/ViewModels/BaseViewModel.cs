/*
 * Common base for the app's view models. It resolves each shared service from the MvvmCross
 * container on every access, exposes localized strings through an indexer, and tracks a busy flag
 * that raises change notifications.
 */
using Chance.MvvmCross.Plugins.UserInteraction;
using EasyEntry.Core.Properties;
using EasyEntry.Core.Services;
using EShyMedia.MvvmCross.Plugins.DeviceInfo;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;

namespace EasyEntry.Core.ViewModels
{
    public class BaseViewModel : MvxViewModel
    {
        public ISettingsService SettingsService
        {
            get
            {
                // None of these service properties caches a reference; each read asks the
                // container again.
                return Mvx.Resolve<ISettingsService>();
            }
        }

        public IUserInteraction UserInteraction
        {
            get
            {
                return Mvx.Resolve<IUserInteraction>();
            }
        }

        public IMediaService MediaService
        {
            get
            {
                return Mvx.Resolve<IMediaService>();
            }
        }

        public ITicketService TicketService
        {
            get
            {
                return Mvx.Resolve<ITicketService>();
            }
        }

        public IPlatformService PlatformService
        {
            get
            {
                return Mvx.Resolve<IPlatformService>();
            }
        }

        public IMvxDeviceInfo DeviceInfoService
        {
            get
            {
                return Mvx.Resolve<IMvxDeviceInfo>();
            }
        }

        /// <summary>
        /// Looks the key up in the resource strings and turns each literal backslash-n pair into a
        /// real line break, so a stored "A\nB" shows on two lines. An unknown key gives null.
        /// </summary>
        public string this[string index]
        {
            get
            {
                var v = Resources.ResourceManager.GetString(index);
                if (v != null)
                {
                    return v.Replace("\\n", "\n");
                }

                return v;
            }
        }

        private bool isBusy;

        public bool IsBusy
        {
            get
            {
                return isBusy;
            }
            set
            {
                // Notifies only on a real change, so setting the same value again stays silent.
                if (isBusy != value)
                {
                    isBusy = value;
                    RaisePropertyChanged(() => IsBusy);
                }
            }
        }

        /// <summary>
        /// Closes this view model through MvvmCross navigation, returning to whatever presented it.
        /// </summary>
        public void NavigateBack()
        {
            Close(this);
        }
    }
}
