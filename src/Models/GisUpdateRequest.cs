/*
 * Defines the Newtonsoft.Json shape of an update request: a QueryUpdate naming the target ID, a
 * title, and data holding an attribute dictionary plus a geometry written under "geometry".
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace CyvaVia.Models
{
    public class GisUpdateManagerObject
    {
        [JsonProperty("query")]
        public QueryUpdate? Query { get; set; }
        [JsonProperty("title")]
        public string? Title { get; set; }
        [JsonProperty("data")]
        public Data? Data { get; set; }
    }
    public class Data
    {
        [JsonProperty("attributes")]
        public Dictionary<string, object?>? Attributes { get; set; }
        [JsonProperty("geometry")]
        public GeometryUpdate GeometryUpdate { get; set; }
    }
}
