/*
 * Maps a JSON object onto text fields, lists of Parcele and Membri, an untyped Contracte list and
 * a Taxe object. JsonProperty fixes the exact spelling of each key, including the lowercase
 * "taxe".
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace CyvaVia.Models
{
    public class ResponseAgricolTax
    {
        [JsonProperty("Volum")]
        public string? Volum { get; set; }

        [JsonProperty("Pozitie")]
        public string? Pozitie { get; set; }

        [JsonProperty("TipGospodarie")]
        public string? TipGospodarie { get; set; }

        [JsonProperty("Localitate")]
        public string? Localitate { get; set; }

        [JsonProperty("TipDetinator")]
        public string? TipDetinator { get; set; }

        [JsonProperty("Strada")]
        public string? Strada { get; set; }

        [JsonProperty("Parcele")]
        public List<Parcele>? Parcele { get; set; }

        [JsonProperty("Membri")]
        public List<Membri> Membri { get; set; }

        /// <summary>
        /// Declared as List&lt;object&gt;, so Newtonsoft keeps each contract as a generic JSON
        /// token and not as a typed class.
        /// </summary>
        [JsonProperty("Contracte")]
        public List<object> Contracte { get; set; }

        [JsonProperty("taxe")]
        public Taxe Taxe { get; set; }
    }
}
