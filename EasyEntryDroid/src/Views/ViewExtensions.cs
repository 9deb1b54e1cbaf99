/*
 * Adds Activity and view helpers used by the screens: a typed view-model getter, a custom window
 * title, showing and hiding the soft keyboard, and a large-screen check.
 */
using Android.App;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;

namespace EasyEntry.Droid.Views
{
	public static class ViewExtensions
	{
		public static T GetViewModel<T> (this IMvxView view) where T : IMvxViewModel
		{
			// Casts without checking, so a view bound to a different view model type throws
			// InvalidCastException.
			return (T)view.ViewModel;
		}

		public static void SetWindowTitle (this Activity activity, int windowTitleId)
		{
			// Android requires window features to be requested before content is set, so this must
			// run before SetContentView.
			activity.RequestWindowFeature (WindowFeatures.CustomTitle);
			activity.Window.SetFeatureInt (WindowFeatures.CustomTitle, windowTitleId);
		}

		public static void HideKeyboardOnLostFocus (this Activity activity, int id)
		{
			var editText = (EditText)activity.FindViewById (id);
			editText.FocusChange += (s, e) => {
				// Shows the keyboard when the field gains focus and hides it when focus leaves;
				// the id must name an EditText or the cast above throws.
				if (s == editText) {
					var inputMethodManager = (InputMethodManager)activity.GetSystemService (Activity.InputMethodService);
					if (e.HasFocus) {
						inputMethodManager.ShowSoftInput (editText, ShowFlags.Implicit);
					} else {
						inputMethodManager.HideSoftInputFromWindow (editText.WindowToken, HideSoftInputFlags.NotAlways);
					}
				}
			};
		}

		/// <summary>
		/// Hides the keyboard.
		/// http://stackoverflow.com/questions/1109022/close-hide-the-android-soft-keyboard
		/// </summary>
		public static void HideKeyboard (this Activity activity)
		{
			var view = activity.CurrentFocus;
			// With no focused view there is no window token to hide from, so nothing happens.
			if (view != null) {
				var inputMethodManager = (InputMethodManager)activity.GetSystemService (Activity.InputMethodService);
				inputMethodManager.HideSoftInputFromWindow (view.WindowToken, HideSoftInputFlags.NotAlways);
			}
		}

		/// <summary>
		/// Determines whether [is screen large] [the specified a].
		/// http://stackoverflow.com/questions/941272/how-do-detect-a-tablet-um-ipad-android-programmatically
		/// </summary>
		/// <returns><c>true</c> if [is screen large] [the specified a]; otherwise, <c>false</c>.</returns>
		public static bool IsScreenLarge (this Activity a)
		{
			// Masks out only the size bits of the layout; large and xlarge count as large, while
			// normal and small do not.
			var screenLayout = a.Resources.Configuration.ScreenLayout & Android.Content.Res.ScreenLayout.SizeMask;
			return screenLayout == Android.Content.Res.ScreenLayout.SizeLarge || screenLayout == Android.Content.Res.ScreenLayout.SizeXlarge;
		}
	}
}
