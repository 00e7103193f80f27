/*
 * Flattens a Layer entity into a map-layer object for the client. The constructor copies the
 * scalar columns and fills defaults for missing zoom and cluster settings. It parses two JSON text
 * columns, style properties and location center, with Newtonsoft, and wraps each related entity it
 * finds in its own DTO. The file also defines the style, label-visibility, extra-field and
 * layer-type shapes used by that conversion. ProjectDTO and ProjectLayerDTO build their layer
 * lists through this constructor.
 */
using SELVOLIO_Backend_v2_DB.Models.ContextGeneral;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace CyvaVia.Models
{


 

    public class LayerDTO
    {
        public int? ProjectLayerOrder { get; set; }
        public int? Id { get; set; }
        public int? TypeId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public int? ParentId { get; set; }
        public int? CategoryId { get; set; }
        public int? GeometryTypeId { get; set; }
        public int? UnitId { get; set; }
        public double[] LocationCenter { get; set; }
        public int? Zoom { get; set; }
        public int? MinZoom { get; set; }
        public int? MaxZoom { get; set; }
        /// <summary>
        /// Data-annotation validation limits this to 500 characters when the model is validated;
        /// the setter itself accepts longer text.
        /// </summary>
        [StringLength(500)]
        public string LabelMinZoom { get; set; }
        [StringLength(500)]
        public string LabelMaxZoom { get; set; }
        public int? VectorFormatId { get; set; }
        [StringLength(500)]
        public string VectorUrl { get; set; }
        public int? FeaturesCollectionId { get; set; }
        public bool? IsVisibleByDefault { get; set; }
        public bool? UseCluster { get; set; }
        public int? ClusterMaxZoom { get; set; }
        public int? ClusterRadius { get; set; }


        public LayerStyleProperties LayerStyleProperties { get; set; }
        public LayerCategoryDTO Category { get; set; }
        public GeometryTypeDTO GeometryType { get; set; }
        public LayerTypeDTO Type { get; set; }
        public GISUnitDTO Unit { get; set; }

        public virtual LayerVectorFormatDTO VectorFormat { get; set; }
        public virtual FeaturesCollectionDTO FeaturesCollection { get; set; }
        public virtual List<LayersExtraFieldDTO> LayersExtraFields { get; set; }

        /// <summary>
        /// Unlike the layer constructor, which copies nulls when the layer is null, this one starts
        /// Name and Description as empty strings.
        /// </summary>
        public LayerDTO()
        {
            Name = string.Empty;
            Description = string.Empty;
        }

        /// <summary>
        /// A null layer gives a DTO with no layer data and the defaults below.
        /// </summary>
        public LayerDTO(Layer layer, bool isVisibleByDefault = false)
        {
            Id = layer?.Id;
            TypeId = layer?.TypeId;
            Name = layer?.Name;
            Description = layer?.Description;
            ParentId = layer?.ParentId;
            CategoryId = layer?.CategoryId;
            GeometryTypeId = layer?.GeometryTypeId;
            UnitId = layer?.UnitId;
            VectorFormatId = layer?.VectorFormatId;
            VectorUrl = layer?.VectorUrl;
            FeaturesCollectionId = layer?.FeaturesCollectionId;
            // This comes from the argument, not from the layer. ProjectDTO passes each
            // project-layer link's own flag, and callers that omit it get false.
            IsVisibleByDefault = isVisibleByDefault;
            Zoom = layer?.Zoom;
            MaxZoom = layer?.MaxZoom;
            MinZoom = layer?.MinZoom;
            LabelMaxZoom = layer?.LabelMaxZoom;
            LabelMinZoom = layer?.LabelMinZoom;
            UseCluster = layer?.UseCluster;
            // A missing cluster max zoom becomes 6 and a missing radius becomes 30, and a null
            // layer gets the same values.
            ClusterMaxZoom = layer?.ClusterMaxZoom ?? 6;
            ClusterRadius = layer?.ClusterRadius ?? 30;
            // These lines overwrite the plain copies just above, so a null MinZoom becomes 6 and
            // a null MaxZoom becomes 24; the defaults win over the earlier assignments.
            MinZoom = layer?.MinZoom ?? 6;
            MaxZoom = layer?.MaxZoom ?? 24;
            // Null or empty style text leaves LayerStyleProperties null. Text that is not valid
            // JSON makes DeserializeObject throw, so the whole constructor fails.
            if(layer?.LayerStyleProperties != null && layer.LayerStyleProperties.Length > 0)
            {
                LayerStyleProperties = JsonConvert.DeserializeObject<LayerStyleProperties>(layer.LayerStyleProperties);
            }
            if (layer?.Category != null)
                Category = new LayerCategoryDTO(layer.Category);
            if (layer?.GeometryType != null)
                GeometryType = new GeometryTypeDTO(layer.GeometryType);
            if (layer?.Type != null)
                Type = new LayerTypeDTO(layer.Type);
            if (layer?.FeaturesCollection != null)
                FeaturesCollection = new FeaturesCollectionDTO(layer.FeaturesCollection);
            // The list is created only when at least one extra field exists, so a layer with an
            // empty collection ends up with LayersExtraFields null rather than an empty list.
            if (layer?.LayersExtraFields != null && layer?.LayersExtraFields.Count > 0)
            {
                LayersExtraFields = new List<LayersExtraFieldDTO>();
                foreach (var layersExtraField in layer.LayersExtraFields)
                    LayersExtraFields.Add(new LayersExtraFieldDTO(layersExtraField));
            }
            if (layer?.VectorFormat != null)
                VectorFormat = new LayerVectorFormatDTO(layer.VectorFormat);
            if (!string.IsNullOrEmpty(layer?.LocationCenter))
            {
                // The center is stored as a JSON number array, for example "[26.1, 44.4]" becomes
                // a two-element array; null or empty text leaves it null.
                LocationCenter = JsonConvert.DeserializeObject<List<double>>(layer.LocationCenter).ToArray();
            }
        }

        public Dictionary<string, List<int>> CurentGeometrysIds { get; set; }
    }


    /// <summary>
    /// Shape of the JSON stored in a layer's style column. Keys that are missing leave the numbers
    /// at 0, the flag false and the strings null.
    /// </summary>
    public class LayerStyleProperties
    {
        public string TextFont { get; set; }
        public int TextMaxResolution { get; set; }
        /// <summary>
        /// Each entry is a LayerMapVisibleProperties item with an id, a name, a sort order and a
        /// VisibleOn value.
        /// </summary>
        public List<LayerMapVisibleProperties> TextVisibleProps { get; set; }
        public string TextStrokeColor { get; set; }
        public int TextStrokeWidth { get; set; }
        public int TextStrokeLineDash { get; set; }
        public string TextFillColor { get; set; }
        public string ShapeStrokeColor { get; set; }
        public int ShapeStrokeWidth { get; set; }
        public int ShapeStrokeLineDash { get; set; }
        public string ShapeFillColor { get; set; }
        public bool ShapeFillHatched { get; set; }
        public int CircleRadius { get; set; }
        public int CircleImage { get; set; }
    }

    public class LayerMapVisibleProperties
    {

        public int Id { get; set; }
        public string Name { get; set; }
        public int Order { get; set; }
        public int VisibleOn { get; set; }
    }

    /// <summary>
    /// Copies a layer's extra-field link: its ids and default value, plus the extra field itself
    /// when it is loaded. Layer and Unit are never set by this constructor, so the result holds no
    /// reference back to a layer DTO.
    /// </summary>
    public class LayersExtraFieldDTO
    {
        public int Id { get; set; }
        public int? UnitId { get; set; }
        public string DefaultValue { get; set; }
        public int? ExtraFieldId { get; set; }
        public int? LayerId { get; set; }

        public virtual ExtraFieldDTO ExtraField { get; set; }
        public virtual LayerDTO Layer { get; set; }
        public virtual GISUnitDTO Unit { get; set; }

        public LayersExtraFieldDTO(LayersExtraField layerExtraFieldValue)
        {
            Id = layerExtraFieldValue.Id;
            UnitId = layerExtraFieldValue.UnitId;
            ExtraFieldId = layerExtraFieldValue.ExtraFieldId;
            LayerId = layerExtraFieldValue.LayerId;
            DefaultValue = layerExtraFieldValue.DefaultValue;

            if (layerExtraFieldValue?.ExtraField != null)
                ExtraField = new ExtraFieldDTO(layerExtraFieldValue.ExtraField);
        }

        public LayersExtraFieldDTO()
        {

        }
    }

    public class LayerTypeDTO
    {
        public int Id { get; set; }
        public string Name { get; set; }

        public LayerTypeDTO()
        {

        }

        /// <summary>
        /// A null layer type gives Id 0 and a null Name.
        /// </summary>
        public LayerTypeDTO(LayerType layerType)
        {
            Id = layerType?.Id ?? 0;
            Name = layerType?.Name;
        }
    }
}
