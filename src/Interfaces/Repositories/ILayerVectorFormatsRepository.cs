/*
 * Declares plain asynchronous CRUD for layer vector formats: fetch one by id, fetch all without
 * paging, create, update, and delete by id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CyvaVia.Models;

namespace CyvaVia.Interfaces.Repositories
{
    public interface ILayerVectorFormatsRepository
    {
        Task<LayerVectorFormatDTO> GetByIdAsync(int id);
        Task<IEnumerable<LayerVectorFormatDTO>> GetAllAsync();
        Task<LayerVectorFormatDTO> CreateAsync(LayerVectorFormatDTO layerVectorFormatDTO);
        Task<LayerVectorFormatDTO> UpdateAsync(LayerVectorFormatDTO layerVectorFormatDTO);
        Task DeleteAsync(int id);
    }
}
