/*
 * Reads and writes projects and their layer links through the injected database context, turning
 * entities into ProjectDTO and ProjectLayerDTO objects. Most reads eager-load the project's
 * platform, projection, type and linked layers with their lookups, so the DTO constructors get a
 * filled graph. The IsPublicMode flag, set on the instance before calling, changes only
 * GetByIdAsync. All writes change tracked entities and are committed by SaveChangesAsync on the
 * context's Instance. The single-layer operations first check that the layer belongs to the
 * project's unit.
 */
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SELVOLIO_Backend_v2_DB.Models;
using SELVOLIO_Backend_v2_DB.Models.ContextGeneral;
using CyvaVia.Interfaces.Repositories;
using CyvaVia.Models;

namespace CyvaVia.Repositories
{
    /// <summary>
    /// Every interface method is implemented explicitly, so callers reach them only through an
    /// IProjectsRepository reference, not through a ProjectsRepository variable.
    /// </summary>
    public class ProjectsRepository : IProjectsRepository
    {
        /// <summary>
        /// Shared by all methods: its entity sets are queried and changed, and its Instance commits
        /// the changes.
        /// </summary>
        private readonly IGISV2ApplicationDbContext _db;  

        public ProjectsRepository(IGISV2ApplicationDbContext db)
        {
            _db = db;
        }

        /// <summary>
        /// Represents the public mode of a project.
        /// </summary>
        public bool IsPublicMode { get; set; }
         
        /// <summary>
        /// Never returns null: a missing project gives a new empty ProjectDTO, and in public mode
        /// so does a project that is not public. Otherwise the loaded project and the IsPublicMode
        /// flag are passed to the DTO constructor.
        /// </summary>
        async Task<ProjectDTO?> IProjectsRepository.GetByIdAsync(int id)
        {
            Console.WriteLine($"GetByIdAsync: => {id}");
            var project = await _db.Projects
                .Include(p => p.Platform)
                .Include(p => p.Projection)
                .Include(p => p.ProjectType)
                .Include(p => p.ProjectsLayers)
                    .ThenInclude(pl => pl.Layer)
                        .ThenInclude(l => l.VectorFormat)
                .Include(p => p.ProjectsLayers)
                    .ThenInclude(p => p.Layer)
                        .ThenInclude(l => l.GeometryType)
                .Include(p => p.ProjectsLayers)
                    .ThenInclude(p => p.Layer)
                        .ThenInclude(l => l.FeaturesCollection)
                .Include(p => p.ProjectsLayers)
                    .ThenInclude(p => p.Layer)
                        .ThenInclude(l => l.Category)
                .FirstOrDefaultAsync(p => p.Id == id);

            if (IsPublicMode)
            {
                Console.WriteLine($"GetByIdAsync: => IsPublicMode {IsPublicMode}");
                // The null-conditional and the default of false treat a missing project and a null
                // IsPublic the same as a private one. For example, with IsPublicMode true and
                // IsPublic null, the test is !false, so the empty DTO is returned.
                if (!(project?.IsPublic ?? false))
                {
                    Console.WriteLine($"GetByIdAsync: =>  if (!(project.IsPublic ?? false)) return new ProjectDTO();");
                    return new ProjectDTO();
                }
            }
            // Reached outside public mode, or in public mode for a public project, so a missing
            // project here only happens outside public mode.
            ProjectDTO? ret = project != null ? new ProjectDTO(project, IsPublicMode) : new ProjectDTO();
            Console.WriteLine($"GetByIdAsync: => id:{ret.Id} name: {ret.Name} "); 
            return ret;
        }

          /// <summary>
          /// Returns the project's layer links sorted by LayerOrder. Each link's layer comes with
          /// its format, geometry type, feature collection and category for the ProjectLayerDTO
          /// constructor.
          /// </summary>
          async Task<IEnumerable<ProjectLayerDTO>> IProjectsRepository.GetProjectLayersAsync(int id)
        {
            var project = await _db.Projects 
                .Include(p => p.Platform)
                .Include(p => p.Projection)
                .Include(p => p.ProjectType)
                .Include(p => p.ProjectsLayers)
                    .ThenInclude(pl => pl.Layer)
                        .ThenInclude(l => l.VectorFormat)
                .Include(p => p.ProjectsLayers)
                    .ThenInclude(p => p.Layer)
                        .ThenInclude(l => l.GeometryType)
                .Include(p => p.ProjectsLayers)
                    .ThenInclude(p => p.Layer)
                        .ThenInclude(l => l.FeaturesCollection)
                .Include(p => p.ProjectsLayers)
                    .ThenInclude(p => p.Layer)
                        .ThenInclude(l => l.Category)
                .FirstOrDefaultAsync(p => p.Id == id); 
      
            // When the project is not found, project is null and the whole chain yields null. The
            // return below then turns that into an empty list.
            var projectLayers = project?.ProjectsLayers!
                 .OrderBy(x => x.LayerOrder)
                 .Select(p => new ProjectLayerDTO(p))
                 .ToList();
            
            // Callers therefore get an empty list, never null, for an unknown project id.
            return  projectLayers != null ? projectLayers : new List<ProjectLayerDTO>();
        }

        /// <summary>
        /// Returns the unit's projects with the default ones first, then by ascending Id. If the
        /// unit has none, it calls DataInit.Insert with the context and unit id and runs the same
        /// query again.
        /// </summary>
        async Task<IEnumerable<ProjectDTO>> IProjectsRepository.GetAllByUnitIdAsync(int unitId)
        {
            var projects = await _db.Projects
                .Include(p => p.Platform)
                .Include(p => p.Projection)
                .Include(p => p.ProjectType)
                .Include(p => p.ProjectsLayers)
                    .ThenInclude(pl => pl.Layer)
                        .ThenInclude(l => l.VectorFormat)
                .Include(p => p.ProjectsLayers)
                    .ThenInclude(p => p.Layer)
                        .ThenInclude(l => l.GeometryType)
                .Include(p => p.ProjectsLayers)
                    .ThenInclude(p => p.Layer)
                        .ThenInclude(l => l.FeaturesCollection)
                .Include(p => p.ProjectsLayers)
                    .ThenInclude(p => p.Layer)
                        .ThenInclude(l => l.Category)
                .Where(p => p.UnitId == unitId)
                .ToListAsync();

            // A unit with no projects triggers the insert call. A unit that already has projects
            // skips it.
            if (projects.Count <= 0)
            {
                DataInit.Insert(_db, unitId);
                // Same query as above. If the insert call added nothing for this unit, the result
                // is still empty and an empty sequence is returned.
                projects = await _db.Projects
                .Include(p => p.Platform)
                .Include(p => p.Projection)
                .Include(p => p.ProjectType)
                .Include(p => p.ProjectsLayers)
                    .ThenInclude(pl => pl.Layer)
                        .ThenInclude(l => l.VectorFormat)
                .Include(p => p.ProjectsLayers)
                    .ThenInclude(p => p.Layer)
                        .ThenInclude(l => l.GeometryType)
                .Include(p => p.ProjectsLayers)
                    .ThenInclude(p => p.Layer)
                        .ThenInclude(l => l.FeaturesCollection)
                .Include(p => p.ProjectsLayers)
                    .ThenInclude(p => p.Layer)
                        .ThenInclude(l => l.Category)
                .Where(p => p.UnitId == unitId)
                .ToListAsync();

            }
            // A null IsDefault sorts as false. For example, Id 5 default, Id 2 not default and Id
            // 3 with null come out as 5, 2, 3. The Select is deferred, but it runs over the
            // already loaded list, so enumerating it does not query again. IsPublicMode is ignored
            // here and false is passed.
            IEnumerable<ProjectDTO> projectDTOs = projects
                .OrderByDescending(x => x.IsDefault ?? false).ThenBy(x=>x.Id)
                .Select(p => new ProjectDTO(p, false));

            return projectDTOs;
        }

        /// <summary>
        /// Copies the DTO's fields into a new entity, saves it, and then saves the layer links in a
        /// second round. The links need the project's Id, which is read after the first save.
        /// Location is stored as a JSON string of the DTO's value. Every new link is made visible
        /// by default, whatever the incoming DTO says. The same DTO instance is returned with its
        /// Id set.
        /// </summary>
        async Task<ProjectDTO> IProjectsRepository.CreateAsync(ProjectDTO projectDTO)
        {
            Project project = new Project
            {
                Name = projectDTO.Name,
                UnitId = projectDTO.UnitId,
                Description = projectDTO.Description,
                PlatformId = projectDTO.PlatformId,
                ProjectionId = projectDTO.ProjectionId,
                ProjectTypeId = projectDTO.ProjectTypeId,
                Zoom = projectDTO.Zoom,
                Location = JsonConvert.SerializeObject(projectDTO.Location),
                EmbedApikey = projectDTO.EmbedApikey,
                EmbedCode = projectDTO.EmbedCode,
                EmbedUrl = projectDTO.EmbedUrl,
                MaxZoom = projectDTO.MaxZoom,
                MinZoom = projectDTO.MinZoom,
                ShowFooter = projectDTO.ShowFooter,
                ShowHeader = projectDTO.ShowHeader,
                ShowLegend = projectDTO.ShowLegend,
                ShowMenu = projectDTO.ShowMenu,
                ShowSearch = projectDTO.ShowSearch,
                UseLimits = projectDTO.UseLimits
            };
            await _db.Projects.AddAsync(project);
            await _db.Instance.SaveChangesAsync();
            // Copied back so the links below and the caller both see the project's Id.
            projectDTO.Id = project.Id;

            // A null or empty layer list skips the second save. The project then exists with no
            // links.
            if (projectDTO.ProjectLayers != null && projectDTO.ProjectLayers.Count > 0)
            {
                foreach (var newProjectLayer in projectDTO.ProjectLayers)
                {
                    // The layer id goes through Convert.ToInt32 before it is stored.
                    var projectsLayer = new ProjectsLayer
                    {
                        ProjectId = project.Id,
                        LayerId = Convert.ToInt32(newProjectLayer.Layer.Id),
                        IsVisibleByDefault = true,
                        LayerOrder = newProjectLayer.LayerOrder
                    };
                    _db.ProjectsLayers.Add(projectsLayer);
                }
                // All the links are committed together in this second save. If it fails, the
                // project from the first save remains.
                await _db.Instance.SaveChangesAsync();
            }
            return projectDTO;
        }

        /// <summary>
        /// Overwrites the project's fields from the DTO and makes its layer links match the DTO's
        /// list, all committed by one save. For example, existing links to layers 1, 2 and 3 and an
        /// incoming list of 2 and 4 remove 1 and 3, update order and visibility on 2, and add 4. A
        /// null or empty list removes every link. An unknown Id throws before anything changes.
        /// </summary>
        async Task<ProjectDTO> IProjectsRepository.UpdateAsync(ProjectDTO projectDTO)
        {
            Project? existingProject = await _db.Projects.FirstOrDefaultAsync(p => p.Id == projectDTO.Id);
            if (existingProject == null)
            {
                throw new Exception("Project not found!");
            }
            existingProject.Name = projectDTO.Name;
            existingProject.UnitId = projectDTO.UnitId;
            existingProject.Description = projectDTO.Description;
            existingProject.PlatformId = projectDTO.PlatformId;
            existingProject.ProjectionId = projectDTO.ProjectionId;
            existingProject.ProjectTypeId = projectDTO.ProjectTypeId;
            existingProject.Zoom = projectDTO.Zoom;
            existingProject.UseLimits = projectDTO.UseLimits;
            existingProject.EmbedApikey = projectDTO.EmbedApikey;
            existingProject.EmbedCode = projectDTO.EmbedCode;
            existingProject.EmbedUrl = projectDTO.EmbedUrl;
            existingProject.ShowFooter = projectDTO.ShowFooter;
            existingProject.ShowMenu = projectDTO.ShowMenu;
            existingProject.ShowHeader = projectDTO.ShowHeader;
            existingProject.ShowLegend = projectDTO.ShowLegend;
            existingProject.Location = JsonConvert.SerializeObject(projectDTO.Location);
            existingProject.MaxZoom = projectDTO.MaxZoom;
            existingProject.MinZoom = projectDTO.MinZoom;
            existingProject.ShowSearch = projectDTO.ShowSearch;

            // Update or add layers 
            var existingProjectLayers = _db.ProjectsLayers.Where(x => x.ProjectId == projectDTO.Id).ToList();
            if (projectDTO.ProjectLayers != null && projectDTO.ProjectLayers.Count > 0)
            {
                foreach (var existingProjectLayer in existingProjectLayers)
                {
                    // A link stays only if some incoming layer has the same id. The incoming ids
                    // are projected again for each existing link.
                    if (!projectDTO.ProjectLayers.Select(x => x.Layer.Id).Contains(existingProjectLayer.LayerId))
                    {
                        _db.ProjectsLayers.Remove(existingProjectLayer);
                    }
                }

                foreach (var newProjectLayer in projectDTO.ProjectLayers)
                {
                    // Matches against the list loaded before the removals. Removed links are never
                    // matched here, because their layers are not in the incoming list.
                    var existingProjectLayer = existingProjectLayers.FirstOrDefault(x => x.LayerId == newProjectLayer.Layer.Id);
                    if (existingProjectLayer == null)
                    {
                        var projectsLayer = new ProjectsLayer
                        {
                            ProjectId = existingProject.Id,
                            LayerId = Convert.ToInt32(newProjectLayer.Layer.Id),
                            IsVisibleByDefault = newProjectLayer.IsVisibleByDefault,
                            LayerOrder = newProjectLayer.LayerOrder
                        };
                        _db.ProjectsLayers.Add(projectsLayer);
                    }
                    else
                    {
                        existingProjectLayer.LayerOrder = newProjectLayer.LayerOrder;
                        existingProjectLayer.IsVisibleByDefault = newProjectLayer.IsVisibleByDefault;
                    }
                }
            }
            else if (existingProjectLayers.Count > 0)
            {
                foreach (var existingProjectLayer in existingProjectLayers)
                {
                    _db.ProjectsLayers.Remove(existingProjectLayer);
                }
            }
            // One save commits both the field changes and the link changes.
            await _db.Instance.SaveChangesAsync();
            return projectDTO;
        }

        /// <summary>
        /// Links one layer to the project unless that link already exists. Throws if the project is
        /// missing, or if the layer is missing or belongs to another unit. The new link gets no
        /// LayerOrder. The returned DTO comes from the project as loaded above, with its layers
        /// carrying only their vector format.
        /// </summary>
        async Task<ProjectDTO> IProjectsRepository.AddLayersAsync(int projectId, int layerId, bool isVisibleByDefault = false)
        {
            var existingProject = await _db.Projects
                .Include(p => p.Platform)
                .Include(p => p.Projection)
                .Include(p => p.ProjectType)
                .Include(p => p.ProjectsLayers)
                    .ThenInclude(pl => pl.Layer)
                        .ThenInclude(l => l.VectorFormat)
                .FirstOrDefaultAsync(p => p.Id == projectId);
            if (existingProject == null)
            {
                throw new Exception("Project not found!");
            }

            // The unit check uses the project's UnitId, so a layer id from another unit is
            // reported as not found.
            Layer? existingLayer = await _db.Layers.FirstOrDefaultAsync(l => l.UnitId == existingProject.UnitId && l.Id == layerId);
            if (existingLayer == null)
            {
                throw new Exception("Layer not found!");
            }

            var existingProjectLayer = await _db.ProjectsLayers.FirstOrDefaultAsync(pl => pl.LayerId == layerId && pl.ProjectId == projectId);
            // An existing link is left as it is and nothing is saved, so calling this twice has
            // the same effect as calling it once.
            if (existingProjectLayer == null)
            {
                _db.ProjectsLayers.Add(new ProjectsLayer
                {
                    IsVisibleByDefault = isVisibleByDefault,
                    LayerId = layerId,
                    ProjectId = projectId
                });
                await _db.Instance.SaveChangesAsync();
            }

            return new ProjectDTO(existingProject, false);
        }

        /// <summary>
        /// Sets the default visibility of one existing link. The project and the layer must exist,
        /// but a missing link is skipped without error and without a save.
        /// </summary>
        async Task<ProjectDTO> IProjectsRepository.UpdateLayerVisibilityAsync(int projectId, int layerId, bool isVisibleByDefault)
        {
            var existingProject = await _db.Projects
                .Include(p => p.Platform)
                .Include(p => p.Projection)
                .Include(p => p.ProjectType)
                .Include(p => p.ProjectsLayers)
                    .ThenInclude(pl => pl.Layer)
                 .FirstOrDefaultAsync(p => p.Id == projectId);

            if (existingProject == null)
            {
                throw new Exception("Project not found!");
            }

            Layer? existingLayer = await _db.Layers.FirstOrDefaultAsync(p => p.UnitId == existingProject.UnitId && p.Id == layerId);

            if (existingLayer == null)
            {
                throw new Exception("Layer not found!");
            }

            var existingProjectLayer = await _db.ProjectsLayers.FirstOrDefaultAsync(pl => pl.LayerId == layerId && pl.ProjectId == projectId);
            if (existingProjectLayer != null)
            {
                existingProjectLayer.IsVisibleByDefault = isVisibleByDefault;
                // Update marks the whole link entity as modified, not only the visibility column.
                _db.ProjectsLayers.Update(existingProjectLayer);
                await _db.Instance.SaveChangesAsync();
            }
            return new ProjectDTO(existingProject, false);
        }

        /// <summary>
        /// Sets the same default visibility on every link of the project and then returns the
        /// project as loaded before the change.
        /// </summary>
        async Task<ProjectDTO> IProjectsRepository.UpdateAllLayersVisibilityAsync(int projectId, bool isVisibleByDefault)
        {
            var existingProject = await _db.Projects
                .Include(p => p.Platform)
                .Include(p => p.Projection)
                .Include(p => p.ProjectType)
                .Include(p => p.ProjectsLayers)
                    .ThenInclude(pl => pl.Layer)
                 .FirstOrDefaultAsync(p => p.Id == projectId);

            if (existingProject == null)
            {
                throw new Exception("Project not found!");
            }

            var existingProjectLayers = await _db.ProjectsLayers.Where(pl => pl.ProjectId == projectId).ToListAsync();
            // Always true, since the list comes from a query. A project with no links still
            // reaches the save, which then has nothing to write.
            if (existingProjectLayers != null)
            {
                foreach (var existingProjectLayer in existingProjectLayers)
                {
                    existingProjectLayer.IsVisibleByDefault = isVisibleByDefault;
                }
                _db.ProjectsLayers.UpdateRange(existingProjectLayers);
                await _db.Instance.SaveChangesAsync();
            }
            return new ProjectDTO(existingProject, false);
        }

        /// <summary>
        /// Deletes the link between the project and the layer. An unknown project or layer throws,
        /// but a missing link is ignored. The returned DTO is built from the project loaded before
        /// the removal.
        /// </summary>
        async Task<ProjectDTO> IProjectsRepository.RemoveLayerAsync(int projectId, int layerId)
        {
            var existingProject = await _db.Projects
                .Include(p => p.Platform)
                .Include(p => p.Projection)
                .Include(p => p.ProjectType)
                .Include(p => p.ProjectsLayers)
                    .ThenInclude(pl => pl.Layer)
                .FirstOrDefaultAsync(p => p.Id == projectId);

            if (existingProject == null)
            {
                throw new Exception("Project not found!");
            }
             
            // Same unit check as in the other single-layer methods, so a layer from another unit
            // throws even if a link to it exists.
            Layer? existingLayer = await _db.Layers.FirstOrDefaultAsync(p => p.UnitId == existingProject.UnitId && p.Id == layerId);

            if (existingLayer == null)
            {
                throw new Exception("Layer not found!");
            }

            var existingProjectLayer = await _db.ProjectsLayers.FirstOrDefaultAsync(pl => pl.LayerId == layerId && pl.ProjectId == projectId);
            if (existingProjectLayer != null)
            {
                _db.ProjectsLayers.Remove(existingProjectLayer);
                await _db.Instance.SaveChangesAsync();
            }
            return new ProjectDTO(existingProject, false);
        }
 
        /// <summary>
        /// Drops every layer link of the project and returns the project with an empty layer
        /// collection. Only the project must exist.
        /// </summary>
        async Task<ProjectDTO> IProjectsRepository.RemoveAllLayersAsync(int projectId)
        {
            var existingProject = await _db.Projects
                .Include(p => p.Platform)
                .Include(p => p.Projection)
                .Include(p => p.ProjectType)
                .Include(p => p.ProjectsLayers)
                .FirstOrDefaultAsync(p => p.Id == projectId);

            if (existingProject == null)
            {
                throw new Exception("Project not found!");
            }

            // The links are loaded above, so clearing the collection removes them on save.
            existingProject.ProjectsLayers.Clear();
            await _db.Instance.SaveChangesAsync();

            return new ProjectDTO(existingProject, false);
        }

        /// <summary>
        /// Deletes the project together with all its layer links in one save. The links are marked
        /// for removal first so they go in the same commit as the project. An unknown id throws
        /// before anything is marked.
        /// </summary>
        async Task IProjectsRepository.DeleteAsync(int id)
        {
            var project = await _db.Projects.FirstOrDefaultAsync(p => p.Id == id);
            if (project == null)
            {
                throw new Exception("Project not found");
            }
            var projectLayers = _db.ProjectsLayers.Where(l => l.ProjectId == id).ToList();
            if (projectLayers.Count > 0)
            {
                foreach (var projectLayer in projectLayers)
                {
                    _db.ProjectsLayers.Remove(projectLayer);
                }
            }
            _db.Projects.Remove(project);
            try
            {
                await _db.Instance.SaveChangesAsync();
            }
            catch (Exception)
            {
                // Passes the save error on unchanged, keeping its original stack trace for the
                // caller.
                throw;
            }
        }

    }
}
