/*
 * Defines a fueling record in two shapes: a Realm-persisted object with form defaults and a copy
 * constructor, and a plain class whose values all serialize as text under lowercase JSON keys. The
 * persisted class has Usuario, StatusImage and ErrorMessage, which the JSON class lacks. The JSON
 * class adds a Token that the persisted one lacks.
 */
using Newtonsoft.Json;
using Realms;
using System;
using Projeto1.Services;

namespace Projeto1.Model
{
    public class Abastecimento : RealmObject
    {
        /// <summary>
        /// Parameterless constructor that Realm needs to create objects; Preserve keeps the linker
        /// from stripping it.
        /// </summary>
        [Preserve]
        public Abastecimento()
        {

        }

        /// <summary>
        /// Copies every property except Usuario, which the property initializer fills from the
        /// current Settings.Usuario instead. A copy made after the user changes therefore carries
        /// the new user. The result is a new object not yet added to any realm.
        /// </summary>
        public Abastecimento(Abastecimento abastecimento) //construtor de cópia
        {
            this.Numero = abastecimento.Numero;
            this.Data = abastecimento.Data;
            this.Hora = abastecimento.Hora;
            this.Ponto = abastecimento.Ponto;
            this.Frota = abastecimento.Frota;
            this.Kmh = abastecimento.Kmh;
            this.Hes = abastecimento.Hes;
            this.Motorista = abastecimento.Motorista;
            this.Combustivel = abastecimento.Combustivel;            
            this.Quantidade = abastecimento.Quantidade;
            this.Observacoes = abastecimento.Observacoes;
            this.Foto1 = abastecimento.Foto1;
            this.Foto2 = abastecimento.Foto2;
            this.Foto3 = abastecimento.Foto3;
            this.Datasys = abastecimento.Datasys;
            this.Horasys = abastecimento.Horasys;
            this.Latitude = abastecimento.Latitude;
            this.Longitude = abastecimento.Longitude;
            this.Responsavel = abastecimento.Responsavel;
            this.StatusImage = abastecimento.StatusImage;
            this.ErrorMessage = abastecimento.ErrorMessage;
        }

        /// <summary>
        /// Read from Settings.Usuario when the object is constructed; later changes to the setting
        /// don't alter objects that already exist.
        /// </summary>
        [Preserve] public string Usuario { get; set; } = Settings.Usuario;

        [Preserve] public string Numero { get; set; } = "";

        /// <summary>
        /// DateTime.Now converts implicitly to a DateTimeOffset with the device's local offset,
        /// captured at construction.
        /// </summary>
        [Preserve] public DateTimeOffset Data { get; set; } = DateTime.Now;

        [Preserve] public string Hora { get; set; } = "";

        /// <summary>
        /// Ponto, Frota, Motorista and Combustivel start with this prompt text rather than empty,
        /// so an unselected value reads as that text, not as an empty string.
        /// </summary>
        [Preserve] public string Ponto { get; set; } = "Clique para selecionar";

        [Preserve] public string Frota { get; set; } = "Clique para selecionar";

        [Preserve] public string Kmh { get; set; } = "";

        [Preserve] public string Motorista { get; set; } = "Clique para selecionar";

        [Preserve] public string Combustivel { get; set; } = "Clique para selecionar";

        [Preserve] public string Quantidade { get; set; } = "";

        [Preserve] public string Observacoes { get; set; } = "";

        [Preserve] public string Foto1 { get; set; } = "";

        [Preserve] public string Foto2 { get; set; } = "";

        [Preserve] public string Foto3 { get; set; } = "";

        [Preserve] public string Latitude { get; set; } = "";

        [Preserve] public string Longitude { get; set; } = "";

        [Preserve] public string Datasys { get; set; } = "";

        [Preserve] public string Horasys { get; set; } = "";

        [Preserve] public string Responsavel { get; set; } = "";

        /// <summary>
        /// StatusImage and ErrorMessage are kept by the copy constructor but have no counterpart in
        /// AbastecimentoJson.
        /// </summary>
        [Preserve] public string StatusImage { get; set; } = "";

        [Preserve] public string ErrorMessage { get; set; } = "";

        [Preserve] public string Hes { get; set; } = "";
    }

    /// <summary>
    /// Every value here is text, including Data, which is a DateTimeOffset in Abastecimento, so a
    /// date must be turned into a string to fill it. JsonProperty fixes each key to its lowercase
    /// name whatever the C# property is called.
    /// </summary>
    public class AbastecimentoJson
    {
        [JsonProperty(PropertyName = "data")]
        public string Data { get; set; }

        [JsonProperty(PropertyName = "hora")]
        public string Hora { get; set; }

        [JsonProperty(PropertyName = "ponto")]
        public string Ponto { get; set; }

        [JsonProperty(PropertyName = "frota")]
        public string Frota { get; set; }

        [JsonProperty(PropertyName = "kmh")]
        public string Kmh { get; set; }

        [JsonProperty(PropertyName = "hes")]
        public string Hes { get; set; }

        [JsonProperty(PropertyName = "motorista")]
        public string Motorista { get; set; }

        [JsonProperty(PropertyName = "combustivel")]
        public string Combustivel { get; set; }

        [JsonProperty(PropertyName = "quantidade")]
        public string Quantidade { get; set; }

        [JsonProperty(PropertyName = "observacoes")]
        public string Observacoes { get; set; }

        [JsonProperty(PropertyName = "foto1")]
        public string Foto1 { get; set; }

        [JsonProperty(PropertyName = "foto2")]
        public string Foto2 { get; set; }

        [JsonProperty(PropertyName = "foto3")]
        public string Foto3 { get; set; }

        [JsonProperty(PropertyName = "latitude")]
        public string Latitude { get; set; }

        [JsonProperty(PropertyName = "longitude")]
        public string Longitude { get; set; }

        [JsonProperty(PropertyName = "datasys")]
        public string Datasys { get; set; }

        [JsonProperty(PropertyName = "horasys")]
        public string Horasys { get; set; }

        /// <summary>
        /// Token exists only in this class; Abastecimento has no field to hold it.
        /// </summary>
        [JsonProperty(PropertyName = "token")]
        public string Token { get; set; }

        [JsonProperty(PropertyName = "responsavel")]
        public string Responsavel { get; set; }
    }

}
