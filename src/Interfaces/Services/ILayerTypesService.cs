/*
 * Declares one paged async read of layer type DTOs by skip and take.
 */
using CyvaVia.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CyvaVia.Interfaces.Services
{
    public interface ILayerTypesService
    {
        Task<IEnumerable<LayerTypeDTO>> GetLayerTypesAsync(int skip, int take);
    }
}
