/*
 * Declares async create, read, update and delete of project type DTOs; GetAllAsync takes no unit
 * id or paging arguments.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CyvaVia.Models;

namespace CyvaVia.Interfaces.Services
{
    public interface IProjectTypesService
    {
        Task<ProjectTypeDTO> GetByIdAsync(int id);
        Task<IEnumerable<ProjectTypeDTO>> GetAllAsync();
        Task<ProjectTypeDTO> CreateAsync(ProjectTypeDTO projectTypeDTO);
        Task<ProjectTypeDTO> UpdateAsync(ProjectTypeDTO projectTypeDTO);
        Task DeleteAsync(int id);
    }
}
