/*
 * Declares async create, read, update and delete of layer category DTOs, with listing scoped to a
 * unit id rather than global.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CyvaVia.Models;

namespace CyvaVia.Interfaces.Services
{
    public interface ILayerCategoriesService
    {
        Task<LayerCategoryDTO> GetByIdAsync(int id);
        Task<IEnumerable<LayerCategoryDTO>> GetAllByUnitIdAsync(int unitId);
        Task<LayerCategoryDTO> CreateAsync(LayerCategoryDTO layerCategoryDTO);
        Task<LayerCategoryDTO> UpdateAsync(LayerCategoryDTO layerCategoryDTO);
        Task DeleteAsync(int id);
    }
}
