/*
 * Declares async create, read, update and delete of geometry type DTOs; GetAllAsync takes no unit
 * id or paging arguments.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CyvaVia.Models;

namespace CyvaVia.Interfaces.Services
{
    public interface IGeometryTypesService
    {
        Task<GeometryTypeDTO> GetByIdAsync(int id);
        Task<IEnumerable<GeometryTypeDTO>> GetAllAsync();
        Task<GeometryTypeDTO> CreateAsync(GeometryTypeDTO geometryTypeDTO);
        Task<GeometryTypeDTO> UpdateAsync(GeometryTypeDTO geometryTypeDTO);
        Task DeleteAsync(int id);
    }
}
