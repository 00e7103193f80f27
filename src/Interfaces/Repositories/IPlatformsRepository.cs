/*
 * Declares plain asynchronous CRUD for platforms: fetch one by id, fetch all without paging,
 * create, update, and delete by id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CyvaVia.Models;

namespace CyvaVia.Interfaces.Repositories
{
    public interface IPlatformsRepository
    {
        Task<PlatformDTO> GetByIdAsync(int id);
        Task<IEnumerable<PlatformDTO>> GetAllAsync();
        Task<PlatformDTO> CreateAsync(PlatformDTO platformDTO);
        Task<PlatformDTO> UpdateAsync(PlatformDTO platformDTO);
        Task DeleteAsync(int id);
    }
}
