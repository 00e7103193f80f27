/*
 * Exposes extra field types by forwarding the paging values to the repository. The method is an
 * explicit interface implementation, so it can be called only through IExtraFieldTypesService.
 */
using CyvaVia.Interfaces.Repositories;
using CyvaVia.Interfaces.Services;
using CyvaVia.Models;

namespace CyvaVia.Services
{
    public class ExtraFieldTypesService : IExtraFieldTypesService
    {
        private readonly IExtraFieldTypesRepository _extraFieldTypesRepository;

        public ExtraFieldTypesService(IExtraFieldTypesRepository extraFieldTypesRepository)
        {
            _extraFieldTypesRepository = extraFieldTypesRepository;
        }

        async Task<IEnumerable<ExtraFieldTypeDTO>> IExtraFieldTypesService.GetAllExtraFieldTypes(int skip, int take)
        {
            return await _extraFieldTypesRepository.GetAllExtraFieldTypesAsync(skip, take);
        }
    }
}
