/*
 * Holds GeoJSON text together with a target layer id and an operation name.
 */
namespace CyvaVia.Models
{
    public class JsonSaveGeometrysDTO
    {
        public string Geojson { get; set; }
        public long LayerId { get; set; }
        public string operation { get; set; }
    }
}
