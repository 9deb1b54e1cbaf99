/*
 * Registers the UserInteraction plugin loader so that MvvmCross loads the plugin during startup.
 */
namespace EasyEntry.Droid.Bootstrap
{
  using MvvmCross.Platform.Plugins;

  public class UserInteractionPluginBootstrap :
        MvxPluginBootstrapAction<Chance.MvvmCross.Plugins.UserInteraction.PluginLoader>
  {
  }
}
