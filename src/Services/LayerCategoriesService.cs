/*
 * Forwards layer-category lookups, listing by unit, create, update and delete to the injected
 * repository and returns its results as they come. Each method is an explicit
 * ILayerCategoriesService implementation, so it is reachable only through that interface.
 */
using CyvaVia.Interfaces.Repositories;
using CyvaVia.Interfaces.Services;
using CyvaVia.Models;

namespace CyvaVia.Services
{
    public class LayerCategoriesService : ILayerCategoriesService
    {
        private readonly ILayerCategoriesRepository _layerCategoryRepository;
        public LayerCategoriesService(ILayerCategoriesRepository layerCategoryRepository)
        {
            _layerCategoryRepository = layerCategoryRepository;
        }

        async Task<LayerCategoryDTO> ILayerCategoriesService.GetByIdAsync(int id)
        {
            return await _layerCategoryRepository.GetByIdAsync(id);
        }

        /// <summary>
        /// The unit id is passed through as given; filtering by unit happens in the repository.
        /// </summary>
        async Task<IEnumerable<LayerCategoryDTO>> ILayerCategoriesService.GetAllByUnitIdAsync(int unitId)
        {
            return await _layerCategoryRepository.GetAllByUnitIdAsync(unitId);
        }

        async Task<LayerCategoryDTO> ILayerCategoriesService.CreateAsync(LayerCategoryDTO layerCategoryDTO)
        {
            return await _layerCategoryRepository.CreateAsync(layerCategoryDTO);
        }

        async Task<LayerCategoryDTO> ILayerCategoriesService.UpdateAsync(LayerCategoryDTO layerCategoryDTO)
        {
            return await _layerCategoryRepository.UpdateAsync(layerCategoryDTO);
        }

        async Task ILayerCategoriesService.DeleteAsync(int id)
        {
            await _layerCategoryRepository.DeleteAsync(id);
        }
    }
}
