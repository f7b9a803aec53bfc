using System.Threading.Tasks;
using ZXing.Mobile;

namespace Projeto1.Services
{
    public static class QRCodeService
    {
        /// <summary>
        /// The scanned text, or "" when the scan is cancelled.
        /// </summary>
        public static async Task<string> ReadQRCode()
        {
            var resultado = await new MobileBarcodeScanner().Scan();
            return resultado?.Text ?? "";
        }
    }
}
