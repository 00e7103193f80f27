/*
 * Passes geometry-type create, read, update and delete calls straight to the injected repository
 * and returns its results unchanged. The methods are explicit interface implementations, so
 * callers reach them only through an IGeometryTypesService reference.
 */
using CyvaVia.Interfaces.Repositories;
using CyvaVia.Interfaces.Services;
using CyvaVia.Models;

namespace CyvaVia.Services
{
    public class GeometryTypesService : IGeometryTypesService
    {
        private readonly IGeometryTypesRepository _geometryTypesRepository;

        public GeometryTypesService(IGeometryTypesRepository geometryTypesRepository)
        {
            _geometryTypesRepository = geometryTypesRepository;
        }

        /// <summary>
        /// The DTO is handed on without checks; any validation happens in the repository.
        /// </summary>
        async Task<GeometryTypeDTO> IGeometryTypesService.CreateAsync(GeometryTypeDTO geometryTypeDTO)
        {
            return await _geometryTypesRepository.CreateAsync(geometryTypeDTO);
        }

        async Task IGeometryTypesService.DeleteAsync(int id)
        {
             await _geometryTypesRepository.DeleteAsync(id);
        }

        async Task<IEnumerable<GeometryTypeDTO>> IGeometryTypesService.GetAllAsync()
        {
            return await _geometryTypesRepository.GetAllAsync();
        }

        async Task<GeometryTypeDTO> IGeometryTypesService.GetByIdAsync(int id)
        {
            return await _geometryTypesRepository.GetByIdAsync(id);
        }

        async Task<GeometryTypeDTO> IGeometryTypesService.UpdateAsync(GeometryTypeDTO geometryTypeDTO)
        {
            return await _geometryTypesRepository.UpdateAsync(geometryTypeDTO);
        }
    }
}
