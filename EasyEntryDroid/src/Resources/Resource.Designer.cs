// Resource ids of the app, written by hand in place of the file an Android build generates.
namespace EasyEntry.Droid
{
  public partial class Resource
  {
    public static class Id
    {
      public const int action_settings = 0x7f050000, btnSave = 0x7f050001, cameraPreview = 0x7f050002,
        chkDisplayScanResultUntilTap = 0x7f050003, contentPanel = 0x7f050004, imgStatus = 0x7f050005,
        resultMessage = 0x7f050006, setDefaults = 0x7f050007, spinnerCamera = 0x7f050008,
        txtDeviceName = 0x7f050009, txtValidationError = 0x7f05000a, txtVersion = 0x7f05000b,
        txtViewAgreement = 0x7f05000c, txtViewApiKey = 0x7f05000d, txtViewDomain = 0x7f05000e,
        webViewTicketDetails = 0x7f05000f;
    }

    public static class Layout
    {
      public const int MainView = 0x7f030000, ScanTicketView = 0x7f030001, SettingsView = 0x7f030002,
        SmallSpinnerListItem = 0x7f030003, SplashScreen = 0x7f030004, TicketValidatedView = 0x7f030005,
        TicketValidationView = 0x7f030006;
    }

    public static class Drawable
    {
      public const int invalid = 0x7f020000, previouslyused = 0x7f020001, transferred = 0x7f020002,
        unknown = 0x7f020003, valid = 0x7f020004, wrongevent = 0x7f020005;
    }

    public static class Color
    {
      public const int status_invalid = 0x7f060000, status_questionable = 0x7f060001, status_valid = 0x7f060002;
    }

    public static class Menu
    {
      public const int MainViewMenu = 0x7f070000;
    }

    public static class String
    {
      public const int action_settings = 0x7f040000, app_name = 0x7f040001;
    }
  }
}
