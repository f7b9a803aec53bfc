// Stand-in for the phone's QR scanner (package ZXing.Net.Mobile, not served here): it asks,
// through a prompt on the main page, for the text that the camera would read; cancelled or
// empty gives no result.
using System.Threading.Tasks;
using Xamarin.Forms;
using ZXing;

namespace ZXing.Mobile
{
    public class MobileBarcodeScanner
    {
        public async Task<Result> Scan()
        {
            var texto = await Application.Current.MainPage.DisplayPromptAsync("QR Code", "Texto lido pela câmera:");
            return string.IsNullOrEmpty(texto) ? null : new Result(texto, null, null, BarcodeFormat.QR_CODE);
        }
    }
}
