/*
 * Realm-stored fuel entry filled from the JSON keys codigo and descricao, with a local integer
 * primary key.
 */
using Newtonsoft.Json;
using Realms;

namespace Projeto1.Model
{
    public class Combustivel : RealmObject
    {
        /// <summary>
        /// Ignored by JSON, so a deserialized object keeps Id 0 until code assigns it.
        /// </summary>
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
        public Combustivel()
        {

        }
    }
}
