/*
 * Declares asynchronous CRUD for extra fields, listed per unit, plus two per-layer lookups: fields
 * not yet allocated to a layer and fields already on it.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CyvaVia.Models;

namespace CyvaVia.Interfaces.Repositories
{
    public interface IExtraFieldsRepository
    {
        Task<ExtraFieldDTO> GetByIdAsync(int id);
        /// <summary>
        /// skip and take default to 0; how a zero take is treated is left to the implementation.
        /// </summary>
        Task<IEnumerable<ExtraFieldDTO>> GetAllByUnitIdAsync(int unitId, int skip = 0, int take = 0);
        Task<ExtraFieldDTO> CreateAsync(ExtraFieldDTO extraFieldDTO);
        Task<ExtraFieldDTO> UpdateAsync(ExtraFieldDTO extraFieldDTO);
        Task DeleteAsync(int id);
        Task<IEnumerable<ExtraFieldDTO>> GetUnallocatedExtraFieldsAsync(int unitId, int layerId);
        Task<IEnumerable<ExtraFieldDTO>> GetLayerFieldsAsync(int unitId, int layerId);
    }
}
