/*
 * Wraps the remote ticket and site API clients behind ITicketService. Because its name ends in
 * Service, App registers it as a lazy singleton, so the ApplicationId set by CustomAppStart or
 * SaveSettingsViewModel is seen by every caller. Ticket lookups send that id. Posting a validation
 * instead reads the external URL from the current settings at call time.
 */
using EasyEntry.Core;
using EasyEntry.Core.Services;
using System;
using System.Threading.Tasks;
using System.Threading;
using EvlaNex.Api;
using EvlaNex.Api.Ticket;
using MvvmCross.Platform;

namespace EasyEntry.Core.Services
{
    public class TicketService : ITicketService
    {
        private TicketApi ticketApi;
        private SitesApi sitesApi;

        /// <summary>
        /// Must be set before ValidateTicket or ScanBarCodeDetail, because both pass it unchanged
        /// to the API.
        /// </summary>
        public string ApplicationId { get; set; }

        private ISettingsService settingsService;

        public TicketService(ISettingsService settingsService)
        {
            this.ticketApi = new TicketApi();
            this.sitesApi = new SitesApi();
            this.settingsService = settingsService;
        }

        public Task<TicketValidation> ValidateTicket(string barcode, string deviceName)
        {
            return ticketApi.ValidateTicket(ApplicationId, barcode, deviceName);
        }

        public Task<string> GetApplicationIdByDomain(string domain)
        {
            return ticketApi.GetApplicationIdByDomain(domain);
        }

        public Task PostTicketValidation(TicketValidation ticketValidation)
        {
            // The external URL and the device id are both read on each call, so changes to the
            // settings take effect without recreating the service.
            return ticketApi.PostTicketValidation(this.settingsService.Settings.ExternalValidationUrl, ticketValidation, Mvx.Resolve<IPlatformService>().GetDeviceId());
        }

        public Task<string[]> SearchDomain(string keyword, CancellationToken ct)
        {
            return sitesApi.SearchDomain(keyword, ct);
        }

        public Task<TicketValidation> ScanBarCodeDetail(string barcode,
                                                        string deviceName,
                                                        string manufacturer,
                                                        string model,
                                                        string operatingSystem)
        {
            return ticketApi.ScanBarCodeDetail(ApplicationId, barcode,
                                      deviceName,
                                      manufacturer,
                                      model,
                                      operatingSystem);
        }
    }
}
