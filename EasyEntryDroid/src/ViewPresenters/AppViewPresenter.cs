/*
 * Routes MvvmCross navigation either to presenters registered per view-model type or to the
 * default activity-based presenter. MainView registers itself for its fragment view models, so
 * those requests become fragment swaps inside that activity. Requests for the welcome view model
 * are redirected to settings. After showing the main view model, a SettingsView that is still on
 * top is finished.
 */
namespace EasyEntry.Droid.ViewPresenters
{
  using System.Collections.Generic;
  using System.Linq;

  using MvvmCross.Core.ViewModels;
  using MvvmCross.Platform;
  using MvvmCross.Droid.Views;
  using System;
  using Core.ViewModels;
  using MvvmCross.Platform.Droid.Platform;
  using Views;

  public class AppViewPresenter : MvvmCross.Droid.Views.MvxAndroidViewPresenter,
    IAppViewPresenter
  {
    #region Private Fields

    /// <summary>
    /// View-model type to presenter; at most one presenter per type.
    /// </summary>
    Dictionary<Type, IViewPresenter> mapViewModelToPresenter = new Dictionary<Type, IViewPresenter>();

    #endregion

    #region MvxAndroidViewPresenter Overrides

    public override void Show(MvxViewModelRequest request)
    {
      if (request.ViewModelType == typeof(WelcomeViewModel))
      {
        // The request object itself is changed, so the lookup and checks below all see
        // SettingsViewModel.
        request.ViewModelType = typeof(SettingsViewModel);
      }

      IViewPresenter viewPresenter;

      if (mapViewModelToPresenter.TryGetValue(request.ViewModelType, out viewPresenter))
      {
        viewPresenter.Show(request);
      }
      else
      {
        base.Show(request);
      }

      // Close SettingsView if navigation to MainView
      if (request.ViewModelType == typeof(MainViewModel))
      {
        var currentTopActivity = MvvmCross.Platform.Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity;

        if (currentTopActivity.GetType() == typeof(SettingsView))
        {
          currentTopActivity.Finish();
        }
      }
    }

    public override void Close(IMvxViewModel viewModel)
    {
      IViewPresenter viewPresenter;

      if (mapViewModelToPresenter.TryGetValue(viewModel.GetType(), out viewPresenter))
      {
        viewPresenter.Close(viewModel);
        return;
      }

      base.Close(viewModel);
    }

    #endregion

    #region IAppViewPresenter Implementation

    public void Register(Type viewModelType, IViewPresenter presenter)
    {
      // The indexer overwrites, so the last registration for a type wins.
      mapViewModelToPresenter[viewModelType] = presenter;
    }

    public void Unregister(IViewPresenter presenter)
    {
      // ToList copies the matching keys first, because removing entries while enumerating the
      // dictionary would throw.
      foreach (var viewModelType in mapViewModelToPresenter
        .Keys
        .Where(viewModelType => mapViewModelToPresenter[viewModelType] == presenter)
        .ToList())
      {
        mapViewModelToPresenter.Remove(viewModelType);
      }
    }

    #endregion
  }
}
