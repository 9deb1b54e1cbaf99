/*
 * Reads the device's cameras through the Android Camera API and turns them into the app's Camera
 * model, identified by the camera index written as a string. It also opens a camera briefly to
 * read its default preview size.
 */
namespace EasyEntry.Droid.Helpers
{
  using Core.Models;

  using Hardware = Android.Hardware;

  using System;
  using System.Collections.Generic;
  using System.Drawing;
  using System.Globalization;
  using System.Linq;

  public static class CameraExtensions
  {
    public static Camera GetCamera(int iCamera)
    {
      var ci = new Hardware.Camera.CameraInfo();
      Hardware.Camera.GetCameraInfo(iCamera, ci);

      // Id is the index as an invariant string, so GetCamera(string) can parse it back; any facing
      // other than Back is reported as Front.
      return new Camera()
      {
        Id = iCamera.ToString(),
        CameraType = ci.Facing == Hardware.CameraFacing.Back ? CameraType.Back : CameraType.Front,
      };
    }

    public static Camera GetCamera(string id)
    {
      return GetCamera(int.Parse(id, CultureInfo.InvariantCulture));
    }

    public static Size? GetCameraSize(string strCameraId)
    {
      // The camera is opened just long enough to read its preview size and is then released, so
      // other code can open it afterwards.
      Hardware.Camera camera = Hardware.Camera.Open(int.Parse(strCameraId, CultureInfo.InvariantCulture));

      Hardware.Camera.Size cameraSize = null;
      if (camera != null)
      {
        cameraSize = camera.GetParameters().PreviewSize;
        camera.Release();
        camera = null;
      }

      return (cameraSize == null)
        ? (Size?)null
        : new Size(cameraSize.Width, cameraSize.Height);
    }

    public static IEnumerable<Camera> GetCameras()
    {
      // ToList queries every camera once, here, instead of on each enumeration.
      return Enumerable
        .Range(0, Hardware.Camera.NumberOfCameras)
        .Select(iCamera => GetCamera(iCamera))
        .ToList();
    }
  }
}
