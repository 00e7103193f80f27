/*
 * Returns a page of layer types by passing skip and take unchanged to the repository, through an
 * explicit ILayerTypesService implementation.
 */
using CyvaVia.Interfaces.Repositories;
using CyvaVia.Interfaces.Services;
using CyvaVia.Models;

namespace CyvaVia.Services
{
    public class LayerTypesService : ILayerTypesService
    {
        private readonly ILayerTypesRepository _layerTypesRepository;
        public LayerTypesService(ILayerTypesRepository layerTypesRepository)
        {
            _layerTypesRepository = layerTypesRepository;
        }

        async Task<IEnumerable<LayerTypeDTO>> ILayerTypesService.GetLayerTypesAsync(int skip, int take)
        {
            return await _layerTypesRepository.GetLayerTypesAsync(skip, take);
        }
    }
}
