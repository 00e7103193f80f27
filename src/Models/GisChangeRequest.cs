/*
 * Defines the JSON shapes Newtonsoft.Json maps for a change request: a GisManagerObject pairs a
 * feature, with free-form properties and a geometry, and a query with title, status and Id.
 */
using Newtonsoft.Json;

namespace CyvaVia.Models
{
    public class GisManagerObject
    {
        [JsonProperty("feature")]
        public Feature? Feature { get; set; }
        [JsonProperty("query")]
        public Query? Query { get; set; }
    }
    public class Feature
    {
        [JsonProperty("properties")]
        public Dictionary<string, object?>? Properties { get; set; }
        [JsonProperty("geometry")]
        public Geometry? Geometry { get; set; }
    }
    public class Query
    {
        [JsonProperty("title")]
        public string? Title { get; set; }
        [JsonProperty("status")]
        public string? Status { get; set; }
        [JsonProperty("Id")]
        public int? Id { get; set; }
    }
    /// <summary>
    /// Serializes its identifier as "ID", not "Id" as Query does.
    /// </summary>
    public class QueryUpdate
    {
        
        [JsonProperty("ID")]
        public int ID { get; set; }
    }
    public class Geometry
    {
        public Geometry()
        {

        }

        /// <summary>
        /// Reads lng and lat from the dynamic object at run time and stores longitude first. A
        /// missing member, or a value that cannot convert to decimal, throws only when the call
        /// runs.
        /// </summary>
        public Geometry(dynamic coordinates, int geometryId)
        {
            Coordinates = new decimal[2];
            Coordinates[0] = coordinates.lng;
            Coordinates[1] = coordinates.lat;
            GeometryId = geometryId;
        }

        [JsonProperty("type")]
        public string? Type { get; set; }
        [JsonProperty("coordinates")]
        public decimal[]? Coordinates { get; set; }
        [JsonProperty("geometryId")]
        public int? GeometryId { get; set; }
        [JsonProperty("attributes")]
        public ParkingLotAttributes? ParkingLotAttributes { get; set; }
    }
}
