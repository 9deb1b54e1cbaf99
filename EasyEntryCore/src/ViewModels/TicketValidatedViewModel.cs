/*
 * Shows a validation result and then returns to scanning. The return happens after a fixed pause,
 * or, when the setting asks to wait for a tap, only once ShowScanCommand cancels the wait.
 */
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using EvlaNex.Api.Ticket;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace EasyEntry.Core.ViewModels
{
    public class TicketValidatedViewModel : BaseViewModel
    {
        public TicketValidation TicketValidation { get; private set; }

        CancellationTokenSource _cts;
        public IMvxCommand ShowScanCommand { get; private set; }

        public TicketValidatedViewModel()
        {
            ShowScanCommand = new MvxCommand(NavigateToScanView);
        }

        public void Init(TicketValidation ticketValidation)
        {
            this.TicketValidation = ticketValidation;
            RaisePropertyChanged(() => TicketValidation);
        }

        public async void StartNavigateToScanView()
        {
            try
            {
                // A delay of -1 waits until cancelled. Otherwise the result stays for 2200 ms
                // unless a tap ends the wait sooner.
                var delayInMS = this.SettingsService.Settings.DisplayScanResultUntilTap ? -1 : 2200;
                _cts = new CancellationTokenSource();
                await TaskEx.Delay(delayInMS, _cts.Token);
            }
            catch (OperationCanceledException)
            { }

            // Cancellation is swallowed, so a timeout and a tap both end in the same navigation.
            // The source is cleared so that a later tap does nothing.
            _cts = null;

            Mvx.Trace("TicketValidatedViewModel: showing ScanTicketViewModel");
            ShowViewModel<ScanTicketViewModel>();
        }

        private void NavigateToScanView()
        {
            // With no pending wait, a tap has nothing to cancel and is ignored.
            if (_cts != null)
            {
                _cts.Cancel();
            }
        }
    }
}
