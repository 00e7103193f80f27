/*
 * Reads every extra field type from the injected database context and returns them as DTOs,
 * optionally paged. The interface method is implemented explicitly, so callers can reach it only
 * through an IExtraFieldTypesRepository reference.
 */
using SELVOLIO_Backend_v2_DB.Models.ContextGeneral;
using CyvaVia.Interfaces.Repositories;
using CyvaVia.Models;
using Microsoft.EntityFrameworkCore;

namespace CyvaVia.Repositories
{
    public class ExtraFieldTypesRepository : IExtraFieldTypesRepository
    {
        private readonly IGISV2ApplicationDbContext _db;

        public ExtraFieldTypesRepository(IGISV2ApplicationDbContext db)
        {
            _db = db;
        }

        async Task<IEnumerable<ExtraFieldTypeDTO>> IExtraFieldTypesRepository.GetAllExtraFieldTypesAsync(int skip, int take)
        {
            // This empty list is always replaced by one of the two branches below.
            IEnumerable<ExtraFieldTypeDTO> extraFieldTypesDTOs = new List<ExtraFieldTypeDTO>();
            var extraFieldTypes = await _db.ExtraFieldTypes.ToListAsync();

            // A take above 0 pages; take 0 returns all types. Skip and Take run in memory after
            // every type is loaded.
            if (take > 0)
                extraFieldTypesDTOs = extraFieldTypes.Select(p => new ExtraFieldTypeDTO(p)).Skip(skip).Take(take);
            else
                extraFieldTypesDTOs = extraFieldTypes.Select(p => new ExtraFieldTypeDTO(p));

            // The result is a deferred sequence, so every enumeration builds new DTOs from the
            // loaded list.
            return extraFieldTypesDTOs;
        }
    }
}
