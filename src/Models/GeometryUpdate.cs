/*
 * Builds a GeoJSON-style point whose coordinates are stored as longitude then latitude.
 */
using Newtonsoft.Json;

namespace CyvaVia.Models
{
    public class GeometryUpdate
    {
        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("coordinates")]
        public decimal[] Coordinates { get; set; }

        public GeometryUpdate()
        {

        }

        /// <summary>
        /// The coordinates object is dynamic, so its lng and lat members are looked up and
        /// converted to decimal at runtime. Type is not set here.
        /// </summary>
        public GeometryUpdate(dynamic coordinates, int geometryId)
        {
            Coordinates = new decimal[2];
            Coordinates[0] = coordinates.lng;
            Coordinates[1] = coordinates.lat;
        }
    }
}
