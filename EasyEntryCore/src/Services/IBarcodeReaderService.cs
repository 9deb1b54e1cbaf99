/*
 * Barcode source contract: set a value directly or read one asynchronously.
 */
using System.Threading.Tasks;

namespace EasyEntry.Core.Services
{
	public interface IBarcodeReaderService
	{
		void SetBarcode(string barcode);
		Task<string> ReadBarcodeAsync();
	}
}
