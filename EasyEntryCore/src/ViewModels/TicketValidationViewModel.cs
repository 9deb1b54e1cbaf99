/*
 * Validates one scanned barcode against the server and routes the outcome. The barcode lookup runs
 * first. When it returns a result, a successful admission is also posted to the optional external
 * URL, then a sound plays and the result screen opens. Any failure, including an unexpected
 * status, is logged, signalled with the error sound and an alert, and leads back to scanning.
 * IsBusy is set for the whole sequence.
 */
using MvvmCross.Platform;
using System;
using System.Threading.Tasks;
using EvlaNex.Api.Ticket;
using MvvmCross.Core.ViewModels;

namespace EasyEntry.Core.ViewModels
{
    public class TicketValidationViewModel : BaseViewModel
    {
        public TicketValidation TicketValidation { get; private set; }

        public void Init(string barcode)
        {
            ValidateTicket(barcode);
        }

        private async void ValidateTicket(string barcode)
        {
            IsBusy = true;
            try
            {
                await ValidateTicketCode(barcode);

                // A null result skips posting and display, and no navigation follows.
                if (TicketValidation != null)
                {
                    await PostTicketValidation();

                    ShowValidationResponse();
                }

            }
            catch (Exception ex)
            {
                Mvx.TaggedError("EasyEntry", ex.ToString());
                ShowError();
            }
            // ShowError is not awaited, so the busy flag clears while its alert may still be open.
            IsBusy = false;
        }

        private async Task ValidateTicketCode(string barcode)
        {
            var deviceInfo = DeviceInfoService.GetDeviceInfo();

            var ticketValidation = await TicketService.ScanBarCodeDetail(
                barcode,
                deviceName: SettingsService.Settings.DeviceName ?? deviceInfo.DeviceName,
                manufacturer: deviceInfo.Manufacturer,
                model: deviceInfo.DeviceName,
                operatingSystem: string.Format("{0} {1}", deviceInfo.DeviceType, deviceInfo.SoftwareVersion));

            TicketValidation = ticketValidation;
        }

        private async Task PostTicketValidation()
        {
            var settings = SettingsService.Settings;
            // Posts only a Success result, and only when an external URL is configured; results
            // with any other status are never forwarded.
            if (TicketValidation.ResponseStatus == TicketValidationStatus.Success && !string.IsNullOrWhiteSpace(settings.ExternalValidationUrl))
            {
                try
                {
                    await TicketService.PostTicketValidation(TicketValidation);
                }
                catch (Exception ex)
                {
                    // Posting errors are logged and swallowed, so the result is still shown and
                    // its sound still plays.
                    Mvx.TaggedError("EasyEntry", ex.ToString());
                }
            }
        }

        private void ShowValidationResponse()
        {
            // Admissions get the success sound, including those that need an ID check or payment.
            // Expired, already admitted and unknown tickets get the error sound.
            switch (TicketValidation.ResponseStatus)
            {
                case TicketValidationStatus.Success:
                case TicketValidationStatus.CheckID:
                case TicketValidationStatus.PaymentDue:
                case TicketValidationStatus.PaymentDueAndCheckId:
                    PlaySuccessSound();
                    break;
                case TicketValidationStatus.Expired:
                case TicketValidationStatus.AlreadyAdmitted:
                case TicketValidationStatus.NotFound:
                    PlayErrorSound();
                    break;
                default:
                    Mvx.TaggedError("EasyEntry", "Unexpected response status:{0}", TicketValidation.ResponseStatus);
                    // This exception is caught in ValidateTicket, which logs it and shows the
                    // connection error.
                    throw new ArgumentOutOfRangeException("ResponseStatus");
            }
            // The whole validation object is passed on to TicketValidatedViewModel.Init.
            ShowViewModel<TicketValidatedViewModel>(TicketValidation);
        }

        private void PlaySuccessSound()
        {
            MediaService.PlaySound("Ding.wav");
        }

        private void PlayErrorSound()
        {
            MediaService.PlaySound("Error.wav");
        }

        private async void ShowError()
        {
            PlayErrorSound();

            // The alert message names the configured server, and the localized failure text is its
            // title.
            var message = string.Format(this["ErrorServerConnectFormatText"], SettingsService.Settings.ServerUrl);
            await UserInteraction.AlertAsync(message, this["UnableValidateTicketText"], "OK");
            // Returns to scanning only after the alert is dismissed.
            ShowViewModel<ScanTicketViewModel>();
        }
    }
}
