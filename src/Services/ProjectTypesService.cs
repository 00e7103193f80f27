/*
 * Exposes project type CRUD through IProjectTypesService by forwarding each call unchanged to the
 * injected repository and awaiting its result. No validation, mapping or caching is added here.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CyvaVia.Interfaces.Repositories;
using CyvaVia.Interfaces.Services;
using CyvaVia.Models;

namespace CyvaVia.Services
{
    public class ProjectTypesService : IProjectTypesService
    {
        /// <summary>
        /// Assigned only in the constructor; every method forwards to it, so a null injection fails
        /// only when a method is first used.
        /// </summary>
        private readonly IProjectTypesRepository _projectTypesRepository;

        public ProjectTypesService(IProjectTypesRepository projectTypesRepository)
        {
            _projectTypesRepository = projectTypesRepository;
        }

        /// <summary>
        /// The members are explicit interface implementations, reachable only through an
        /// IProjectTypesService reference and not on the class type.
        /// </summary>
        async Task<ProjectTypeDTO> IProjectTypesService.CreateAsync(ProjectTypeDTO projectTypeDTO)
        {
            return await _projectTypesRepository.CreateAsync(projectTypeDTO);
        }
        async Task IProjectTypesService.DeleteAsync(int id)
        {
            await _projectTypesRepository.DeleteAsync(id);
        }
        async Task<IEnumerable<ProjectTypeDTO>> IProjectTypesService.GetAllAsync()
        {
            return await _projectTypesRepository.GetAllAsync();
        }

        async Task<ProjectTypeDTO> IProjectTypesService.GetByIdAsync(int id)
        {
            return await _projectTypesRepository.GetByIdAsync(id);
        }

        async Task<ProjectTypeDTO> IProjectTypesService.UpdateAsync(ProjectTypeDTO projectTypeDTO)
        {
            return await _projectTypesRepository.UpdateAsync(projectTypeDTO);
        }
    }
}
