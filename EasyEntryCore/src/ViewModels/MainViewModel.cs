/*
 * Hub screen. When initialized it moves straight on to ticket scanning, and it offers a command to
 * open the settings screen.
 */
using MvvmCross.Core.ViewModels;

namespace EasyEntry.Core.ViewModels
{
    public class MainViewModel : BaseViewModel
    {
        public IMvxCommand ShowSettingsCommand { get; private set; }

        public MainViewModel()
        {
            ShowSettingsCommand = new MvxCommand(() => ShowViewModel<SettingsViewModel>());
        }

        public void Init()
        {
            ShowViewModel<ScanTicketViewModel>();
        }

    }
}
