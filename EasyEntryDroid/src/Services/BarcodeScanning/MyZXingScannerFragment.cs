/*
 * The scanner fragment that ScanTicketView puts into its CameraPreview and finds again among its
 * child fragments; the camera and the decoding come from ZXing.Mobile's scanner fragment.
 */
namespace EasyEntry.Droid.Services.BarcodeScanning
{
  using ZXing.Mobile;

  public class MyZXingScannerFragment : ZXingScannerFragment
  {
  }
}
