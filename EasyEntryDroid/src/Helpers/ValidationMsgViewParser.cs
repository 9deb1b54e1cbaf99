/*
 * Wraps a validation message in a small HTML page and loads it into the resultMessage WebView of
 * the given view. The text colour is picked from the status so that it contrasts with the
 * background colour chosen by the colour converter.
 */
namespace EasyEntry.Droid.Helpers
{
  using Ticket = EvlaNex.Api.Ticket;

  using System;

  using Android.Webkit;

  using Android.Graphics;

  using Android.Views;

  public static class ValidationMsgViewParser
  {
    /// <summary>
    /// The doubled braces are escapes for string.Format; {0} receives the text colour.
    /// </summary>
    private static readonly string CssFormatData =
        "*{{margin: 0}}  " +
        "html, body {{background-color:transparent;}} " +
        "body {{font-size: 20px;}} " +
        "body *{{text-align: center; color: {0};}}";

    /// <summary>
    /// {0} receives the CSS built above and {1} the message body.
    /// </summary>
    private static readonly string HtmlFormatData =
        "<!DOCTYPE html>" +
        "<html>" +
        "<head>" +
        "<meta charset=\"utf-8\">" +
        "<style>{0}</style>" +
        "</head>" +
        "<body>{1}</body>" +
        "</html>";

    public static void SetMessage(this View view, string responseMessage, Ticket.TicketValidationStatus status)
    {
      // A message that doesn't start with a tag is treated as plain text, so "Ticket valid"
      // becomes "<h3>Ticket valid</h3>"; a message that is already HTML is inserted unchanged.
      if (!responseMessage.Trim().StartsWith(@"<", StringComparison.InvariantCultureIgnoreCase))
      {
        responseMessage = string.Format("<h3>{0}</h3>", responseMessage);
      }

      string cssData = string.Format(CssFormatData, GetTextColor(status));
      string htmlData = string.Format(HtmlFormatData, cssData, responseMessage);

      WebView messageView = view.FindViewById<WebView>(Resource.Id.resultMessage);

      // I don't want performance issues here
      messageView.Settings.JavaScriptEnabled = false;

      messageView.LoadData(htmlData, "text/html", "utf-8");

      // To remove flash-white
      messageView.SetBackgroundColor(Color.Transparent);
      messageView.SetLayerType(LayerType.Software, null);
    }

    static string GetTextColor(Ticket.TicketValidationStatus status)
    {
      // Black for the statuses that get the invalid background colour, white for all the others.
      return (status == Ticket.TicketValidationStatus.PaymentDue ||
          status == Ticket.TicketValidationStatus.NotFound ||
          status == Ticket.TicketValidationStatus.Expired) ? "black" : "white";
    }
  }
}
