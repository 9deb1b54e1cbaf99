/*
 * Groups string constants naming device platforms, nested under DeviceType so they read as
 * Constants.DeviceType.Android and so on.
 */
namespace EasyEntry.Droid.Services.PlatformServices
{
    internal static class Constants
    {
        internal static class DeviceType
        {
            public const string Android = "Android";

            public const string iOS = "iOS";

            public const string WindowsPhone = "WindowsPhone";

            public const string Windows = "Windows";
        }
    }
}
