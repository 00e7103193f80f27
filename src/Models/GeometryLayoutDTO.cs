/*
 * Mirrors a GeometryLayout as Id and Name; a null layout gives Id 0 and a null Name instead of
 * throwing.
 */
using SELVOLIO_Backend_v2_DB.Models.ContextGeneral;

namespace CyvaVia.Models
{
    public class GeometryLayoutDTO
    {
        public int Id { get; set; }
        public string? Name { get; set; }

        public GeometryLayoutDTO() { }

        public GeometryLayoutDTO(SELVOLIO_Backend_v2_DB.Models.ContextGeneral.GeometryLayout geometryLayout)
        {
            Id = geometryLayout != null ? geometryLayout.Id : 0;
            Name = geometryLayout?.Name;
        }
    }
}
