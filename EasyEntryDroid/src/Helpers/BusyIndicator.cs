/*
 * Shows a centred indeterminate spinner inside a view group whenever the view model's IsBusy is
 * true, and removes it when IsBusy turns false. The constructor subscribes to IsBusy changes and
 * applies the current state at once. The owner must call OnDestroy to stop the updates.
 */
namespace EasyEntry.Droid.Helpers
{
  using Android.App;
  using Android.Content;
  using Android.Graphics;
  using Android.Graphics.Drawables;
  using Android.OS;
  using Android.Views;
  using Android.Widget;

  using Core.ViewModels;

  using MvvmCross.Platform.Platform;
  using MvvmCross.Platform.WeakSubscription;

  using System;

  public class BusyIndicator
  {
    public BaseViewModel ViewModel { get; private set; }

    private ViewGroup view;
    private IDisposable npSubscription;

    public BusyIndicator(ViewGroup view, BaseViewModel viewModel)
    {
      this.view = view;
      this.ViewModel = viewModel;

      // A weak subscription, so the view model doesn't keep this indicator and its view alive; the
      // returned token is the only thing that ends updates.
      this.npSubscription = this.ViewModel.WeakSubscribe<bool>(
        "IsBusy", (sender, args) => UpdateActivityIndicatorView());

      // Initializes the indicator's visibility
      UpdateActivityIndicatorView();
    }

    public void OnDestroy()
    {
      if (this.npSubscription != null)
      {
        this.npSubscription.Dispose();
        this.npSubscription = null;
      }
    }

    private void UpdateActivityIndicatorView()
    {
      MvxTrace.Trace("Updating indicator...");

      // Tag 1000 finds the spinner added on an earlier update, so repeated busy notifications
      // never add a second one.
      var progressIndicator = (ProgressBar)view.FindViewWithTag(1000);

      if (ViewModel.IsBusy)
      {
        if (progressIndicator == null)
        {
          // Set the position of the indicator since it's a plain ProgressBar
          var progressIndicatorParams = new FrameLayout.LayoutParams(100, 100, GravityFlags.Center);
          progressIndicator = new ProgressBar(this.view.Context)
          {
            Tag = 1000,
            Indeterminate = true,
            LayoutParameters = progressIndicatorParams,
          };
          view.AddView(progressIndicator);
        }

        // Ensures it's visible
        progressIndicator.Visibility = ViewStates.Visible;
      }
      else
      {
        if (progressIndicator != null)
        {
          // The spinner is removed, not hidden, so the next busy state creates a fresh one.
          view.RemoveView(progressIndicator);
        }
      }
    }
  }
}
