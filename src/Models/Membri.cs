/*
 * Describes one member record for Newtonsoft.Json, mapping each property to the JSON key named in
 * its JsonProperty attribute.
 */
using Newtonsoft.Json;

namespace CyvaVia.Models
{
    public class Membri
    {
        [JsonProperty("Nume")]
        public string Nume { get; set; }
        [JsonProperty("Cnp")]
        public string Cnp { get; set; }
        [JsonProperty("Sex")]
        public string Sex { get; set; }
        [JsonProperty("GradRudenie")]
        public string GradRudenie { get; set; }
        [JsonProperty("DataNasterii")]
        public string DataNasterii { get; set; }
        /// <summary>
        /// A missing CetateanStrain key leaves false, the bool default.
        /// </summary>
        [JsonProperty("CetateanStrain")]
        public bool CetateanStrain { get; set; }
        /// <summary>
        /// The key "SerieCI" differs in case from the property name, so the attribute fixes the
        /// wire name. Properties typed object take any JSON value: a primitive arrives as its .NET
        /// value, an object or array stays a Json.NET token.
        /// </summary>
        [JsonProperty("SerieCI")]
        public object SerieCi { get; set; }
        [JsonProperty("NrCi")]
        public object NrCi { get; set; }
        [JsonProperty("IsGospodariePersoanaJuridica")]
        public object IsGospodariePersoanaJuridica { get; set; }
        [JsonProperty("IsGospodarieStrainas")]
        public object IsGospodarieStrainas { get; set; }
        [JsonProperty("Address")]
        public object Address { get; set; }
        [JsonProperty("Phone")]
        public object Phone { get; set; }
        [JsonProperty("Email")]
        public object Email { get; set; }
        [JsonProperty("Person")]
        public object Person { get; set; }
        [JsonProperty("Company")]
        public object Company { get; set; }
    }
}
