/*
 * Declares async create, read, update and delete of projection DTOs; GetAllAsync takes no unit id
 * or paging arguments.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CyvaVia.Models;

namespace CyvaVia.Interfaces.Services
{
    public interface IProjectionsService
    {
        Task<ProjectionDTO> GetByIdAsync(int id);
        Task<IEnumerable<ProjectionDTO>> GetAllAsync();
        Task<ProjectionDTO> CreateAsync(ProjectionDTO projectionDTO);
        Task<ProjectionDTO> UpdateAsync(ProjectionDTO projectionDTO);
        Task DeleteAsync(int id);
    }
}
