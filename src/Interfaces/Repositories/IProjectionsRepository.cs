/*
 * Declares plain asynchronous CRUD for projections: fetch one by id, fetch all, create, update,
 * and delete by id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CyvaVia.Models;

namespace CyvaVia.Interfaces.Repositories
{
    public interface IProjectionsRepository
    {
        Task<ProjectionDTO> GetByIdAsync(int id);
        Task<IEnumerable<ProjectionDTO>> GetAllAsync();
        Task<ProjectionDTO> CreateAsync(ProjectionDTO projectionDTO);
        Task<ProjectionDTO> UpdateAsync(ProjectionDTO projectionDTO);
        Task DeleteAsync(int id);
    }
}
