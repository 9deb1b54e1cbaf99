/*
 * Returns the platform's device name when it has one. Otherwise it builds "My " plus the
 * device-info plugin's device name, or "My Device" when that name is null too.
 */
using MvvmCross.Platform;

namespace EasyEntry.Core.Services
{
    public static class PlatformServiceExtensions
    {
        public static string GetDeviceNameComputed(this IPlatformService platformSvc)
        {
            var devName = platformSvc.GetDeviceName();

            if (devName == null)
            {
                var deviceInfoSvc = Mvx.Resolve<EShyMedia.MvvmCross.Plugins.DeviceInfo.IMvxDeviceInfo>();
                devName = string.Format("My {0}", deviceInfoSvc.GetDeviceInfo().DeviceName ?? "Device");
            }

            return devName;
        }
    }
}
