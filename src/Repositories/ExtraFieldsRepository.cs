/*
 * Reads and writes extra field rows through the injected database context and converts them to and
 * from ExtraFieldDTO. Reads filter by Id, unit or layer, and some eagerly load the related entity
 * type, layer links, geometry values and type before mapping. Writes copy the DTO's properties
 * onto an entity row and commit through the context's Instance.SaveChangesAsync. Update and delete
 * first look up the row by Id and throw a plain Exception when it is missing.
 */
using SELVOLIO_Backend_v2_DB.Models.ContextGeneral;
using CyvaVia.Interfaces.Repositories;
using CyvaVia.Models;
using Microsoft.EntityFrameworkCore;

namespace CyvaVia.Repositories
{
    public class ExtraFieldsRepository : IExtraFieldsRepository
    {
        private readonly IGISV2ApplicationDbContext _db;

        public ExtraFieldsRepository(IGISV2ApplicationDbContext db)
        {
            _db = db;
        }

        public async Task<ExtraFieldDTO> GetByIdAsync(int id)
        {
            // FirstOrDefaultAsync yields null when no row has this Id, so callers get a null DTO
            // rather than an exception.
            var extraFieldDTO = await _db.ExtraFields.Include(e => e.EntityType).Include(e => e.LayersExtraFields)
                                                   .Include(e => e.GeometriesExtraFieldsValues).Include(e => e.Type).Where(e => e.Id == id).Select(e => new ExtraFieldDTO(e)).FirstOrDefaultAsync();
            return extraFieldDTO;
        }

        /// <summary>
        /// With the defaults skip 0 and take 0 the whole unit is returned. With skip 10 and take 5,
        /// the 11th to 15th loaded rows are returned.
        /// </summary>
        public async Task<IEnumerable<ExtraFieldDTO>> GetAllByUnitIdAsync(int unitId, int skip = 0, int take = 0)
        {
            IEnumerable<ExtraFieldDTO> extraFieldDTOs = new List<ExtraFieldDTO>();
            var extraFields = await _db.ExtraFields.Include(e => e.EntityType).Include(e => e.LayersExtraFields)
                                                   .Include(e => e.GeometriesExtraFieldsValues).Include(e => e.Type).Where(p => p.UnitId == unitId).ToListAsync();

            // A take above 0 pages; take 0 returns every field of the unit. Paging runs in memory
            // after the whole unit's rows are loaded.
            if (take > 0)
                extraFieldDTOs = extraFields.Select(p => new ExtraFieldDTO(p)).Skip(skip).Take(take);
            else
                extraFieldDTOs = extraFields.Select(p => new ExtraFieldDTO(p));

            return extraFieldDTOs;
        }

        public async Task<ExtraFieldDTO> CreateAsync(ExtraFieldDTO extraFieldDTO)
        {
            // Only scalar and foreign key properties are copied, and the DTO's Id is not used for
            // the new row.
            var extraField = new ExtraField
            {
                UnitId = extraFieldDTO.UnitId,
                Name = extraFieldDTO.Name,
                IsRequired = extraFieldDTO.IsRequired,
                TypeId = extraFieldDTO.TypeId,
                IsQueryable = extraFieldDTO.IsQueryable,
                ListValue = extraFieldDTO.ListValue,
                EntityTypeId = extraFieldDTO.EntityTypeId
            };
            await _db.ExtraFields.AddAsync(extraField);
            // The save must finish before the Id is read back, because the entity's key is filled
            // in by the save.
            await _db.Instance.SaveChangesAsync();
            // The caller's own DTO is returned with the new Id set, not a fresh mapping of the
            // saved entity.
            extraFieldDTO.Id = extraField.Id;
            return extraFieldDTO;
        }

        public async Task<ExtraFieldDTO> UpdateAsync(ExtraFieldDTO extraFieldDTO)
        {
            // The row is loaded through the context's query, so the assignments below are picked
            // up as changes by SaveChangesAsync.
            var existingExtraField = await _db.ExtraFields.FirstOrDefaultAsync(e => e.Id == extraFieldDTO.Id);
            if (existingExtraField == null)
            {
                throw new Exception("Extra Field not found!");
            }

            // Update the existing extra field values with the new values from the DTO
            existingExtraField.UnitId = extraFieldDTO.UnitId;
            existingExtraField.Name = extraFieldDTO.Name;
            existingExtraField.IsRequired = extraFieldDTO.IsRequired;
            existingExtraField.TypeId = extraFieldDTO.TypeId;
            existingExtraField.IsQueryable = extraFieldDTO.IsQueryable;
            existingExtraField.ListValue = extraFieldDTO.ListValue;
            existingExtraField.EntityTypeId = extraFieldDTO.EntityTypeId;

            await _db.Instance.SaveChangesAsync();
            // This returns the incoming DTO as given, not a re-read of the saved row.
            return extraFieldDTO;
        }

        public async Task DeleteAsync(int id)
        {
            var extraField = await _db.ExtraFields.FirstOrDefaultAsync(p => p.Id == id);
            if (extraField is null)
            {
                throw new Exception("Extra Field not found");
            }
            // Remove only marks the row, and nothing is deleted until SaveChangesAsync runs.
            _db.ExtraFields.Remove(extraField);
            await _db.Instance.SaveChangesAsync();
        }

        /// <summary>
        /// The unit's fields that no link attaches to layerId, each once.
        /// </summary>
        public async Task<IEnumerable<ExtraFieldDTO>> GetUnallocatedExtraFieldsAsync(int unitId, int layerId)
        {
            // A field counts as unallocated when none of its LayersExtraFields rows has this
            // layerId. A field linked only to other layers, or to no layer, is included.
            var unallocatedToLayerExtraFields = await _db.ExtraFields.Where(e => e.UnitId == unitId && !e.LayersExtraFields.Any(l => l.LayerId == layerId))
                                                                           .ToListAsync();
            // No related data is loaded here, so the DTOs are built from the field rows alone.
            IEnumerable<ExtraFieldDTO> unallocatedExtraFieldDTOs = unallocatedToLayerExtraFields.Select(l => new ExtraFieldDTO(l));
            return unallocatedExtraFieldDTOs;
        }

        public async Task<IEnumerable<ExtraFieldDTO>> GetLayerFieldsAsync(int unitId, int layerId)
        {
            // The query starts from the link table and filters on the link's own UnitId, so each
            // matching link yields its field once. If one field had two links to the same layer
            // and unit, it would appear twice.
            var layerExtraFields = await _db.LayersExtraFields.Include(l => l.ExtraField).ThenInclude(l => l.Type).Where(l => l.LayerId == layerId && l.UnitId == unitId)
                                                                          .Select(l => l.ExtraField).ToListAsync();
            IEnumerable<ExtraFieldDTO> layerExtraFieldDTOs = layerExtraFields.Select(l => new ExtraFieldDTO(l));
            return layerExtraFieldDTOs;
        }
    }
}
