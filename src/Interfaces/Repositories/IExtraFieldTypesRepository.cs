/*
 * Declares a single paged read of all extra field types, with skip and take both defaulting to 0.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CyvaVia.Models;

namespace CyvaVia.Interfaces.Repositories
{
    public interface IExtraFieldTypesRepository
    {
        Task<IEnumerable<ExtraFieldTypeDTO>> GetAllExtraFieldTypesAsync(int skip = 0, int take = 0);
    }
}
