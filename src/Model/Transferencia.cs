/*
 * Defines the locally stored transfer record and the flat JSON shape the server receives. A new
 * Transferencia starts with the logged-in user, the current moment, placeholder text in its three
 * selection fields and empty strings everywhere else. StatusImage and ErrorMessage record how the
 * last send went. TransferenciaJson holds the same values as strings, adds the session token and
 * leaves out the status fields. The sync code fills it field by field and formats Data as
 * yyyy-MM-dd.
 */
using Newtonsoft.Json;
using Realms;
using System;
using Projeto1.Services;

namespace Projeto1.Model
{
    /// <summary>
    /// Realm-persisted fuel transfer between two filling points.
    /// </summary>
    public class Transferencia : RealmObject
    {
        [Preserve]
        public Transferencia()
        {

        }

        /// <summary>
        /// Copies every field except Usuario, which takes its initializer, so the copy belongs to
        /// whoever is logged in when it is made. The result is a new object that is not yet added
        /// to any Realm.
        /// </summary>
        public Transferencia(Transferencia transferencia) //construtor de cópia
        {
            this.Data = transferencia.Data;
            this.Hora = transferencia.Hora;
            this.Origem = transferencia.Origem;
            this.Destino = transferencia.Destino;
            this.Combustivel = transferencia.Combustivel;
            this.Quantidade = transferencia.Quantidade;
            this.Foto = transferencia.Foto;
            this.Observacoes = transferencia.Observacoes;
            this.Datasys = transferencia.Datasys;
            this.Horasys = transferencia.Horasys;
            this.Latitude = transferencia.Latitude;
            this.Longitude = transferencia.Longitude;
            this.StatusImage = transferencia.StatusImage;
            this.ErrorMessage = transferencia.ErrorMessage;
        }

        /// <summary>
        /// Read from Settings at construction time. The sync sends only rows whose Usuario matches
        /// the user logged in when it runs.
        /// </summary>
        [Preserve] public string Usuario { get; set; } = Settings.Usuario;

        /// <summary>
        /// Realm stores dates as DateTimeOffset, so the DateTime.Now default is converted using the
        /// device's local offset.
        /// </summary>
        [Preserve] public DateTimeOffset Data { get; set; } = DateTime.Now;

        [Preserve] public string Hora { get; set; } = "";

        /// <summary>
        /// These placeholder texts are ordinary stored values and are sent as they are if they are
        /// never replaced.
        /// </summary>
        [Preserve] public string Origem { get; set; } = "Clique para selecionar";

        [Preserve] public string Destino { get; set; } = "Clique para selecionar";

        [Preserve] public string Combustivel { get; set; } = "Clique para selecionar";

        [Preserve] public string Quantidade { get; set; } = "";

        [Preserve] public string Foto { get; set; } = "";

        [Preserve] public string Observacoes { get; set; } = "";

        [Preserve] public string Datasys { get; set; } = "";

        [Preserve] public string Horasys { get; set; } = "";

        [Preserve] public string Latitude { get; set; } = "";

        [Preserve] public string Longitude { get; set; } = "";

        /// <summary>
        /// The sync sets this to "sent.png" or "error.png". A row with any other value, including
        /// this empty default, is sent on the next sync.
        /// </summary>
        [Preserve] public string StatusImage { get; set; } = "";

        [Preserve] public string ErrorMessage { get; set; } = "";
    }

    /// <summary>
    /// Every field is a string, so dates and numbers reach the server exactly as they were
    /// formatted locally.
    /// </summary>
    public class TransferenciaJson
    {
        [JsonProperty(PropertyName = "data")]
        public string Data { get; set; }

        [JsonProperty(PropertyName = "hora")]
        public string Hora { get; set; }

        [JsonProperty(PropertyName = "origem")]
        public string Origem { get; set; }

        [JsonProperty(PropertyName = "destino")]
        public string Destino { get; set; }

        [JsonProperty(PropertyName = "combustivel")]
        public string Combustivel { get; set; }

        [JsonProperty(PropertyName = "quantidade")]
        public string Quantidade { get; set; }

        [JsonProperty(PropertyName = "foto")]
        public string Foto { get; set; }

        [JsonProperty(PropertyName = "observacoes")]
        public string Observacoes { get; set; }

        [JsonProperty(PropertyName = "datasys")]
        public string Datasys { get; set; }

        [JsonProperty(PropertyName = "horasys")]
        public string Horasys { get; set; }

        [JsonProperty(PropertyName = "latitude")]
        public string Latitude { get; set; }

        [JsonProperty(PropertyName = "longitude")]
        public string Longitude { get; set; }

        /// <summary>
        /// Transferencia has no matching field; the sync fills this from Settings.Token.
        /// </summary>
        [JsonProperty(PropertyName = "token")]
        public string Token { get; set; }
    }
}
