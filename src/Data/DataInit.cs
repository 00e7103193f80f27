using System.Collections.Generic;
using System.Linq;
using SELVOLIO_Backend_v2_DB.Models.ContextGeneral;

namespace SELVOLIO_Backend_v2_DB.Models
{
    /// <summary>
    /// Seeds the reference rows the repositories look up by name. Each method adds only the rows
    /// that are missing and writes a line to the log for each row it adds.
    /// </summary>
    public static class DataInit
    {
        public static List<string> Insert(IGISV2ApplicationDbContext db, int unitId)
        {
            List<string> log = new List<string>();
            INITGeometryTypes(db, log);
            INITExtraFieldsTypes(db, log);
            INITLayerTypes(db, log);
            INITLayerVectorFormats(db, log);
            INITLayerCategorys(db, log, unitId);

            if (!db.GeometryLayouts.Any(x => x.Id == 1))
            {
                db.GeometryLayouts.Add(new GeometryLayout { Id = 1, Name = "Default" });
                log.Add("GeometryLayout Default");
            }
            if (!db.Platforms.Any())
            {
                db.Platforms.Add(new Platform { Name = "Web" });
                log.Add("Platform Web");
            }
            if (!db.Projections.Any())
            {
                db.Projections.Add(new Projection { Name = "EPSG:3844" });
                log.Add("Projection EPSG:3844");
            }
            if (!db.ProjectTypes.Any())
            {
                db.ProjectTypes.Add(new ProjectType { Name = "Default" });
                log.Add("ProjectType Default");
            }
            db.Instance.SaveChanges();

            if (!db.Projects.Any(x => x.UnitId == unitId && x.IsDefault == true))
            {
                db.Projects.Add(new Project
                {
                    Name = "Default",
                    UnitId = unitId,
                    IsDefault = true,
                    PlatformId = db.Platforms.First().Id,
                    ProjectionId = db.Projections.First().Id,
                    ProjectTypeId = db.ProjectTypes.First().Id
                });
                db.Instance.SaveChanges();
                log.Add("Project Default for unit " + unitId);
            }
            return log;
        }

        public static void INITGeometryTypes(IGISV2ApplicationDbContext db, List<string> log)
        {
            foreach (string name in new[] { "Point", "LineString", "Polygon", "MultiPoint", "MultiLineString", "MultiPolygon" })
            {
                if (!db.GeometryTypes.Any(x => x.Name == name))
                {
                    db.GeometryTypes.Add(new GeometryType { Name = name });
                    log.Add("GeometryType " + name);
                }
            }
            db.Instance.SaveChanges();
        }

        public static void INITExtraFieldsTypes(IGISV2ApplicationDbContext db, List<string> log)
        {
            foreach (string name in new[] { "text", "textarea", "number", "date", "datetime-local", "checkbox" })
            {
                if (!db.ExtraFieldTypes.Any(x => x.DataType == name))
                {
                    db.ExtraFieldTypes.Add(new ExtraFieldType { DisplayName = name, DataType = name });
                    log.Add("ExtraFieldType " + name);
                }
            }
            db.Instance.SaveChanges();
        }

        public static void INITLayerTypes(IGISV2ApplicationDbContext db, List<string> log)
        {
            foreach (string name in new[] { "Vector", "GeometrySavingFile" })
            {
                if (!db.LayerTypes.Any(x => x.Name == name))
                {
                    db.LayerTypes.Add(new LayerType { Name = name });
                    log.Add("LayerType " + name);
                }
            }
            db.Instance.SaveChanges();
        }

        public static void INITLayerVectorFormats(IGISV2ApplicationDbContext db, List<string> log)
        {
            foreach (string name in new[] { "GeoJSON", "WithFeatures" })
            {
                if (!db.LayerVectorFormats.Any(x => x.Name == name))
                {
                    db.LayerVectorFormats.Add(new LayerVectorFormat { Name = name });
                    log.Add("LayerVectorFormat " + name);
                }
            }
            db.Instance.SaveChanges();
        }

        public static void INITLayerCategorys(IGISV2ApplicationDbContext db, List<string> log, int unitId)
        {
            foreach (string name in new[] { "General", "eTerra" })
            {
                if (!db.LayerCategories.Any(x => x.UnitId == unitId && x.Name == name))
                {
                    db.LayerCategories.Add(new LayerCategory { Name = name, UnitId = unitId });
                    log.Add("LayerCategory " + name + " for unit " + unitId);
                }
            }
            db.Instance.SaveChanges();
        }
    }
}
