/*
 * The main activity. It acts as the presenter for the scan, validation and validated view models
 * by swapping a matching fragment into its content panel. It registers itself with
 * AppViewPresenter when constructed and unregisters when destroyed. A fragment swap that throws
 * is logged, and the next OnResume shows the scan view model instead. The settings menu item runs
 * the main view model's settings command.
 */
namespace EasyEntry.Droid.Views
{
  using Android.App;
  using Android.Content.PM;
  using Android.OS;
  using Android.Support.V4.App;
  using Android.Support.V7.App;
  using Android.Views;

  using Core.ViewModels;

  using MvvmCross.Core.ViewModels;
  using MvvmCross.Core.Views;
  using MvvmCross.Droid.Support.V4;
  using MvvmCross.Droid.Support.V7.AppCompat;
  using MvvmCross.Platform;

  using System;
  using System.Linq;
  using System.Reflection;

  using ViewPresenters;

  using Fragment = Android.Support.V4.App.Fragment;
  using Object = Java.Lang.Object;

  /// <summary>
  /// Orientation, keyboard and screen-size changes are handled without recreating the activity, and
  /// SingleTask keeps a single instance.
  /// </summary>
  [Activity(
    ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.Keyboard | ConfigChanges.ScreenSize,
    LaunchMode = LaunchMode.SingleTask)]
  public class MainView : MvxAppCompatActivity,
    IViewPresenter,
    IMvxViewPresenter
  {
    /// <summary>
    /// Set when a fragment transaction fails; OnResume consumes it to show the scan screen again.
    /// </summary>
    private bool _showScanTicketViewModelOnResume;
    private IMvxViewModelLoader _mvxViewModelLoader;

    public MainView()
    {
      // Runs in the constructor, so AppViewPresenter routes ScanTicketViewModel,
      // TicketValidationViewModel and TicketValidatedViewModel here from the moment the activity
      // exists.
      RegisterAsViewPresenter();
      _mvxViewModelLoader = Mvx.Resolve<IMvxViewModelLoader>();
    }

    /// <summary>
    /// Presentation hints and Close requests are ignored; fragments change only through Show.
    /// </summary>
    public void AddPresentationHintHandler<THint>(Func<THint, bool> action) where THint : MvxPresentationHint
    {
    }

    public void ChangePresentation(MvxPresentationHint hint)
    {
    }

    // Show a "detail" ViewModel
    public void Show(MvxViewModelRequest request)
    {
      ShowFragment(request, false);
    }

    public void Close(IMvxViewModel viewModel)
    {
    }

    private void ShowFragment(MvxViewModelRequest request, bool addToBackstack = false)
    {
      IMvxViewModel viewModel = _mvxViewModelLoader.LoadViewModel(request, null);
      // The fragment type is found by dropping "Model" from the view-model name, so
      // ScanTicketViewModel maps to the exported type ScanTicketView. With no exported type of
      // that name, fragmentType is null and CreateInstance throws before the try block.
      string viewTypeName = request.ViewModelType.Name.Replace("Model", string.Empty);

      Type fragmentType = Assembly.GetExecutingAssembly()
        .ExportedTypes.FirstOrDefault(et => et.Name == viewTypeName);

      var fragment = Activator.CreateInstance(fragmentType) as MvxFragment;

      // Convenient to set the viewModel before Fragment initialization!
      fragment.ViewModel = viewModel;

      try
      {
        var transaction = SupportFragmentManager.BeginTransaction();
        // Replaces whatever fragment occupies contentPanel; the transaction adds no back stack
        // entry.
        transaction.Replace(Resource.Id.contentPanel, fragment);

        // Commit throws once the activity has saved its state; the catch then sets the flag so
        // OnResume shows the scan screen again.
        transaction.Commit();
      }
      catch (Exception ex)
      {
        Mvx.TaggedWarning("EasyEntry", "Exception when showing fragment of type {0}.. Exception:{1}", request.ViewModelType, ex);
        _showScanTicketViewModelOnResume = true;
      }
    }

    protected override void OnCreate(Bundle bundle)
    {
      _showScanTicketViewModelOnResume = false;

      // The orientation is fixed before creation: landscape on large screens, portrait otherwise.
      this.RequestedOrientation = this.IsScreenLarge() ? ScreenOrientation.Landscape : ScreenOrientation.Portrait;
      // Passing null skips restoring saved fragments, so the content panel is filled only by
      // navigation.
      base.OnCreate(null);

      SetContentView(Resource.Layout.MainView);
      SupportActionBar.SetDisplayShowHomeEnabled(true);
    }

    protected override void OnResume()
    {
      base.OnResume();

      if (_showScanTicketViewModelOnResume)
      {
        _showScanTicketViewModelOnResume = false;

        // Goes through the dispatcher, so the request passes AppViewPresenter and reaches Show
        // here.
        Mvx.Resolve<IMvxViewDispatcher>().ShowViewModel(new MvxViewModelRequest(typeof(ScanTicketViewModel), null, null, null));
      }
    }

    protected override void OnDestroy()
    {
      base.OnDestroy();
      RegisterAsViewPresenter(false);
    }

    public override bool OnCreateOptionsMenu(IMenu menu)
    {
      MenuInflater.Inflate(Resource.Menu.MainViewMenu, menu);
      return base.OnCreateOptionsMenu(menu);
    }

    public override bool OnOptionsItemSelected(IMenuItem item)
    {
      switch (item.ItemId)
      {
        case Resource.Id.action_settings:

          var viewModel = this.GetViewModel<MainViewModel>();

          viewModel.ShowSettingsCommand.Execute();

          return true;
      }
      return base.OnOptionsItemSelected(item);
    }

    void RegisterAsViewPresenter(bool register = true)
    {
      var viewPresenter = Mvx.Resolve<IAppViewPresenter>();

      if (register)
      {
        // These three view models are shown as fragments in this activity.
        viewPresenter.Register(typeof(ScanTicketViewModel), this);
        viewPresenter.Register(typeof(TicketValidationViewModel), this);
        viewPresenter.Register(typeof(TicketValidatedViewModel), this);
      }
      else
      {
        // Removes every type registered to this activity.
        viewPresenter.Unregister(this);
      }
    }
  }
}
