/*
 * Exposes project operations through IProjectsService by forwarding to the injected repository.
 * The service holds its own IsPublicMode flag and copies it into the repository only for
 * GetByIdAsync. Adding a layer always sends a fixed visibility of false, and the repository's
 * visibility update methods are not called from here.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CyvaVia.Interfaces.Repositories;
using CyvaVia.Interfaces.Services;
using CyvaVia.Models;

namespace CyvaVia.Services
{
    public class ProjectsService : IProjectsService
    {
        /// <summary>
        /// Assigned only in the constructor; all members forward to it, and GetByIdAsync also
        /// writes the repository's IsPublicMode.
        /// </summary>
        private readonly IProjectsRepository _projectRepository;

        public ProjectsService(IProjectsRepository projectRepository)
        {
            _projectRepository = projectRepository;
        }

        /// <summary>
        /// Callers set this before calling GetByIdAsync. The other methods never pass it on, so
        /// they run with whatever flag the repository already holds.
        /// </summary>
        public bool IsPublicMode { get; set; }

        async Task<ProjectDTO> IProjectsService.GetByIdAsync(int id)
        {
            // The flag is copied just before the read, so the repository sees the service's
            // current value for this lookup.
            _projectRepository.IsPublicMode = IsPublicMode;
            return await _projectRepository.GetByIdAsync(id);
        }
        async Task<IEnumerable<ProjectLayerDTO>> IProjectsService.GetProjectLayersAsync(int id)
        {
            return await _projectRepository.GetProjectLayersAsync(id);
        }
        async Task<IEnumerable<ProjectDTO>> IProjectsService.GetAllByUnitIdAsync(int unitId)
        {
            return await _projectRepository.GetAllByUnitIdAsync(unitId);
        }

        async Task<ProjectDTO> IProjectsService.CreateAsync(ProjectDTO projectDTO)
        {
            return await _projectRepository.CreateAsync(projectDTO);
        }

        async Task<ProjectDTO> IProjectsService.UpdateAsync(ProjectDTO projectDTO)
        {
            return await _projectRepository.UpdateAsync(projectDTO);
        }

        async Task IProjectsService.DeleteAsync(int id)
        {
            await _projectRepository.DeleteAsync(id);
        }

        /// <summary>
        /// Always passes false for isVisibleByDefault, so every layer added through the service is
        /// stored with that setting. Callers cannot choose the visibility here.
        /// </summary>
        async Task<ProjectDTO> IProjectsService.AddLayerAsync(int projectId, int layerId)
        {
            return await _projectRepository.AddLayersAsync(projectId, layerId, false);
        }

        async Task<ProjectDTO> IProjectsService.RemoveLayerAsync(int projectId, int layerId)
        {
            return await _projectRepository.RemoveLayerAsync(projectId, layerId);
        }

        async Task<ProjectDTO> IProjectsService.RemoveAllLayersAsync(int projectId)
        {
            return await _projectRepository.RemoveAllLayersAsync(projectId);
        }
    }
}
