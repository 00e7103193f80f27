/*
 * Declares plain asynchronous CRUD for project types: fetch one by id, fetch all without paging,
 * create, update, and delete by id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CyvaVia.Models;

namespace CyvaVia.Interfaces.Repositories
{
    public interface IProjectTypesRepository
    {
        Task<ProjectTypeDTO> GetByIdAsync(int id);
        Task<IEnumerable<ProjectTypeDTO>> GetAllAsync();
        Task<ProjectTypeDTO> CreateAsync(ProjectTypeDTO projectTypeDTO);
        Task<ProjectTypeDTO> UpdateAsync(ProjectTypeDTO projectTypeDTO);
        Task DeleteAsync(int id);
    }
}
