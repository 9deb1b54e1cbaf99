/*
 * Registers the MvvmCross Json plugin loader so that MvvmCross loads the plugin during startup.
 */
namespace EasyEntry.Droid.Bootstrap
{
  using MvvmCross.Platform.Plugins;

  public class JsonPluginBootstrap :
        MvxPluginBootstrapAction<MvvmCross.Plugins.Json.PluginLoader>
  {
  }
}
