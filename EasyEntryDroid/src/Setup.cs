/*
 * The app's MvvmCross setup: creates the core App, makes AppViewPresenter the presenter (also
 * registered as IAppViewPresenter, which MainView and SettingsView resolve) and registers the
 * Android services after the core's own, so that these win.
 */
namespace EasyEntry.Droid
{
  using Android.Content;

  using Core.Services;

  using MvvmCross.Core.ViewModels;
  using MvvmCross.Droid.Platform;
  using MvvmCross.Droid.Views;
  using MvvmCross.Platform;

  using Services;

  using ViewPresenters;

  public class Setup : MvxAndroidSetup
  {
    public Setup(Context applicationContext) : base(applicationContext)
    {
    }

    protected override IMvxApplication CreateApp()
    {
      return new Core.App();
    }

    protected override MvxAndroidViewPresenter CreateViewPresenter()
    {
      var presenter = new AppViewPresenter();
      Mvx.RegisterSingleton<IAppViewPresenter>(presenter);
      return presenter;
    }

    protected override void InitializeLastChance()
    {
      Mvx.LazyConstructAndRegisterSingleton<ISettingsService, SettingsService>();
      Mvx.LazyConstructAndRegisterSingleton<IMediaService, MediaService>();
      Mvx.LazyConstructAndRegisterSingleton<IPlatformService, PlatformService>();
      Mvx.LazyConstructAndRegisterSingleton<IBarcodeReaderService, BarcodeReaderService>();
      base.InitializeLastChance();
    }
  }
}
