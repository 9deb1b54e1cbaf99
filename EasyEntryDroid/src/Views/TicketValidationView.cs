/*
 * Hosts the ticket validation screen as a fragment: OnCreateView inflates its bound layout,
 * OnViewCreated lays a busy indicator over that root view tied to the fragment's view model, and
 * OnDestroyView tears the indicator down.
 */
using Android.OS;
using Android.Views;
using Android.Support.V4.App;
using EasyEntry.Core.ViewModels;
using EasyEntry.Droid.Helpers;
using EasyEntry.Droid.Services.BarcodeScanning;
using MvvmCross.Droid.Support.V4;
using ZXing.Mobile;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Platform;
using EasyEntry.Core.Services;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform.Plugins;

namespace EasyEntry.Droid.Views
{
	public class TicketValidationView : MvxFragment
	{
		BusyIndicator _busyIndicator;

		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView (inflater, container, savedInstanceState);
			return this.BindingInflate (Resource.Layout.TicketValidationView, null);
		}

		public override void OnViewCreated (View view, Bundle savedInstanceState)
		{
			base.OnViewCreated (view, savedInstanceState);
			// The casts assume the inflated root is a ViewGroup and the bound view model derives
			// from BaseViewModel.
			_busyIndicator = new BusyIndicator ((ViewGroup)view, (BaseViewModel)this.ViewModel);
		}

		public override void OnDestroyView ()
		{
			base.OnDestroyView ();
			if (_busyIndicator != null) {
				_busyIndicator.OnDestroy ();
			}
		}
	}
}
