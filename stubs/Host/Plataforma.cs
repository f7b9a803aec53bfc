// Part of the host stand-in: what Xamarin.Forms' platform gives Forms on a phone (main thread,
// timers, sizes, system resources), here for a console program with no screen.
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Host
{
    class Plataforma : IPlatformServices
    {
        readonly Hospedeiro hospedeiro;

        public Plataforma(Hospedeiro hospedeiro)
        {
            this.hospedeiro = hospedeiro;
        }

        public bool IsInvokeRequired => !hospedeiro.NaThreadPrincipal;

        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// Always Light here; Forms on a device reports the theme the system is set to.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => hospedeiro.Post(_ => action(), null);

        public Ticker CreateTicker() => new Relogio(hospedeiro);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => throw new NotSupportedException();

        public string GetMD5Hash(string input) => throw new NotSupportedException();

        /// <summary>
        /// Every named size gives 14 here, whatever the size or element type. A real platform
        /// returns a different font size for each NamedSize.
        /// </summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;

        public Color GetNamedColor(string name) => Color.Default;

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();

        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

        public void OpenUriAction(Uri uri) => throw new NotSupportedException();

        public void QuitApplication() => Environment.Exit(0);

        /// <summary>
        /// Always an empty SizeRequest here; a real platform measures the native control.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest();

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => hospedeiro.Post(__ =>
            {
                if (!callback())
                    timer.Dispose();
            }, null), null, interval, interval);
        }

        class Relogio : Ticker
        {
            readonly Hospedeiro hospedeiro;
            Timer timer;

            public Relogio(Hospedeiro hospedeiro)
            {
                this.hospedeiro = hospedeiro;
            }

            protected override void EnableTimer() =>
                timer = new Timer(_ => hospedeiro.Post(__ => SendSignals(), null), null, 16, 16);

            protected override void DisableTimer() => timer?.Dispose();
        }
    }

    class RecursosDoSistema : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}
