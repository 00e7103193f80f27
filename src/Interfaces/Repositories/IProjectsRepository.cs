/*
 * Declares project persistence. It covers CRUD, a per-unit listing, and the management of a
 * project's layer links: adding them, setting one or all default visibilities, and removing one or
 * all. Each link method returns the updated project.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CyvaVia.Models;

namespace CyvaVia.Interfaces.Repositories
{
    public interface IProjectsRepository
    {
        /// <summary>
        /// A settable flag kept on the repository instance; callers must set it before the call it
        /// should affect.
        /// </summary>
        bool IsPublicMode { get; set; }
        Task<ProjectDTO> GetByIdAsync(int id);
        Task<IEnumerable<ProjectLayerDTO>> GetProjectLayersAsync(int id);
        Task<IEnumerable<ProjectDTO>> GetAllByUnitIdAsync(int unitId);
        Task<ProjectDTO> CreateAsync(ProjectDTO projectDTO);
        Task<ProjectDTO> UpdateAsync(ProjectDTO projectDTO);
        Task DeleteAsync(int id);
        /// <summary>
        /// isVisibleByDefault defaults to false when the caller omits it.
        /// </summary>
        Task<ProjectDTO> AddLayersAsync(int projectId, int layerId, bool isVisibleByDefault = false);
        Task<ProjectDTO> UpdateLayerVisibilityAsync(int projectId, int layerId, bool isVisibleByDefault);
        Task<ProjectDTO> UpdateAllLayersVisibilityAsync(int projectId, bool isVisibleByDefault);
        Task<ProjectDTO> RemoveLayerAsync(int projectId, int layerId);
        Task<ProjectDTO> RemoveAllLayersAsync(int projectId);
    }
}
