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
        case EvlaNex.Api.Ticket.TicketValidationStatus.Valid:
          return Resource.Drawable.valid;

        case EvlaNex.Api.Ticket.TicketValidationStatus.WrongEvent:
          return Resource.Drawable.wrongevent;

        // Void shares the wrong-event icon, while the background converter groups it with
        // WrongEvent and PreviouslyUsed.
        case EvlaNex.Api.Ticket.TicketValidationStatus.Void:
          return Resource.Drawable.wrongevent;

        case EvlaNex.Api.Ticket.TicketValidationStatus.PreviouslyUsed:
          return Resource.Drawable.previouslyused;

        case EvlaNex.Api.Ticket.TicketValidationStatus.Transferred:
          return Resource.Drawable.transferred;

        case EvlaNex.Api.Ticket.TicketValidationStatus.InvalidTicket:
          return Resource.Drawable.invalid;

        case EvlaNex.Api.Ticket.TicketValidationStatus.Unknown:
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
        case EvlaNex.Api.Ticket.TicketValidationStatus.Valid:
          idColor = Resource.Color.status_valid;
          break;

        // These statuses fall through to one shared colour.
        case EvlaNex.Api.Ticket.TicketValidationStatus.WrongEvent:
        case EvlaNex.Api.Ticket.TicketValidationStatus.Void:
        case EvlaNex.Api.Ticket.TicketValidationStatus.PreviouslyUsed:
          idColor = Resource.Color.status_questionable;
          break;

        case EvlaNex.Api.Ticket.TicketValidationStatus.Transferred:
        // This group is the same one that ValidationMsgViewParser.GetTextColor draws in black
        // text, so the message stays readable on this background.
        case EvlaNex.Api.Ticket.TicketValidationStatus.InvalidTicket:
        case EvlaNex.Api.Ticket.TicketValidationStatus.Unknown:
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
