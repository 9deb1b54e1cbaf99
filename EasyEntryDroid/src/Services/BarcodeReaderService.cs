/*
 * Turns the scanner callback into an awaitable result: ReadBarcodeAsync starts a new pending task,
 * and SetBarcode completes it.
 */
namespace EasyEntry.Droid.Services
{
  using Core.Services;

  using System.Threading.Tasks;

  public class BarcodeReaderService :
    IBarcodeReaderService
  {
    TaskCompletionSource<string> _tcs;

    public void SetBarcode(string barcode)
    {
      // Throws if called before ReadBarcodeAsync, or twice for the same read.
      _tcs.SetResult(barcode);
    }

    public Task<string> ReadBarcodeAsync()
    {
      _tcs = new TaskCompletionSource<string>();

      return _tcs.Task;
    }
  }
}
