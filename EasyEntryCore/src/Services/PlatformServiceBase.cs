/*
 * Base for platform services. It adds a camera choice on top of the platform's own camera list,
 * tablet check and device queries.
 */
using System.Collections.Generic;
using System.Linq;
using EasyEntry.Core.Models;

namespace EasyEntry.Core.Services
{
    public abstract class PlatformServiceBase : IPlatformService
    {
        public abstract string Version { get; }

        public abstract string GetDeviceId();

        public abstract string GetDeviceName();

        public abstract IEnumerable<Camera> GetCameras();

        public abstract bool IsTablet();

        public string GetBestCameraId()
        {
            Camera bestCamera = null;
            var cameras = GetCameras();
            // Tablets prefer the front camera and other devices the back one. For example, a phone
            // that lists only a front camera finds no back camera and falls through to the first
            // listed camera, its front one.
            if (IsTablet())
            {
                bestCamera = cameras.FirstOrDefault(c => c.CameraType == CameraType.Front);
            }
            else
            {
                bestCamera = cameras.FirstOrDefault(c => c.CameraType == CameraType.Back);
            }

            if (bestCamera == null)
            {
                // First throws if the platform reports no cameras at all.
                bestCamera = cameras.First();
            }

            return bestCamera.Id;
        }
    }
}
