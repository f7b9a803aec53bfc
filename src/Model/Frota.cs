/*
 * Realm-stored fleet entry read from the JSON keys codigo, descricao, tipo and esteira, keyed by a
 * local integer Id.
 */
using Newtonsoft.Json;
using Realms;

namespace Projeto1.Model
{
    public class Frota : RealmObject
    {
        /// <summary>
        /// Skipped during JSON (de)serialization, so it stays 0 unless assigned before the object
        /// is stored under this primary key.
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

        [JsonProperty(PropertyName = "tipo")]
        [Preserve]
        public string Tipo { get; set; }

        [JsonProperty(PropertyName = "esteira")]
        [Preserve]
        public string Esteira { get; set; }

        [Preserve]
        public Frota() //construtor da classe
        {

        }
    }
}
