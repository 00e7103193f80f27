/*
 * Declares async create, read, update and delete of platform DTOs; GetAllAsync takes no unit id or
 * paging arguments.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CyvaVia.Models;

namespace CyvaVia.Interfaces.Services
{
    public interface IPlatformsService
    {
        Task<PlatformDTO> GetByIdAsync(int id);
        Task<IEnumerable<PlatformDTO>> GetAllAsync();
        Task<PlatformDTO> CreateAsync(PlatformDTO platformDTO);
        Task<PlatformDTO> UpdateAsync(PlatformDTO platformDTO);
        Task DeleteAsync(int id);
    }
}
