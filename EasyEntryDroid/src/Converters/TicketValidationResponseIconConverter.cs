/*
 * Two MvvmCross value converters turn a ticket validation status into the icon and the background
 * colour of the result screen. Both cast the bound value straight to the status enum and throw for
 * any value outside the listed cases. Neither supports binding back.
 */
namespace EasyEntry.Droid.Converters
{
  using MvvmCross.Platform.Converters;

  using System;
  using System.Globalization;

  /// <summary>
  /// Maps each status to a drawable resource id, so the binding target receives an int rather than
  /// a drawable.
  /// </summary>
  public class TicketValidationResponseIconConverter :
    IMvxValueConverter
  {
    public object Convert(object value,
      Type targetType,
      object parameter,
      CultureInfo culture)
    {
      switch ((EvlaNex.Api.Ticket.TicketValidationStatus)value)
      {
        case EvlaNex.Api.Ticket.TicketValidationStatus.Success:
          return Resource.Drawable.valid;

        case EvlaNex.Api.Ticket.TicketValidationStatus.CheckID:
          return Resource.Drawable.wrongevent;

        // PaymentDueAndCheckId shares the wrong-event icon, while the background converter groups it
        // with CheckID and AlreadyAdmitted.
        case EvlaNex.Api.Ticket.TicketValidationStatus.PaymentDueAndCheckId:
          return Resource.Drawable.wrongevent;

        case EvlaNex.Api.Ticket.TicketValidationStatus.AlreadyAdmitted:
          return Resource.Drawable.previouslyused;

        case EvlaNex.Api.Ticket.TicketValidationStatus.PaymentDue:
          return Resource.Drawable.transferred;

        case EvlaNex.Api.Ticket.TicketValidationStatus.NotFound:
          return Resource.Drawable.invalid;

        case EvlaNex.Api.Ticket.TicketValidationStatus.Expired:
          return Resource.Drawable.unknown;

        // Reached only for enum values not listed above, for example a status added to the enum
        // later.
        default:
          throw new ArgumentOutOfRangeException("value");
      }
    }

    public object ConvertBack(object value,
      Type targetType,
      object parameter,
      CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }

  /// <summary>
  /// Sorts the statuses into three colour groups (valid, questionable, invalid) and returns a
  /// resolved Android Color.
  /// </summary>
  public class TicketValidationResponseBkgndColorConverter :
    IMvxValueConverter
  {
    public object Convert(object value,
      Type targetType,
      object parameter,
      CultureInfo culture)
    {
      int idColor;

      switch ((EvlaNex.Api.Ticket.TicketValidationStatus)value)
      {
        case EvlaNex.Api.Ticket.TicketValidationStatus.Success:
          idColor = Resource.Color.status_valid;
          break;

        // These statuses fall through to one shared colour.
        case EvlaNex.Api.Ticket.TicketValidationStatus.CheckID:
        case EvlaNex.Api.Ticket.TicketValidationStatus.PaymentDueAndCheckId:
        case EvlaNex.Api.Ticket.TicketValidationStatus.AlreadyAdmitted:
          idColor = Resource.Color.status_questionable;
          break;

        case EvlaNex.Api.Ticket.TicketValidationStatus.PaymentDue:
        // This group is the same one that ValidationMsgViewParser.GetTextColor draws in black
        // text, so the message stays readable on this background.
        case EvlaNex.Api.Ticket.TicketValidationStatus.NotFound:
        case EvlaNex.Api.Ticket.TicketValidationStatus.Expired:
          idColor = Resource.Color.status_invalid;
          break;

        default:
          throw new ArgumentOutOfRangeException("value");
      }

      // A colour resource needs a Context to be resolved, so it is taken from the current top
      // activity that MvvmCross tracks; the conversion therefore depends on an activity being in
      // front when the binding fires.
      int color = Android.Support.V4.Content.ContextCompat.GetColor(MvvmCross.Platform.Mvx.Resolve<MvvmCross.Platform.Droid.Platform.IMvxAndroidCurrentTopActivity>().Activity, idColor);

      return new Android.Graphics.Color(color);
    }

    public object ConvertBack(object value,
      Type targetType,
      object parameter,
      CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}
