/*
 * Holds the last photo taken or picked and converts it to Base64. TakePhoto and PickPhoto each
 * replace the held photo and return false when no photo comes back. ToBase64 reads whichever photo
 * is held, so it must follow a call that returned true; with nothing held, _Foto is null and the
 * conversion throws.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media;
using Plugin.Media.Abstractions;

namespace Projeto1.Services
{
    public class MediaService
    {
        MediaFile _Foto;

        public async Task<bool> TakePhoto()
        {
            await CrossMedia.Current.Initialize();
            _Foto = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions());
            return _Foto != null;
        }

        public async Task<bool> PickPhoto()
        {
            await CrossMedia.Current.Initialize();
            _Foto = await CrossMedia.Current.PickPhotoAsync();
            return _Foto != null;
        }

        public string ToBase64()
        {
            using (var stream = _Foto.GetStream())
            using (var memoria = new MemoryStream())
            {
                stream.CopyTo(memoria);
                return Convert.ToBase64String(memoria.ToArray());
            }
        }
    }
}
