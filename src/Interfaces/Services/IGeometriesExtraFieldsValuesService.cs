/*
 * Declares async create, read, update and delete of geometry extra field value DTOs, listed by
 * unit id either whole or in pages.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CyvaVia.Models;

namespace CyvaVia.Interfaces.Services
{
    public interface IGeometriesExtraFieldsValuesService
    {
        Task<GeometriesExtraFieldsValueDTO> GetByIdAsync(int id);
        Task<IEnumerable<GeometriesExtraFieldsValueDTO>> GetAllByUnitIdAsync(int unitId);
        /// <summary>
        /// Both skip and take default to 0, so a caller that omits them passes take = 0.
        /// </summary>
        Task<IEnumerable<GeometriesExtraFieldsValueDTO>> GetPageByUnitIdAsync(int unitId, int skip = 0, int take = 0);
        Task<GeometriesExtraFieldsValueDTO> CreateAsync(GeometriesExtraFieldsValueDTO geometriesExtraFieldsValueDTO);
        Task<GeometriesExtraFieldsValueDTO> UpdateAsync(GeometriesExtraFieldsValueDTO geometriesExtraFieldsValueDTO);
        Task DeleteAsync(int id);
    }
}
