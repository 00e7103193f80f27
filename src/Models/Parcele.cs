/*
 * Models a parcel record and its list of owners for Newtonsoft.Json, with each JSON key fixed by a
 * JsonProperty attribute. Most values, including Suprafata and the date in DataModificarii, are
 * declared as strings rather than numbers or dates.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace CyvaVia.Models
{
    public class Parcele
    {
        [JsonProperty("Denumire")]
        public string Denumire { get; set; }

        [JsonProperty("Suprafata")]
        public string Suprafata { get; set; }

        [JsonProperty("NrTopo")]
        public string NrTopo { get; set; }

        [JsonProperty("Cf")]
        public string Cf { get; set; }

        [JsonProperty("Categorie")]
        public string Categorie { get; set; }

        [JsonProperty("NrBloc")]
        public string NrBloc { get; set; }

        [JsonProperty("Mentiuni")]
        public string Mentiuni { get; set; }

        [JsonProperty("NrCadastral")]
        public string NrCadastral { get; set; }

        [JsonProperty("Localitate")]
        public string Localitate { get; set; }

        [JsonProperty("Adresa")]
        public string Adresa { get; set; }

        [JsonProperty("Tarla")]
        public string Tarla { get; set; }

        [JsonProperty("TitluProprietate")]
        public string TitluProprietate { get; set; }

        /// <summary>
        /// A JSON null or missing key leaves this list null rather than empty, so callers must
        /// check before iterating.
        /// </summary>
        [JsonProperty("ProprietariParcela")]
        public List<ProprietariParcela> ProprietariParcela { get; set; }
    }

    public class ProprietariParcela
    {
        [JsonProperty("NumeProprietar")]
        public string NumeProprietar { get; set; }

        /// <summary>
        /// CotaParte is a long, so it holds whole values only; a missing key leaves 0.
        /// </summary>
        [JsonProperty("CotaParte")]
        public long CotaParte { get; set; }

        [JsonProperty("TipProprietar")]
        public string TipProprietar { get; set; }

        [JsonProperty("DataModificarii")]
        public string DataModificarii { get; set; }
    }
}
