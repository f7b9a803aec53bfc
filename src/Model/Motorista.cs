/*
 * Realm entity for a driver read from the server's JSON through codigo and descricao. Id is
 * ignored by JSON and is set locally as the primary key when the list is downloaded.
 */
using Newtonsoft.Json;
using Realms;

namespace Projeto1.Model
{
    /// <summary>
    /// Driver cached locally.
    /// </summary>
    public class Motorista : RealmObject
    {
        [Newtonsoft.Json.JsonIgnore]
        [Preserve]
        [PrimaryKey]
        public int Id { get; set; }

        [JsonProperty(PropertyName = "codigo")]
        [Preserve]
        public string Codigo { get; set; }

        [JsonProperty(PropertyName = "descricao")]
        [Preserve]
        public string Descricao { get; set; }

        [Preserve]
        public Motorista()
        {

        }
    }
}
