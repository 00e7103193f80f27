#nullable disable
using System;
using System.Collections.Generic;

namespace SELVOLIO_Backend_v2_DB.Models.ContextGeneral
{
    public class Layer
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public int? UnitId { get; set; }
        public int? TypeId { get; set; }
        public int? CategoryId { get; set; }
        public int? GeometryTypeId { get; set; }
        public int? ParentId { get; set; }
        public int? VectorFormatId { get; set; }
        public string VectorUrl { get; set; }
        public int? FeaturesCollectionId { get; set; }
        public string LocationCenter { get; set; }
        public int? Zoom { get; set; }
        public int? MinZoom { get; set; }
        public int? MaxZoom { get; set; }
        public string LabelMinZoom { get; set; }
        public string LabelMaxZoom { get; set; }
        public string LayerStyleProperties { get; set; }
        public bool? IsPublic { get; set; }
        public bool? UseCluster { get; set; }
        public int? ClusterMaxZoom { get; set; }
        public int? ClusterRadius { get; set; }

        public virtual LayerType Type { get; set; }
        public virtual LayerCategory Category { get; set; }
        public virtual GeometryType GeometryType { get; set; }
        public virtual LayerVectorFormat VectorFormat { get; set; }
        public virtual FeaturesCollection FeaturesCollection { get; set; }
        public virtual ICollection<LayersExtraField> LayersExtraFields { get; set; } = new List<LayersExtraField>();
        public virtual ICollection<GeometriesExtraFieldsValue> GeometriesExtraFieldsValues { get; set; } = new List<GeometriesExtraFieldsValue>();
        public virtual ICollection<ProjectsLayer> ProjectsLayers { get; set; } = new List<ProjectsLayer>();
    }

    public class LayerType
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    public class LayerCategory
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int? UnitId { get; set; }
    }

    public class LayerVectorFormat
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    public class GeometryType
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    public class GeometryLayout
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    public class FeaturesCollection
    {
        public int Id { get; set; }
        public int? UnitId { get; set; }
        public int? TypeId { get; set; }

        public virtual ICollection<GisGeometry> GisGeometries { get; set; } = new List<GisGeometry>();
    }

    public class GisGeometry
    {
        public int Id { get; set; }
        public int? UnitId { get; set; }
        public int? TypeId { get; set; }
        public int? LayoutId { get; set; }
        public string Coordinates { get; set; }
        public int? FeaturesCollectionId { get; set; }

        public virtual GeometryType Type { get; set; }
        public virtual GeometryLayout Layout { get; set; }
        public virtual FeaturesCollection FeaturesCollection { get; set; }
        public virtual ICollection<GeometriesExtraFieldsValue> GeometriesExtraFieldsValues { get; set; } = new List<GeometriesExtraFieldsValue>();
    }

    public class ExtraFieldType
    {
        public int Id { get; set; }
        public string DisplayName { get; set; }
        public string DataType { get; set; }
        public bool IsAssetType { get; set; }
    }

    public class ExtraFieldEntityType
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    public class ExtraField
    {
        public int Id { get; set; }
        public int? UnitId { get; set; }
        public string Name { get; set; }
        public bool? IsRequired { get; set; }
        public int? TypeId { get; set; }
        public bool? IsQueryable { get; set; }
        public string ListValue { get; set; }
        public int? EntityTypeId { get; set; }

        public virtual ExtraFieldType Type { get; set; }
        public virtual ExtraFieldEntityType EntityType { get; set; }
        public virtual ICollection<LayersExtraField> LayersExtraFields { get; set; } = new List<LayersExtraField>();
        public virtual ICollection<GeometriesExtraFieldsValue> GeometriesExtraFieldsValues { get; set; } = new List<GeometriesExtraFieldsValue>();
    }

    public class LayersExtraField
    {
        public int Id { get; set; }
        public int? UnitId { get; set; }
        public string DefaultValue { get; set; }
        public int? ExtraFieldId { get; set; }
        public int? LayerId { get; set; }

        public virtual ExtraField ExtraField { get; set; }
        public virtual Layer Layer { get; set; }
    }

    public class GeometriesExtraFieldsValue
    {
        public int Id { get; set; }
        public int? UnitId { get; set; }
        public int? ExtraFieldId { get; set; }
        public string StringValue { get; set; }
        public decimal? NumberValue { get; set; }
        public bool? BooleanValue { get; set; }
        public DateTime? DateTimeValue { get; set; }
        public int? GeometryId { get; set; }
        public string FileGeometryId { get; set; }
        public int? LayerId { get; set; }

        public virtual ExtraField ExtraField { get; set; }
        public virtual GisGeometry Geometry { get; set; }
        public virtual Layer Layer { get; set; }
    }

    public class Project
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public int? UnitId { get; set; }
        public int? PlatformId { get; set; }
        public int? ProjectionId { get; set; }
        public int? ProjectTypeId { get; set; }
        public int? Zoom { get; set; }
        public string Location { get; set; }
        public bool? UseLimits { get; set; }
        public int? MinZoom { get; set; }
        public int? MaxZoom { get; set; }
        public string EmbedUrl { get; set; }
        public string EmbedApikey { get; set; }
        public string EmbedCode { get; set; }
        public bool? ShowHeader { get; set; }
        public bool? ShowMenu { get; set; }
        public bool? ShowFooter { get; set; }
        public bool? ShowSearch { get; set; }
        public bool? ShowLegend { get; set; }
        public bool? IsDefault { get; set; }
        public bool? IsPublic { get; set; }

        public virtual Platform Platform { get; set; }
        public virtual Projection Projection { get; set; }
        public virtual ProjectType ProjectType { get; set; }
        public virtual ICollection<ProjectsLayer> ProjectsLayers { get; set; } = new List<ProjectsLayer>();
    }

    public class ProjectsLayer
    {
        public int Id { get; set; }
        public int ProjectId { get; set; }
        public int LayerId { get; set; }
        public bool? IsVisibleByDefault { get; set; }
        public int? LayerOrder { get; set; }

        public virtual Project Project { get; set; }
        public virtual Layer Layer { get; set; }
    }

    public class Platform
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    public class Projection
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    public class ProjectType
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    public class GisunitConfiguration
    {
        public int Id { get; set; }
        public int? UnitId { get; set; }
        public string PelvavioApiDomainUrl { get; set; }
        public DateTime? LastEterraUpdate { get; set; }
        public string UserNameEterra { get; set; }
        public string PasswordEterra { get; set; }
        public string CountyEterra { get; set; }
        public string UatEterra { get; set; }
        public string AdministrativeUnitIdEterra { get; set; }
        public int? AdministrativeUnitIdEterraCouny { get; set; }
    }

    public class EterraUnit
    {
        public int Id { get; set; }
        public string County { get; set; }
        public string City { get; set; }
        public long CountyEterraId { get; set; }
        public long CityEterraId { get; set; }
        public DateTime LastUpdate { get; set; }
    }

    public class EterraLand
    {
        public int Id { get; set; }
        public int EterraUnitId { get; set; }
        public long AdminUnitId { get; set; }
        public long ApplicationId { get; set; }
        public decimal AreaValue { get; set; }
        public long BeginLifespanVersion { get; set; }
        public long CreatedDtm { get; set; }
        public long ImmovableId { get; set; }
        public string InspireId { get; set; }
        public int IsActive { get; set; }
        public string NationalCadastralReference { get; set; }
        public long Objectid { get; set; }
        public int Status { get; set; }
        public long ValidFrom { get; set; }
        public long ValidTo { get; set; }
        public int WorkspaceId { get; set; }
        public string Geometry { get; set; }
    }
}
