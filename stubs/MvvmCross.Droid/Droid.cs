// Stands in for MvvmCross's Android layer as the app uses it: the setup its Setup derives from, the splash, activity and fragment bases, the view presenter and dispatcher, the current top activity, and the Android sides of the UserInteraction and DeviceInfo plugins.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V7.App;
using Chance.MvvmCross.Plugins.UserInteraction;
using EShyMedia.MvvmCross.Plugins.DeviceInfo;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Droid.Platform;
using MvvmCross.Droid.Support.V7.AppCompat;
using MvvmCross.Droid.Views;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid.Platform;
using MvvmCross.Platform.Plugins;
using MvvmCross.Plugins.Json;

namespace MvvmCross.Platform.Droid.Platform
{
  public interface IMvxAndroidCurrentTopActivity { Activity Activity { get; } }
  class MvxTopActivity : IMvxAndroidCurrentTopActivity
  {
    internal static Activity Current;
    public Activity Activity => Current;
  }
}
namespace MvvmCross.Droid.Platform
{
  public abstract class MvxAndroidSetup
  {
    internal static Assembly App;
    protected MvxAndroidSetup(Context applicationContext) { App = GetType().Assembly; }
    protected abstract IMvxApplication CreateApp();
    protected abstract MvxAndroidViewPresenter CreateViewPresenter();
    protected virtual void InitializeFirstChance() { }
    protected virtual void InitializeLastChance() { }
    public void Initialize()
    {
      Mvx.ConstructAndRegisterSingleton<IMvxViewModelLoader, MvxViewModelLoader>();
      var presenter = CreateViewPresenter();
      Mvx.RegisterSingleton<IMvxViewDispatcher>(new MvxAndroidViewDispatcher(presenter));
      Mvx.RegisterSingleton<IMvxAndroidCurrentTopActivity>(new MvxTopActivity());
      foreach (var t in App.GetTypes().Where(t => !t.IsAbstract && typeof(IMvxBootstrapAction).IsAssignableFrom(t)))
        ((IMvxBootstrapAction)Activator.CreateInstance(t)).Run();
      InitializeFirstChance();
      CreateApp().Initialize();
      InitializeLastChance();
    }
  }
}
namespace MvvmCross.Droid.Views
{
  public class MvxSplashScreenActivity : Activity
  {
    readonly int layout;
    public MvxSplashScreenActivity(int resourceId) { layout = resourceId; }
    protected override void OnCreate(Bundle savedInstanceState)
    {
      base.OnCreate(savedInstanceState);
      SetContentView(layout);
      var setup = GetType().Assembly.GetTypes().First(t => !t.IsAbstract && typeof(MvxAndroidSetup).IsAssignableFrom(t));
      ((MvxAndroidSetup)Activator.CreateInstance(setup, ApplicationContext)).Initialize();
    }
    protected override void OnResume()
    {
      base.OnResume();
      MvxTopActivity.Current = this;
      // Starts the app on every resume of the splash, rather than once after setup completes as in
      // MvvmCross.
      Mvx.Resolve<IMvxAppStart>().Start();
    }
  }
  public class MvxAndroidViewPresenter : IMvxViewPresenter
  {
    internal const string Extra = "MvxLaunchData";
    internal static readonly List<MvxAppCompatActivity> Activities = new List<MvxAppCompatActivity>();
    // The activity of a view model is the app's class named like it without "Model".
    public virtual void Show(MvxViewModelRequest request)
    {
      var name = request.ViewModelType.Name.Replace("Model", "");
      var type = MvxAndroidSetup.App.GetTypes().First(t => t.Name == name && typeof(Activity).IsAssignableFrom(t));
      var context = MvxTopActivity.Current;
      context.StartActivity(new Intent(context, type).PutExtra(Extra, Mvx.Resolve<IMvxJsonConverter>().SerializeObject(request)));
    }
    public virtual void Close(IMvxViewModel viewModel) => Activities.FirstOrDefault(a => a.ViewModel == viewModel)?.Finish();
  }
  class MvxAndroidViewDispatcher : IMvxViewDispatcher
  {
    readonly MvxAndroidViewPresenter presenter;
    public MvxAndroidViewDispatcher(MvxAndroidViewPresenter presenter) { this.presenter = presenter; }
    /// <summary>
    /// Always posts, so the action runs later even when called on the main thread, where
    /// MvvmCross's dispatcher runs it at once.
    /// </summary>
    public bool RequestMainThreadAction(Action action) => new Handler(Looper.MainLooper).Post(action);
    public bool ShowViewModel(MvxViewModelRequest request) => RequestMainThreadAction(() => presenter.Show(request));
    public void Close(IMvxViewModel viewModel) => RequestMainThreadAction(() => presenter.Close(viewModel));
  }
  class MvxUserInteraction : IUserInteraction
  {
    public Task AlertAsync(string message, string title, string okButton)
    {
      var done = new TaskCompletionSource<bool>();
      new AlertDialog.Builder(MvxTopActivity.Current).SetTitle(title).SetMessage(message)
        .SetPositiveButton(okButton, (s, e) => done.TrySetResult(true)).Show();
      return done.Task;
    }
  }
  class MvxDeviceInfo : IMvxDeviceInfo
  {
    public DeviceInfo GetDeviceInfo()
    {
      var m = Application.Context.Resources.DisplayMetrics;
      return new DeviceInfo
      {
        DeviceName = Build.Model, Manufacturer = Build.Manufacturer, DeviceType = "Android", SoftwareVersion = Build.VERSION.Release,
        ScreenWidth = m.WidthPixels, ScreenHeight = m.HeightPixels,
      };
    }
  }
}
namespace MvvmCross.Droid.Support.V7.AppCompat
{
  public class MvxAppCompatActivity : AppCompatActivity, IMvxView
  {
    public IMvxViewModel ViewModel { get; set; }
    protected override void OnCreate(Bundle savedInstanceState)
    {
      // Always builds a fresh view model from the intent's request and passes no saved state, so
      // unlike MvvmCross nothing is restored when the activity is recreated.
      ViewModel = Mvx.Resolve<IMvxViewModelLoader>().LoadViewModel(Mvx.Resolve<IMvxJsonConverter>().DeserializeObject<MvxViewModelRequest>(Intent.GetStringExtra(MvxAndroidViewPresenter.Extra)), null);
      MvxAndroidViewPresenter.Activities.Add(this);
      base.OnCreate(savedInstanceState);
    }
    protected override void OnResume()
    {
      base.OnResume();
      MvxTopActivity.Current = this;
    }
    protected override void OnDestroy()
    {
      MvxAndroidViewPresenter.Activities.Remove(this);
      base.OnDestroy();
    }
    public override void SetContentView(int layoutResId) => MvxBinder.Inflating(this, () => { base.SetContentView(layoutResId); return (Android.Views.View)null; });
  }
}
namespace MvvmCross.Droid.Support.V4
{
  public class MvxFragment : Fragment, IMvxView
  {
    public IMvxViewModel ViewModel { get; set; }
  }
}
