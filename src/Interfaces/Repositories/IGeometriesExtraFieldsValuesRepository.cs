/*
 * Declares asynchronous CRUD for geometry extra-field values. Fetches one by id, or lists them per
 * unit with skip and take defaulting to 0.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CyvaVia.Models;

namespace CyvaVia.Interfaces.Repositories
{
    public interface IGeometriesExtraFieldsValuesRepository
    {
        Task<GeometriesExtraFieldsValueDTO> GetByIdAsync(int id);
        Task<IEnumerable<GeometriesExtraFieldsValueDTO>> GetAllByUnitIdAsync(int unitId, int skip = 0, int take = 0);
        Task<GeometriesExtraFieldsValueDTO> CreateAsync(GeometriesExtraFieldsValueDTO geometriesExtraFieldsValueDTO);
        Task<GeometriesExtraFieldsValueDTO> UpdateAsync(GeometriesExtraFieldsValueDTO geometriesExtraFieldsValueDTO);
        Task DeleteAsync(int id);
    }
}
