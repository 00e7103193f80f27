/*
 * Declares asynchronous CRUD for layer categories, where the listing is filtered by unit id and
 * takes no paging parameters.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CyvaVia.Models;

namespace CyvaVia.Interfaces.Repositories
{
    public interface ILayerCategoriesRepository
    {
        Task<LayerCategoryDTO> GetByIdAsync(int id);
        Task<IEnumerable<LayerCategoryDTO>> GetAllByUnitIdAsync(int unitId);
        Task<LayerCategoryDTO> CreateAsync(LayerCategoryDTO layerCategoryDTO);
        Task<LayerCategoryDTO> UpdateAsync(LayerCategoryDTO layerCategoryDTO);
        Task DeleteAsync(int id);
    }
}
