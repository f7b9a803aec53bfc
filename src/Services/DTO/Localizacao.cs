/*
 * A position's latitude and longitude, kept as strings in the form the location service produces.
 */
namespace Projeto1.Services.DTO
{
    public class Localizacao
    {
        public string Latitude { get; set; }

        public string Longitude { get; set; }
    }
}
