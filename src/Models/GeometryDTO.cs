/*
 * Copies a GisGeometry into a transfer object, keeping the Coordinates string as stored and
 * converting the loaded Type, Layout and FeaturesCollection into their DTOs.
 */
using SELVOLIO_Backend_v2_DB.Models.ContextGeneral;

namespace CyvaVia.Models
{
    public class GeometryDTO
    {
        public int Id { get; set; }
        public int? UnitId { get; set; }
        public int? TypeId { get; set; }
        public int? LayoutId { get; set; }
        public string? Coordinates { get; set; }
        public int? FeaturesCollectionId { get; set; }

        public virtual GeometryTypeDTO? Type { get; set; }
        public virtual GISUnitDTO? Unit { get; set; }
        public virtual GeometryLayoutDTO? Layout { get; set; }
        public virtual FeaturesCollectionDTO? FeaturesCollection { get; set; }


        public GeometryDTO()
        { }

        /// <summary>
        /// Tolerates a null geometry: Id becomes 0 and every other field stays null. This
        /// constructor never sets Unit, even when UnitId has a value.
        /// </summary>
        public GeometryDTO(SELVOLIO_Backend_v2_DB.Models.ContextGeneral.GisGeometry geometry)
        {
            Id = geometry != null ? geometry.Id : 0;
            TypeId = geometry?.TypeId;
            UnitId = geometry?.UnitId;
            LayoutId = geometry?.LayoutId;
            Coordinates = geometry?.Coordinates;
            FeaturesCollectionId = geometry?.FeaturesCollectionId;
            if (geometry?.Type != null)
                Type = new GeometryTypeDTO(geometry?.Type);
            if (geometry?.Layout != null)
                Layout = new GeometryLayoutDTO(geometry?.Layout);
            // FeaturesCollectionDTO copies only ids, so its own Type and Unit remain null.
            if (geometry?.FeaturesCollection != null)
                FeaturesCollection = new FeaturesCollectionDTO(geometry.FeaturesCollection);
        }
    }
}
