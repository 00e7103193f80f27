/*
 * Exposes projection CRUD through IProjectionsService by forwarding each call unchanged to the
 * injected repository and awaiting its result. No validation, mapping or caching is added in this
 * layer.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CyvaVia.Interfaces.Repositories;
using CyvaVia.Interfaces.Services;
using CyvaVia.Models;

namespace CyvaVia.Services
{
    public class ProjectionsService : IProjectionsService
    {
        /// <summary>
        /// Assigned only in the constructor; each method forwards to it, so a null injection fails
        /// only when a method is first called.
        /// </summary>
        private readonly IProjectionsRepository _projectionsRepository;

        public ProjectionsService(IProjectionsRepository projectionsRepository)
        {
            _projectionsRepository = projectionsRepository;
        }

        /// <summary>
        /// The members are explicit interface implementations, so they can be called only through
        /// an IProjectionsService reference.
        /// </summary>
        async Task<ProjectionDTO> IProjectionsService.CreateAsync(ProjectionDTO projectionDTO)
        {
            return await _projectionsRepository.CreateAsync(projectionDTO);
        }
        async Task IProjectionsService.DeleteAsync(int id)
        {
            await _projectionsRepository.DeleteAsync(id);
        }
        async Task<IEnumerable<ProjectionDTO>> IProjectionsService.GetAllAsync()
        {
            return await _projectionsRepository.GetAllAsync();
        }

        async Task<ProjectionDTO> IProjectionsService.GetByIdAsync(int id)
        {
            return await _projectionsRepository.GetByIdAsync(id);
        }

        async Task<ProjectionDTO> IProjectionsService.UpdateAsync(ProjectionDTO projectionDTO)
        {
            return await _projectionsRepository.UpdateAsync(projectionDTO);
        }
    }
}
