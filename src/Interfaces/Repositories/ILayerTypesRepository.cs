/*
 * Declares one paged read of layer types; skip and take have no defaults here.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CyvaVia.Models;

namespace CyvaVia.Interfaces.Repositories
{
    public interface ILayerTypesRepository
    {
        Task<IEnumerable<LayerTypeDTO>> GetLayerTypesAsync(int skip, int take);
    }
}
