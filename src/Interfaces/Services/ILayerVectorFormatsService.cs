/*
 * Declares async create, read, update and delete of layer vector format DTOs; GetAllAsync takes no
 * unit id or paging arguments.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CyvaVia.Models;

namespace CyvaVia.Interfaces.Services
{
    public interface ILayerVectorFormatsService
    {
        Task<LayerVectorFormatDTO> GetByIdAsync(int id);
        Task<IEnumerable<LayerVectorFormatDTO>> GetAllAsync();
        Task<LayerVectorFormatDTO> CreateAsync(LayerVectorFormatDTO layerVectorFormatDTO);
        Task<LayerVectorFormatDTO> UpdateAsync(LayerVectorFormatDTO layerVectorFormatDTO);
        Task DeleteAsync(int id);
    }
}
