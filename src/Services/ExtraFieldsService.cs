/*
 * Service for extra-field records that forwards each call to IExtraFieldsRepository. All methods
 * are explicit interface implementations, so a caller must hold an IExtraFieldsService reference
 * to use them.
 */
using CyvaVia.Interfaces.Repositories;
using CyvaVia.Interfaces.Services;
using CyvaVia.Models;

namespace CyvaVia.Services
{
    public class ExtraFieldsService : IExtraFieldsService
    {
        private readonly IExtraFieldsRepository _extraFieldsRepository;

        public ExtraFieldsService(IExtraFieldsRepository extraFieldsRepository)
        {
            _extraFieldsRepository = extraFieldsRepository;
        }

        async Task<ExtraFieldDTO> IExtraFieldsService.GetByIdAsync(int id)
        {
            return await _extraFieldsRepository.GetByIdAsync(id);
        }

        async Task<IEnumerable<ExtraFieldDTO>> IExtraFieldsService.GetAllByUnitIdAsync(int unitId)
        {
            // This interface method takes no paging arguments and sends skip 0 and take 0 to the
            // repository on every call. How the repository treats those zeros decides whether the
            // result is limited.
            return await _extraFieldsRepository.GetAllByUnitIdAsync(unitId,0,0);
        }

   
        async Task<ExtraFieldDTO> IExtraFieldsService.CreateAsync(ExtraFieldDTO extraFieldDTO)
        {
            return await _extraFieldsRepository.CreateAsync(extraFieldDTO);
        }

        async Task<ExtraFieldDTO> IExtraFieldsService.UpdateAsync(ExtraFieldDTO extraFieldDTO)
        {
            return await _extraFieldsRepository.UpdateAsync(extraFieldDTO);
        }

        async Task IExtraFieldsService.DeleteAsync(int id)
        {
            await _extraFieldsRepository.DeleteAsync(id);
        }

        /// <summary>
        /// Both layer queries pass unitId and layerId straight through. The repository decides
        /// which fields count as unallocated or as belonging to the layer.
        /// </summary>
        async Task<IEnumerable<ExtraFieldDTO>> IExtraFieldsService.GetUnallocatedExtraFieldsAsync(int unitId, int layerId)
        {
            return await _extraFieldsRepository.GetUnallocatedExtraFieldsAsync(unitId, layerId);
        }
        async Task<IEnumerable<ExtraFieldDTO>> IExtraFieldsService.GetLayerFieldsAsync(int unitId, int layerId)
        {
            return await _extraFieldsRepository.GetLayerFieldsAsync(unitId, layerId);
        }

    }
}
