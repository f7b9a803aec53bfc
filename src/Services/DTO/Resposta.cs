using Newtonsoft.Json;

namespace Projeto1.Services.DTO
{
    /// <summary>
    /// Server's answer: a token after a login, or the message of a refusal.
    /// </summary>
    public class Resposta
    {
        [JsonProperty(PropertyName = "token")]
        public string Token { get; set; }

        [JsonProperty(PropertyName = "mensagem")]
        public string Mensagem { get; set; }
    }
}
