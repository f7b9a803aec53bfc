/*
 * Realm entity for a fleet type read from the server's JSON through codigo and descricao. Id is
 * excluded from JSON and is assigned locally as the primary key during download.
 */
using Newtonsoft.Json;
using Realms;

namespace Projeto1.Model
{
    /// <summary>
    /// Fleet type cached locally; Frota.Tipo holds its Codigo.
    /// </summary>
    public class TiposFrota : RealmObject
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
        public TiposFrota()
        {

        }
    }
}
