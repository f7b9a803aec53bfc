/*
 * Credential pair serialized with the JSON keys usuario and senha.
 */
using Newtonsoft.Json;

namespace Projeto1.Model
{
    class Login
    {
        [JsonProperty(PropertyName = "usuario")]
        public string Usuario { get; set; }

        [JsonProperty(PropertyName = "senha")]
        public string Senha { get; set; }
    }
}
