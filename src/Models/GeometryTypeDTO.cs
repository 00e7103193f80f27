/*
 * Mirrors a GeometryType as Id and Name, turning a null input into Id 0 with a null Name.
 */
using SELVOLIO_Backend_v2_DB.Models.ContextGeneral;

namespace CyvaVia.Models
{
    public class GeometryTypeDTO
    {
        public int Id { get; set; }
        public string? Name { get; set; }


        public GeometryTypeDTO() { }

        public GeometryTypeDTO(GeometryType geometryType)
        {
            Id = geometryType != null ? geometryType.Id : 0;
            Name = geometryType?.Name;
        }
    }
}
