/*
 * The launcher activity: shows the splash layout while MvvmCross sets the app up; the app start
 * then opens the first screen. NoHistory keeps it off the back stack.
 */
namespace EasyEntry.Droid
{
  using Android.App;

  using MvvmCross.Droid.Views;

  [Activity(MainLauncher = true, NoHistory = true)]
  public class SplashScreen : MvxSplashScreenActivity
  {
    public SplashScreen() : base(Resource.Layout.SplashScreen)
    {
    }
  }
}
