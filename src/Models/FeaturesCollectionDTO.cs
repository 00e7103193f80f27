/*
 * Copies Id, TypeId and UnitId from a FeaturesCollection; a null entity leaves Id at 0 and both
 * ids null, and the constructor never sets Type or Unit.
 */
using SELVOLIO_Backend_v2_DB.Models.ContextGeneral;

namespace CyvaVia.Models
{
    public class FeaturesCollectionDTO
    {
        public int Id { get; set; }
        public int? UnitId { get; set; }
        public int? TypeId { get; set; }
        public GeometryTypeDTO? Type { get; set; }
        public GISUnitDTO? Unit { get; set; }

        public FeaturesCollectionDTO(FeaturesCollection featuresCollection)
        {
            if (featuresCollection != null)
            {
                Id = featuresCollection.Id;
                TypeId = featuresCollection.TypeId;
                UnitId = featuresCollection.UnitId;
            }


        }
    }
}
