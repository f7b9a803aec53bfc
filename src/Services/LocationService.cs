using System;
using System.Globalization;
using System.Threading.Tasks;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Projeto1.Services.DTO;

namespace Projeto1.Services
{
    public static class LocationService
    {
        static Position _Posicao;

        /// <summary>
        /// Refreshes the kept position; a failure keeps the old one and never throws.
        /// </summary>
        public static async Task UpdateLocation()
        {
            try
            {
                _Posicao = await CrossGeolocator.Current.GetPositionAsync(TimeSpan.FromSeconds(10));
            }
            catch
            {
            }
        }

        /// <summary>
        /// Throws when no position can be had.
        /// </summary>
        public static async Task<Localizacao> GetLocation()
        {
            if (_Posicao == null)
                _Posicao = await CrossGeolocator.Current.GetPositionAsync(TimeSpan.FromSeconds(10));

            return new Localizacao
            {
                Latitude = _Posicao.Latitude.ToString(CultureInfo.InvariantCulture),
                Longitude = _Posicao.Longitude.ToString(CultureInfo.InvariantCulture)
            };
        }
    }
}
