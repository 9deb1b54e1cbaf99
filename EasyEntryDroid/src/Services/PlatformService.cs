/*
 * Supplies platform details to the shared code: the app version name, a device id, the camera list
 * and a tablet check.
 */
namespace EasyEntry.Droid.Services
{
  using Core.Models;

  using Services.PlatformServices;

  using System;
  using System.Collections.Generic;
  using System.Linq;

  using EShyMedia.MvvmCross.Plugins.DeviceInfo;

  using Helpers;

  using MvvmCross.Platform;

  using Application = Android.App.Application;

  public class PlatformService :
    Core.Services.PlatformServiceBase
  {
    public override string Version
    {
      get
      {
        return Application.Context.PackageManager.GetPackageInfo(Application.Context.PackageName, 0).VersionName;
      }
    }

    public override string GetDeviceName()
    {
      // No device name is ever reported.
      return null;
    }

    public override string GetDeviceId()
    {
      return new AppIdGenerator().GenerateAppId(false, null, null);
    }

    public override IEnumerable<Camera> GetCameras()
    {
      return CameraExtensions.GetCameras();
    }

    public override bool IsTablet()
    {
      DeviceInfo info = Mvx.Resolve<IMvxDeviceInfo>().GetDeviceInfo();

      // Tablet when the shorter screen side is at least 600; for 800x1280 the minimum is 800, so
      // the device counts as a tablet.
      return Math.Min(info.ScreenWidth, info.ScreenHeight) >= 600;
    }
  }
}
