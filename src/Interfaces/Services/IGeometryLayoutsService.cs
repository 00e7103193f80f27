/*
 * Declares async create, read, update and delete of geometry layout DTOs; GetAllAsync takes no
 * unit id or paging arguments.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CyvaVia.Models;

namespace CyvaVia.Interfaces.Services
{
    public interface IGeometryLayoutsService
    {
        Task<GeometryLayoutDTO> GetByIdAsync(int id);
        Task<IEnumerable<GeometryLayoutDTO>> GetAllAsync();
        Task<GeometryLayoutDTO> CreateAsync(GeometryLayoutDTO geometryLayoutDTO);
        Task<GeometryLayoutDTO> UpdateAsync(GeometryLayoutDTO geometryLayoutDTO);
        Task DeleteAsync(int id);
    }
}
