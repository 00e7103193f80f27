/*
 * Copies an ExtraField entity into a transfer object, converting its Type and EntityType into
 * their own DTOs when present. The parameterless constructor instead starts with an empty value
 * list, UnitId 0 and an empty Name.
 */
using SELVOLIO_Backend_v2_DB.Models.ContextGeneral;

namespace CyvaVia.Models
{
    public class ExtraFieldDTO
    {
        public int Id { get; set; }
        public int? UnitId { get; set; }
        public string? Name { get; set; }
        public bool? IsRequired { get; set; }
        public int? TypeId { get; set; }
        public bool? IsQueryable { get; set; }
        public string? ListValue { get; set; }
        public int? EntityTypeId { get; set; }
        public ExtraFieldTypeDTO? Type { get; set; }
        public ExtraFieldEntityTypeDTO? EntityType { get; set; }
        public GISUnitDTO? Unit { get; set; }
        public ICollection<LayersExtraFieldDTO>? LayersExtraFieldValues { get; set; }

        public ExtraFieldDTO()
        {
            LayersExtraFieldValues = new List<LayersExtraFieldDTO>();
            UnitId = 0;
            Name = string.Empty;
        }

        /// <summary>
        /// Scalars are copied straight across. Unit and LayersExtraFieldValues are not filled here,
        /// so they stay null when the object is built from an entity, unlike the parameterless
        /// path, which gives an empty list.
        /// </summary>
        public ExtraFieldDTO(ExtraField extraField)
        {
            Id = extraField.Id;
            UnitId = extraField?.UnitId;
            Name = extraField?.Name;
            IsRequired = extraField?.IsRequired;
            TypeId = extraField?.TypeId;
            IsQueryable = extraField?.IsQueryable;
            ListValue = extraField?.ListValue;
            EntityTypeId = extraField?.EntityTypeId;
            if (extraField?.Type != null)
                Type = new ExtraFieldTypeDTO(extraField.Type);
            if (extraField?.EntityType != null)
                EntityType = new ExtraFieldEntityTypeDTO(extraField.EntityType);
        }
    }
}
