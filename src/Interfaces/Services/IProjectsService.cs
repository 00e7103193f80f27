/*
 * Declares unit-scoped async CRUD of project DTOs plus adding and removing a project's layers,
 * where each layer operation returns a ProjectDTO.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CyvaVia.Models;

namespace CyvaVia.Interfaces.Services
{
    public interface IProjectsService
    {
        /// <summary>
        /// A settable flag on the service instance, as in ILayersService, not a per-call argument.
        /// </summary>
        bool IsPublicMode { get; set; }
        Task<ProjectDTO> GetByIdAsync(int id);
        Task<IEnumerable<ProjectLayerDTO>> GetProjectLayersAsync(int id);
        Task<IEnumerable<ProjectDTO>> GetAllByUnitIdAsync(int unitId);
        Task<ProjectDTO> CreateAsync(ProjectDTO projectDTO);
        Task<ProjectDTO> UpdateAsync(ProjectDTO projectDTO);
        Task DeleteAsync(int id);

        Task<ProjectDTO> AddLayerAsync(int projectId, int layerId);
        Task<ProjectDTO> RemoveLayerAsync(int projectId, int layerId);
        Task<ProjectDTO> RemoveAllLayersAsync(int projectId);
    }
}
