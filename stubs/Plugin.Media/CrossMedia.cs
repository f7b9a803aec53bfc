// Stand-in for the phone's camera and gallery (package Xam.Plugin.Media, not served here): it
// asks, through a prompt on the main page, for the path of an image file and hands that file
// back; no file means no photo.
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static Abstractions.IMedia Current { get; } = new Abstractions.Media();
    }
}

namespace Plugin.Media.Abstractions
{
    public interface IMedia
    {
        Task<bool> Initialize();
        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);
        Task<MediaFile> PickPhotoAsync();
    }

    public class StoreCameraMediaOptions
    {
    }

    public class MediaFile
    {
        public MediaFile(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public Stream GetStream() => File.OpenRead(Path);
    }

    class Media : IMedia
    {
        public Task<bool> Initialize() => Task.FromResult(true);

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options) => Pedir("Câmera");

        public Task<MediaFile> PickPhotoAsync() => Pedir("Galeria");

        static async Task<MediaFile> Pedir(string origem)
        {
            var caminho = await Application.Current.MainPage.DisplayPromptAsync(origem, "Caminho de um arquivo de imagem:");
            return File.Exists(caminho) ? new MediaFile(caminho) : null;
        }
    }
}
