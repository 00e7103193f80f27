using Microsoft.EntityFrameworkCore;

namespace SELVOLIO_Backend_v2_DB.Models.ContextGeneral
{
    /// <summary>
    /// The context behind the repositories; Instance is the DbContext that saves.
    /// </summary>
    public interface IDbContext
    {
        DbContext Instance { get; }
    }

    public interface IGISV2ApplicationDbContext : IDbContext
    {
        DbSet<Layer> Layers { get; }
        DbSet<LayerType> LayerTypes { get; }
        DbSet<LayerCategory> LayerCategories { get; }
        DbSet<LayerVectorFormat> LayerVectorFormats { get; }
        DbSet<GeometryType> GeometryTypes { get; }
        DbSet<GeometryLayout> GeometryLayouts { get; }
        DbSet<FeaturesCollection> FeaturesCollections { get; }
        DbSet<GisGeometry> GisGeometries { get; }
        DbSet<ExtraFieldType> ExtraFieldTypes { get; }
        DbSet<ExtraField> ExtraFields { get; }
        DbSet<LayersExtraField> LayersExtraFields { get; }
        DbSet<GeometriesExtraFieldsValue> GeometriesExtraFieldsValues { get; }
        DbSet<Project> Projects { get; }
        DbSet<ProjectsLayer> ProjectsLayers { get; }
        DbSet<Platform> Platforms { get; }
        DbSet<Projection> Projections { get; }
        DbSet<ProjectType> ProjectTypes { get; }
        DbSet<GisunitConfiguration> GisunitConfigurations { get; }
        DbSet<EterraUnit> EterraUnits { get; }
        DbSet<EterraLand> EterraLands { get; }
    }

    /// <summary>
    /// The host picks the provider through the options it registers.
    /// </summary>
    public class GISV2ApplicationDbContext : DbContext, IGISV2ApplicationDbContext
    {
        public GISV2ApplicationDbContext(DbContextOptions<GISV2ApplicationDbContext> options) : base(options)
        {
        }

        public DbContext Instance => this;

        public DbSet<Layer> Layers { get; set; }
        public DbSet<LayerType> LayerTypes { get; set; }
        public DbSet<LayerCategory> LayerCategories { get; set; }
        public DbSet<LayerVectorFormat> LayerVectorFormats { get; set; }
        public DbSet<GeometryType> GeometryTypes { get; set; }
        public DbSet<GeometryLayout> GeometryLayouts { get; set; }
        public DbSet<FeaturesCollection> FeaturesCollections { get; set; }
        public DbSet<GisGeometry> GisGeometries { get; set; }
        public DbSet<ExtraFieldType> ExtraFieldTypes { get; set; }
        public DbSet<ExtraField> ExtraFields { get; set; }
        public DbSet<LayersExtraField> LayersExtraFields { get; set; }
        public DbSet<GeometriesExtraFieldsValue> GeometriesExtraFieldsValues { get; set; }
        public DbSet<Project> Projects { get; set; }
        public DbSet<ProjectsLayer> ProjectsLayers { get; set; }
        public DbSet<Platform> Platforms { get; set; }
        public DbSet<Projection> Projections { get; set; }
        public DbSet<ProjectType> ProjectTypes { get; set; }
        public DbSet<GisunitConfiguration> GisunitConfigurations { get; set; }
        public DbSet<EterraUnit> EterraUnits { get; set; }
        public DbSet<EterraLand> EterraLands { get; set; }
    }
}
