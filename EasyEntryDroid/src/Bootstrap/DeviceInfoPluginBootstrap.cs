/*
 * Registers the DeviceInfo plugin loader so that MvvmCross loads the plugin during startup.
 */
namespace EasyEntry.Droid.Bootstrap
{
  using MvvmCross.Platform.Plugins;

  public class DeviceInfoPluginBootstrap :
        MvxPluginBootstrapAction<EShyMedia.MvvmCross.Plugins.DeviceInfo.PluginLoader>
  {
  }
}
