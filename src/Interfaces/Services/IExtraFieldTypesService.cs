/*
 * Declares one paged async read of extra field types by skip and take.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CyvaVia.Models;

namespace CyvaVia.Interfaces.Services
{
    public interface IExtraFieldTypesService
    {
        Task<IEnumerable<ExtraFieldTypeDTO>> GetAllExtraFieldTypes(int skip, int take);
    }
}
