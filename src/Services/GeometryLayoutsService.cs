/*
 * Explicit implementation of IGeometryLayoutsService whose five methods each await one call on
 * IGeometryLayoutsRepository and return its result unchanged. Validation, not-found handling and
 * persistence all belong to the repository.
 */
using CyvaVia.Interfaces.Repositories;
using CyvaVia.Interfaces.Services;
using CyvaVia.Models;

namespace CyvaVia.Services
{
    public class GeometryLayoutsService : IGeometryLayoutsService
    {
        private readonly IGeometryLayoutsRepository _geometryLayoutsRepository;

        public GeometryLayoutsService(IGeometryLayoutsRepository geometryLayoutsRepository)
        {
            _geometryLayoutsRepository = geometryLayoutsRepository;
        }

        async Task<GeometryLayoutDTO> IGeometryLayoutsService.CreateAsync(GeometryLayoutDTO geometryLayoutDTO)
        {
            return await _geometryLayoutsRepository.CreateAsync(geometryLayoutDTO);
        }

        async Task IGeometryLayoutsService.DeleteAsync(int id)
        {
            await _geometryLayoutsRepository.DeleteAsync(id);
        }

        /// <summary>
        /// Unlike the unit-scoped services in this module, this list takes no unit or paging
        /// arguments and returns whatever the repository's GetAllAsync yields.
        /// </summary>
        async Task<IEnumerable<GeometryLayoutDTO>> IGeometryLayoutsService.GetAllAsync()
        {
            return await _geometryLayoutsRepository.GetAllAsync();
        }

        async Task<GeometryLayoutDTO> IGeometryLayoutsService.GetByIdAsync(int id)
        {
            return await _geometryLayoutsRepository.GetByIdAsync(id);
        }

        async Task<GeometryLayoutDTO> IGeometryLayoutsService.UpdateAsync(GeometryLayoutDTO geometryLayoutDTO)
        {
            return await _geometryLayoutsRepository.UpdateAsync(geometryLayoutDTO);
        }
    }
}
