/*
 * Declares async create, read, update and delete of extra field DTOs, plus two layer-scoped
 * queries that need both a unit id and a layer id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CyvaVia.Models;

namespace CyvaVia.Interfaces.Services
{
    public interface IExtraFieldsService
    {
        Task<ExtraFieldDTO> GetByIdAsync(int id);
        Task<IEnumerable<ExtraFieldDTO>> GetAllByUnitIdAsync(int unitId);
        Task<ExtraFieldDTO> CreateAsync(ExtraFieldDTO extraFieldDTO);
        Task<ExtraFieldDTO> UpdateAsync(ExtraFieldDTO extraFieldDTO);
        /// <summary>
        /// Returns no DTO, unlike CreateAsync and UpdateAsync.
        /// </summary>
        Task DeleteAsync(int id);
        Task<IEnumerable<ExtraFieldDTO>> GetUnallocatedExtraFieldsAsync(int unitId, int layerId);
        Task<IEnumerable<ExtraFieldDTO>> GetLayerFieldsAsync(int unitId, int layerId);
    }
}
