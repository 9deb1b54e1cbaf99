/*
 * Offers one command that opens the settings screen. Each read of the property builds a new
 * command.
 */
using MvvmCross.Core.ViewModels;

namespace EasyEntry.Core.ViewModels
{
    public class WelcomeViewModel : BaseViewModel
    {
        public IMvxCommand ShowSettingsViewModel
        {
            get
            {
                return new MvxCommand(() => ShowViewModel<SettingsViewModel>());
            }
        }

    }
}
