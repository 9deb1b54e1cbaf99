// Stands in for the MvvmCross Json, UserInteraction and DeviceInfo plugins' shared parts as EasyEntry calls them.
using System.Threading.Tasks;
using MvvmCross.Platform;
using MvvmCross.Platform.Plugins;
using Newtonsoft.Json;

namespace MvvmCross.Plugins.Json
{
    public interface IMvxJsonConverter
    {
        string SerializeObject(object toSerialise);
        T DeserializeObject<T>(string inputText);
    }
    /// <summary>
    /// Both methods call Json.NET's JsonConvert with its default settings and pass no custom
    /// settings or converters, so output follows Json.NET's defaults.
    /// </summary>
    public class NewtonsoftJsonConverter : IMvxJsonConverter
    {
        public string SerializeObject(object toSerialise) => JsonConvert.SerializeObject(toSerialise);
        public T DeserializeObject<T>(string inputText) => JsonConvert.DeserializeObject<T>(inputText);
    }
    public class PluginLoader : IMvxPluginLoader
    {
        public void EnsureLoaded() => Mvx.LazyConstructAndRegisterSingleton<IMvxJsonConverter, NewtonsoftJsonConverter>();
    }
}

namespace Chance.MvvmCross.Plugins.UserInteraction
{
    public interface IUserInteraction { Task AlertAsync(string message, string title, string okButton); }
    public class PluginLoader : IMvxPluginLoader
    {
        public void EnsureLoaded() => MvxPluginPlatform.RegisterPlatformImplementation<IUserInteraction>();
    }
}

namespace EShyMedia.MvvmCross.Plugins.DeviceInfo
{
    public interface IMvxDeviceInfo { DeviceInfo GetDeviceInfo(); }
    public class DeviceInfo
    {
        public string DeviceName { get; set; }
        public string Manufacturer { get; set; }
        public string DeviceType { get; set; }
        public string SoftwareVersion { get; set; }
        public int ScreenWidth { get; set; }
        public int ScreenHeight { get; set; }
    }
    public class PluginLoader : IMvxPluginLoader
    {
        public void EnsureLoaded() => MvxPluginPlatform.RegisterPlatformImplementation<IMvxDeviceInfo>();
    }
}
