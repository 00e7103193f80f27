/*
 * Converts a Project entity and its related data into a transport object. Scalar settings are
 * copied, and the platform, type and projection are wrapped in small id/name DTOs. The project's
 * layer links are sorted by order and turned into LayerDTOs, with non-public layers dropped in
 * public mode. The stored location text is parsed into a polygon made of a shell and holes.
 * ProjectLayers always starts as a new empty list, and ProjectLayerDTO is a separate wrapper that
 * gives each link a fresh random id.
 */
using SELVOLIO_Backend_v2_DB.Models.ContextGeneral;
using Newtonsoft.Json;
using NetTopologySuite.Features;
using System;
using System.Collections.Generic;
using System.Linq;
using PELVAVIOAuthenticatorDB.Models.User;

namespace CyvaVia.Models
{
    public class ProjectDTO
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public int? UnitId { get; set; }
        public int? ProjectionId { get; set; }
        public int? PlatformId { get; set; }
        public int? ProjectTypeId { get; set; }
        public int? Zoom { get; set; }
        public PELVAVIOPoligonDTO Location { get; set; }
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

        public PlatformDTO Platform { get; set; }
        public ProjectTypeDTO ProjectType { get; set; }
        public ProjectionDTO Projection { get; set; }
        public GISUnitDTO Unit { get; set; }
        public List<LayerDTO> Layers { get; set; }

        public List<ProjectLayerDTO> ProjectLayers { get; set; }
        public ProjectDTO()
        {
        }
        /// <summary>
        /// isPublicMode only affects which layers are put into Layers; every other field is copied
        /// the same way in both modes.
        /// </summary>
        public ProjectDTO(Project project, bool isPublicMode = false)
        {
            Id = project?.Id ?? 0;
            Name = project?.Name;
            Description = project?.Description;
            UnitId = project?.UnitId;
            ProjectionId = project?.ProjectionId;
            PlatformId = project?.PlatformId;
            ProjectTypeId = project?.ProjectTypeId;
            Zoom = project?.Zoom;
            UseLimits = project?.UseLimits;
            MinZoom = project?.MinZoom;
            MaxZoom = project?.MaxZoom;
            EmbedUrl = project?.EmbedUrl;
            EmbedApikey = project?.EmbedApikey;
            EmbedCode = project?.EmbedCode;
            ShowFooter = project?.ShowFooter;
            ShowHeader = project?.ShowHeader;
            ShowLegend = project?.ShowLegend;
            ShowMenu = project?.ShowMenu;
            ShowSearch = project?.ShowSearch;
            IsDefault = project?.IsDefault;
            if (project?.Platform != null)
                Platform = new PlatformDTO(project.Platform);
            if (project?.ProjectType != null)
                ProjectType = new ProjectTypeDTO(project.ProjectType);
            if (project?.Projection != null)
                Projection = new ProjectionDTO(project.Projection);
            // Layers stays null when the project has no layer links. When links exist but none
            // pass the public filter, it becomes an empty list instead.
            if (project != null && project.ProjectsLayers.Count > 0)
            {
                Layers = new List<LayerDTO>();
                // OrderBy sorts in ascending order and puts null LayerOrder values first. Equal
                // values keep their original order, so orders 2, null, 1 come out as null, 1, 2.
                foreach (var pl in project.ProjectsLayers.OrderBy(x=>x.LayerOrder))
                {
                    if (isPublicMode)
                    {
                        // Only a loaded layer whose IsPublic is true gets in; a null layer or a
                        // null IsPublic is skipped.
                        if (pl.Layer?.IsPublic ?? false)
                        {
                            Layers.Add(new LayerDTO(pl.Layer, pl.IsVisibleByDefault ?? false));
                        }
                    }
                    else
                    {
                        // Here a link with a null Layer gives a LayerDTO with no layer data.
                        Layers.Add(new LayerDTO(pl.Layer, pl.IsVisibleByDefault ?? false));
                    }
                }
            }
            // Location is stored as JSON text with Shell, Holes and Type; invalid JSON makes the
            // constructor throw.
            if (project?.Location != null)
            {
                Location = JsonConvert.DeserializeObject<PELVAVIOPoligonDTO>(project.Location);
            }
            // This is a new empty list in every case, even for a null project; it is not filled
            // from project.ProjectsLayers here.
            ProjectLayers =  new List<ProjectLayerDTO>();
        }
    }

    public class ProjectionDTO
    {
        public int Id { get; set; }
        public string Name { get; set; }

        public ProjectionDTO()
        {

        }

        public ProjectionDTO(Projection projection)
        {
            Id = projection?.Id ?? 0;
            Name = projection?.Name;
        }
    }

    public class ProjectLayerDTO
    {
        public string ProjectLayerId { get; set; }
        public int ProjectId { get; set; }
        public LayerDTO Layer { get; set; }

        public int? LayerOrder { get; set; }

        public bool IsVisibleByDefault { get; set; }

        public ProjectLayerDTO()
        {

        }
        public ProjectLayerDTO(ProjectsLayer projectsLayer)
        {
            // A new GUID is made on each construction, so two DTOs built from the same link get
            // different ids that match no stored key.
            ProjectLayerId = Guid.NewGuid().ToString();
            ProjectId = projectsLayer.ProjectId;
            // The layer is built with the default visibility of false, so the flag taken from the
            // link lives only in this DTO's own IsVisibleByDefault.
            Layer =  new LayerDTO(projectsLayer.Layer);
            LayerOrder = projectsLayer.LayerOrder;
            IsVisibleByDefault = projectsLayer.IsVisibleByDefault ?? false;
        }
    }

    public class ProjectTypeDTO
    {
        public int Id { get; set; }
        public string Name { get; set; }

        public ProjectTypeDTO()
        {

        }

        public ProjectTypeDTO(ProjectType projectType)
        {
            Id = projectType?.Id ?? 0;
            Name = projectType?.Name;
        }
    }

    /// <summary>
    /// A polygon as one outer ring plus a list of hole rings, each ring a list of coordinates. X
    /// and Y are nullable, so a coordinate missing from the JSON stays null.
    /// </summary>
    public class PELVAVIOPoligonDTO
    {
        public PELVAVIOShell Shell { get; set; }
        public List<PELVAVIOShell> Holes { get; set; }
        public string Type { get; set; }
    }

    public class PELVAVIOShell
    {
        public List<PELVAVIOCoordinate> Coordinates { get; set; }
    }
    public class PELVAVIOCoordinate
    {
        public double? X { get; set; }
        public double? Y { get; set; }
    }
}
