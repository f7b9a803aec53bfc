// Stand-in for the phone's GPS (package Xam.Plugin.Geolocator, not served here): the position is
// read from the environment variable PROJETO1_GPS ("latitude,longitude"); without it, it fails as
// a device without a fix does.
using System;
using System.Globalization;
using System.Threading.Tasks;

namespace Plugin.Geolocator
{
    public static class CrossGeolocator
    {
        public static Abstractions.IGeolocator Current { get; } = new Abstractions.Geolocator();
    }
}

namespace Plugin.Geolocator.Abstractions
{
    public interface IGeolocator
    {
        Task<Position> GetPositionAsync(TimeSpan? timeout = null);
    }

    public class Position
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public class GeolocationException : Exception
    {
        public GeolocationException(string message) : base(message)
        {
        }
    }

    class Geolocator : IGeolocator
    {
        public Task<Position> GetPositionAsync(TimeSpan? timeout = null)
        {
            var partes = (Environment.GetEnvironmentVariable("PROJETO1_GPS") ?? "").Split(',');
            if (partes.Length != 2
                || !double.TryParse(partes[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var latitude)
                || !double.TryParse(partes[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var longitude))
                throw new GeolocationException("Posição indisponível.");
            return Task.FromResult(new Position { Latitude = latitude, Longitude = longitude });
        }
    }
}
