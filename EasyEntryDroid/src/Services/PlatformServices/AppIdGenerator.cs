/*
 * Builds a stable id of this device from the platform name and Android's id of the device, such as
 * "Android-9774d56d682e549c", between an optional prefix and suffix. Hashed on request, so that
 * the Android id itself doesn't leave the device.
 */
namespace EasyEntry.Droid.Services.PlatformServices
{
  using Android.App;
  using Android.Provider;

  using System;
  using System.Security.Cryptography;
  using System.Text;

  public class AppIdGenerator
  {
    public string GenerateAppId(bool hashed, string prefix, string suffix)
    {
      string id = Constants.DeviceType.Android + "-" +
        Settings.Secure.GetString(Application.Context.ContentResolver, Settings.Secure.AndroidId);

      if (hashed)
      {
        id = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(id)));
      }

      return prefix + id + suffix;
    }
  }
}
