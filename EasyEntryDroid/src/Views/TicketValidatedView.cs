/*
 * Shows the result of a ticket validation as a fragment: OnCreateView inflates the bound layout,
 * writes the validation's status message into it, and starts the view model's navigation back to
 * scanning. The fragment listens for touches on both the root view and the details web view, and a
 * touch on either runs ShowScanCommand.
 */
using Android.OS;
using Android.Views;
using Android.Support.V4.App;
using EvlaNex.Api.Ticket;
using EasyEntry.Core.ViewModels;
using EasyEntry.Core.Models;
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

using Android.Webkit;

namespace EasyEntry.Droid.Views
{
	public class TicketValidatedView : MvxFragment, View.IOnTouchListener
	{
		public bool OnTouch (View v, MotionEvent e)
		{
			// Detaching the listener from the touched view stops repeat touches there from
			// re-running the command; returning false leaves the event unconsumed.
			v.SetOnTouchListener (null);
			((TicketValidatedViewModel)ViewModel).ShowScanCommand.Execute ();
			return false;
		}

		public override void OnViewCreated (View view, Bundle savedInstanceState)
		{
			base.OnViewCreated (view, savedInstanceState);
		}

		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView (inflater, container, savedInstanceState);

			var view = this.BindingInflate (Resource.Layout.TicketValidatedView, null);
			var viewModel = (TicketValidatedViewModel)ViewModel;
			TicketValidation tktValidation = viewModel.TicketValidation;
			ValidationMsgViewParser.SetMessage (view, tktValidation.ResponseStatusMessage, tktValidation.ResponseStatus);

			view.SetOnTouchListener (this);
			var webViewDetails = view.FindViewById<WebView> (Resource.Id.webViewTicketDetails);
			webViewDetails.SetOnTouchListener (this);
			viewModel.StartNavigateToScanView ();
			return view;
		}
	}
}
