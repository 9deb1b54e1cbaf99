/*
 * Runs the settings screen as an AppCompat activity that also acts as a presenter for
 * SaveSettingsViewModel: OnCreate registers it with the app presenter and OnDestroy unregisters
 * it. While it is registered, Show marks the settings view model busy and lays a busy indicator
 * over the content, and Close clears both busy flags and removes the indicator. Typing in the
 * domain box starts a ticket-service domain search whose results refill the autocomplete adapter,
 * and each new keystroke cancels the previous search. Pressing Done on either text field hides the
 * keyboard and runs SaveCommand.
 */
using System;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Android.Support.V7.App;
using EasyEntry.Core.Services;
using EasyEntry.Core.ViewModels;
using EasyEntry.Droid.Helpers;
using EasyEntry.Droid.ViewPresenters;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Platform;

namespace EasyEntry.Droid.Views
{
	[Activity (ParentActivity = typeof (MainView))]
	[MetaData ("android.support.PARENT_ACTIVITY", Value="com.evlanex.easyentry.MainView")]
	public class SettingsView : MvvmCross.Droid.Support.V7.AppCompat.MvxAppCompatActivity, IViewPresenter
	{
		/// <summary>
		/// Created by the first Show and set back to null by Close, so it is null whenever no
		/// presented view model is being shown.
		/// </summary>
		BusyIndicator _busyIndicator;

		/// <summary>
		/// Hides the base property to expose it as SettingsViewModel; the cast throws if a
		/// different view model type is bound.
		/// </summary>
		new SettingsViewModel ViewModel { 
			get { 
				return (SettingsViewModel) base.ViewModel; 
			} 
		}

		//Registers a view with the App view presenter.
		void RegisterAsViewPresenter (bool register=true)
		{
			var viewPresenter = Mvx.Resolve<IAppViewPresenter> ();
			if (register) {
				viewPresenter.Register (typeof (SaveSettingsViewModel), this);
			} else {
				viewPresenter.Unregister (this);
			}
		}

		/// <summary>
		/// Listen for domainId authomplete text changed event
		/// </summary>
		CancellationTokenSource ctsSearchDomain;
		async void OnTxtViewDomainTextChanged (object sender, Android.Text.TextChangedEventArgs e)
		{
			string enteredDomain = null;
			string[] domains = null;
			var txtViewDomain = FindViewById<AutoCompleteTextView> (Resource.Id.txtViewDomain);
			try {
				// Cancels the search started by the previous keystroke so that the token passed
				// below belongs only to the latest text.
				if (ctsSearchDomain != null)
					ctsSearchDomain.Cancel ();
				ctsSearchDomain = new CancellationTokenSource ();

				Console.WriteLine ("OnTxtViewDomainTextChanged - Text Changed {0}", txtViewDomain.Text);
				// Blank text skips the search and leaves domains null, so the adapter below is
				// only cleared; any failure other than cancellation also falls through with
				// domains null.
				if (!string.IsNullOrWhiteSpace (txtViewDomain.Text)) {
					enteredDomain = txtViewDomain.Text;
					domains = await Mvx.Resolve<ITicketService> ().SearchDomain (enteredDomain, ctsSearchDomain.Token);
					Console.WriteLine ("OnTxtViewDomainTextChanged - domains obtained {0} for {1}", domains != null ? domains.Length.ToString () : "", enteredDomain);
				}
			} catch (OperationCanceledException) {
				Console.WriteLine ("OnTxtViewDomainTextChanged - Cancelled for {0}", enteredDomain ?? "{null}");
				// A search that ends cancelled returns here without touching the adapter, leaving
				// the list to the newer search.
				return;
			} catch (Exception) {
				Console.WriteLine ("OnTxtViewDomainTextChanged - error");
			}

			var adapter = (ArrayAdapter)txtViewDomain.Adapter;
			Console.WriteLine ("OnTxtViewDomainTextChanged - clear adapter for {0}", enteredDomain ?? "{null}");
			adapter.Clear ();
			if (domains != null) {
				Console.WriteLine ("OnTxtViewDomainTextChanged - adding items to adapter for {0}", enteredDomain ?? "{null}");
				adapter.AddAll (domains.ToList ());
			}

			adapter.NotifyDataSetChanged ();
			// Re-runs the filter on the entered text so the dropdown reflects the new items; for
			// blank text enteredDomain is still null here.
			adapter.Filter.InvokeFilter (enteredDomain);

		}


		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);

			SetContentView (Resource.Layout.SettingsView);
			RegisterAsViewPresenter ();
			var setDefaultsCheckBox = FindViewById<CheckBox> (Resource.Id.setDefaults);
			SupportActionBar.SetDisplayShowHomeEnabled (true);

			var txtViewAgreement = FindViewById<TextView> (Resource.Id.txtViewAgreement);
			// Without an application id, Up navigation is hidden and tapping the agreement text
			// opens the sign-up page in a browser; once an id exists, the agreement text is hidden
			// and Up is shown.
			if (string.IsNullOrWhiteSpace (ViewModel.SettingsService.Settings.ApplicationId)) {
				SupportActionBar.SetDisplayHomeAsUpEnabled (false);
				txtViewAgreement.Click += (s, e) => {
					var url = Android.Net.Uri.Parse ("https://www.ticketing.example/sign-up");
					var intent = new Intent (Intent.ActionView, url);
					StartActivity (intent);
				};
			} else {
				txtViewAgreement.Visibility = Android.Views.ViewStates.Gone;
				SupportActionBar.SetDisplayHomeAsUpEnabled (true);
			}



			var txtViewDomain = FindViewById<AutoCompleteTextView> (Resource.Id.txtViewDomain);
			// The adapter starts empty and is filled only by OnTxtViewDomainTextChanged, which
			// casts it back to ArrayAdapter.
			txtViewDomain.Adapter = new ArrayAdapter (this, Resource.Layout.SmallSpinnerListItem);
			txtViewDomain.TextChanged += OnTxtViewDomainTextChanged;
			this.HideKeyboardOnLostFocus (Resource.Id.txtViewDomain);

			this.HideKeyboardOnLostFocus (Resource.Id.txtViewApiKey);

			var txtViewApiKey = FindViewById<EditText> (Resource.Id.txtViewApiKey);
			txtViewDomain.EditorAction += OnKeyboardAction;
			txtViewApiKey.EditorAction += OnKeyboardAction;
		}

		void OnKeyboardAction (object sender, TextView.EditorActionEventArgs e)
		{
			// check for "done"
			if (e.ActionId == ImeAction.Done) {
				this.HideKeyboard ();
				this.ViewModel.SaveCommand.Execute ();
			}
		}


		protected override void OnDestroy ()
		{
			base.OnDestroy ();
			// Undoes the registration made in OnCreate and tears down any busy indicator that is
			// still showing.
			RegisterAsViewPresenter (false);
			if (_busyIndicator != null) {
				_busyIndicator.OnDestroy ();
			}
		}

		#region IViewPresenter implementation
		public void AddPresentationHintHandler<THint> (Func<THint, bool> action) where THint : MvxPresentationHint{
		}

		public void ChangePresentation (MvxPresentationHint hint)
		{
		}

		public void Show (MvxViewModelRequest request)
		{
			// Loads the requested view model here; the busy indicator is built only once, bound to
			// that view model, and is then used by Close.
			IMvxViewModel viewModel = Mvx.Resolve<IMvxViewModelLoader> ().LoadViewModel (request, null);
			ViewModel.IsBusy = true;
			if (_busyIndicator == null) {
				_busyIndicator = new BusyIndicator ((ViewGroup)FindViewById (Android.Resource.Id.Content), (BaseViewModel)viewModel);
			}
		}

		public void Close (IMvxViewModel viewModel)
		{
			// Assumes Show has already created _busyIndicator; both busy flags are cleared before
			// the indicator is destroyed.
			_busyIndicator.ViewModel.IsBusy = false;
			ViewModel.IsBusy = false;
			_busyIndicator.OnDestroy ();
			_busyIndicator = null;
		}

		#endregion

		/// <summary>
		/// Cmd home -> navigate back.
		/// </summary>
		public override bool OnOptionsItemSelected (Android.Views.IMenuItem item)
		{
			// The toolbar Home (Up) button navigates back through the view model and consumes the
			// event; every other item goes to the base class.
			if (item.ItemId == Android.Resource.Id.Home) {
				this.GetViewModel<SettingsViewModel> ().NavigateBackCommand.Execute (); 
				return true;
			} else {
				return base.OnOptionsItemSelected (item);
			}
		}
	}
}
