/*
 * Declares plain asynchronous CRUD for geometry layouts: fetch one by id, fetch all without paging
 * or filtering, create, update, and delete by id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CyvaVia.Models;

namespace CyvaVia.Interfaces.Repositories
{
    public interface IGeometryLayoutsRepository
    {
        Task<GeometryLayoutDTO> GetByIdAsync(int id);
        Task<IEnumerable<GeometryLayoutDTO>> GetAllAsync();
        Task<GeometryLayoutDTO> CreateAsync(GeometryLayoutDTO geometryLayoutDTO);
        Task<GeometryLayoutDTO> UpdateAsync(GeometryLayoutDTO geometryLayoutDTO);
        Task DeleteAsync(int id);
    }
}
