/*
 * Forwards create, read, update, delete and listing calls for geometry extra-field values to
 * IGeometriesExtraFieldsValuesRepository without changing arguments or results. The whole-list and
 * paged reads share one repository method and differ only in the skip and take values they send.
 */
using CyvaVia.Interfaces.Repositories;
using CyvaVia.Interfaces.Services;
using CyvaVia.Models;

namespace CyvaVia.Services
{
    public class GeometriesExtraFieldsValuesService : IGeometriesExtraFieldsValuesService
    {
        private readonly IGeometriesExtraFieldsValuesRepository _geometriesExtraFieldsValuesRepository;

        public GeometriesExtraFieldsValuesService(IGeometriesExtraFieldsValuesRepository geometriesExtraFieldsValuesRepository)
        {
            _geometriesExtraFieldsValuesRepository = geometriesExtraFieldsValuesRepository;
        }

        async Task<GeometriesExtraFieldsValueDTO> IGeometriesExtraFieldsValuesService.GetByIdAsync(int id)
        {
            return await _geometriesExtraFieldsValuesRepository.GetByIdAsync(id);
        }

        /// <summary>
        /// Sends skip 0 and take 0. The repository's handling of those zeros determines whether
        /// this returns the full list for the unit.
        /// </summary>
        async Task<IEnumerable<GeometriesExtraFieldsValueDTO>> IGeometriesExtraFieldsValuesService.GetAllByUnitIdAsync(int unitId)
        {
            return await _geometriesExtraFieldsValuesRepository.GetAllByUnitIdAsync(unitId,0,0);
        }

        /// <summary>
        /// Makes the same repository call as the method above but with caller-supplied skip and
        /// take, so the paging rules live in the repository.
        /// </summary>
        async Task<IEnumerable<GeometriesExtraFieldsValueDTO>> IGeometriesExtraFieldsValuesService.GetPageByUnitIdAsync(int unitId, int skip, int take)
        {
            return await _geometriesExtraFieldsValuesRepository.GetAllByUnitIdAsync(unitId, skip, take);
        }
        async Task<GeometriesExtraFieldsValueDTO> IGeometriesExtraFieldsValuesService.CreateAsync(GeometriesExtraFieldsValueDTO geometriesExtraFieldsValueDTO)
        {
            return await _geometriesExtraFieldsValuesRepository.CreateAsync(geometriesExtraFieldsValueDTO);
        }

        async Task<GeometriesExtraFieldsValueDTO> IGeometriesExtraFieldsValuesService.UpdateAsync(GeometriesExtraFieldsValueDTO geometriesExtraFieldsValueDTO)
        {
            return await _geometriesExtraFieldsValuesRepository.UpdateAsync(geometriesExtraFieldsValueDTO);
        }

        /// <summary>
        /// Returns nothing; what happens for an unknown id is decided in the repository.
        /// </summary>
        async Task IGeometriesExtraFieldsValuesService.DeleteAsync(int id)
        {
            await _geometriesExtraFieldsValuesRepository.DeleteAsync(id);
        }
    }
}
