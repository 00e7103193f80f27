/*
 * Flattens one stored extra-field value of a geometry into a transfer object, keeping the typed
 * value columns side by side. When the entity has them loaded, it builds nested ExtraFieldDTO and
 * GeometryDTO objects, which in turn convert their own nested types.
 */
using Newtonsoft.Json;
using SELVOLIO_Backend_v2_DB.Models.ContextGeneral;

namespace CyvaVia.Models
{
    public class GeometriesExtraFieldsValueDTO
    {
        public int Id { get; set; }
        public int? UnitId { get; set; }
        public int? ExtraFieldId { get; set; }
        public string? StringValue { get; set; }
        public decimal? NumberValue { get; set; }
        public bool? BooleanValue { get; set; }
        public DateTime? DateTimeValue { get; set; }
        public int? GeometryId { get; set; }

        /// <summary>
        /// Newtonsoft.Json skips these three navigation properties, so the serialized form carries
        /// only the ids and values, not the nested objects.
        /// </summary>
        [JsonIgnore]
        public virtual ExtraFieldDTO? ExtraField { get; set; }
        [JsonIgnore]
        public virtual GeometryDTO? Geometry { get; set; }
        [JsonIgnore]
        public virtual GISUnitDTO? Unit { get; set; }

        /// <summary>
        /// Unit is never filled here; ExtraField and Geometry stay null unless the matching
        /// navigation is non-null.
        /// </summary>
        public GeometriesExtraFieldsValueDTO(GeometriesExtraFieldsValue geometriesExtraFieldsValue)
        {
            Id = geometriesExtraFieldsValue.Id;
            UnitId = geometriesExtraFieldsValue.UnitId;
            ExtraFieldId = geometriesExtraFieldsValue.ExtraFieldId;
            StringValue = geometriesExtraFieldsValue.StringValue;
            NumberValue = geometriesExtraFieldsValue.NumberValue;
            BooleanValue = geometriesExtraFieldsValue.BooleanValue;
            DateTimeValue = geometriesExtraFieldsValue.DateTimeValue;
            GeometryId = geometriesExtraFieldsValue.GeometryId;
            if (geometriesExtraFieldsValue?.ExtraField != null)
                ExtraField = new ExtraFieldDTO(geometriesExtraFieldsValue.ExtraField);
            if (geometriesExtraFieldsValue?.Geometry != null)
                Geometry = new GeometryDTO(geometriesExtraFieldsValue.Geometry);
        }
        public GeometriesExtraFieldsValueDTO() { }
    }
}
