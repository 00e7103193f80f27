/*
 * Declares plain asynchronous CRUD for geometry types: one by id, all without paging, create,
 * update, and delete by id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CyvaVia.Models;

namespace CyvaVia.Interfaces.Repositories
{
    public interface IGeometryTypesRepository
    {
        Task<GeometryTypeDTO> GetByIdAsync(int id);
        Task<IEnumerable<GeometryTypeDTO>> GetAllAsync();
        Task<GeometryTypeDTO> CreateAsync(GeometryTypeDTO geometryTypeDTO);
        Task<GeometryTypeDTO> UpdateAsync(GeometryTypeDTO geometryTypeDTO);
        Task DeleteAsync(int id);
    }
}
