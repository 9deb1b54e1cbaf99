/*
 * Reads one barcode as soon as it is initialized and hands any non-blank result to
 * TicketValidationViewModel.
 */
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using EvlaNex.Api.Ticket;
using EasyEntry.Core.Services;

namespace EasyEntry.Core.ViewModels
{
    public class ScanTicketViewModel : BaseViewModel
    {
        public TicketValidation TicketValidation { get; private set; }

        public void Init()
        {
           ReadBarcode();
        }

        private async void ReadBarcode()
        {
            Mvx.Trace("ReadBarcode in VM started");
            var barcodeReaderService = Mvx.Resolve<IBarcodeReaderService>();
            var barcode = await barcodeReaderService.ReadBarcodeAsync();

            // A null or blank read ends here without navigating anywhere.
            if (string.IsNullOrWhiteSpace(barcode))
                return;

            // The property name barcode must match the parameter name of
            // TicketValidationViewModel.Init for the value to arrive.
            ShowViewModel<TicketValidationViewModel>(new { barcode = barcode });
        }
    }
}
