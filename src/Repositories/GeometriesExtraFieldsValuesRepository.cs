/*
 * Reads and writes the values that extra fields take on geometries, through the shared database
 * context, and hands them out as DTOs. The read methods eager-load each value's geometry and its
 * extra field, along with the field's entity type, type and layer links. The write methods change
 * entities fetched from the context's value set and then persist them through
 * Instance.SaveChangesAsync. Create and update return the DTO they were given, not a copy read
 * back from the database.
 */
using Microsoft.EntityFrameworkCore;
using SELVOLIO_Backend_v2_DB.Models.ContextGeneral;
using CyvaVia.Interfaces.Repositories;
using CyvaVia.Models;

namespace CyvaVia.Repositories
{
    public class GeometriesExtraFieldsValuesRepository : IGeometriesExtraFieldsValuesRepository
    {
        private readonly IGISV2ApplicationDbContext _db;

        public GeometriesExtraFieldsValuesRepository(IGISV2ApplicationDbContext db)
        {
            _db = db;
        }

        /// <summary>
        /// Each ThenInclude chain starts again from ExtraField, so the repeated Include adds its
        /// three related sets. An unknown id returns a DTO made by the parameterless constructor
        /// instead of throwing, unlike UpdateAsync and DeleteAsync.
        /// </summary>
        async Task<GeometriesExtraFieldsValueDTO> IGeometriesExtraFieldsValuesRepository.GetByIdAsync(int id)
        {
            GeometriesExtraFieldsValue? p = await _db.GeometriesExtraFieldsValues
                .Include(p => p.Geometry)
                .Include(p => p.ExtraField).ThenInclude(e => e.EntityType)
                .Include(p => p.ExtraField).ThenInclude(e => e.Type)
                .Include(p => p.ExtraField).ThenInclude(e => e.LayersExtraFields)
                .FirstOrDefaultAsync(p => p.Id == id);
            return (p != null) ? new GeometriesExtraFieldsValueDTO(p) : new GeometriesExtraFieldsValueDTO();
        }

        /// <summary>
        /// Only rows whose UnitId matches are loaded, with the same related data as GetByIdAsync.
        /// The returned sequence is a deferred Select, so DTOs are built whenever the caller
        /// enumerates it. A negative take falls to the unpaged branch, just as 0 does.
        /// </summary>
        async Task<IEnumerable<GeometriesExtraFieldsValueDTO>> IGeometriesExtraFieldsValuesRepository.GetAllByUnitIdAsync(int unitId, int skip = 0, int take = 0)
        {
            IEnumerable<GeometriesExtraFieldsValueDTO> geometriesExtraFieldsValueDTOs = new List<GeometriesExtraFieldsValueDTO>();
            List<GeometriesExtraFieldsValue> geometriesExtraFieldsValues = await _db.GeometriesExtraFieldsValues
                .Include(p => p.Geometry)
                .Include(p => p.ExtraField).ThenInclude(e => e.EntityType)
                .Include(p => p.ExtraField).ThenInclude(e => e.Type)
                .Include(p => p.ExtraField).ThenInclude(e => e.LayersExtraFields)
                .Where(p => p.UnitId == unitId)
                .ToListAsync();
            // A take above 0 pages; take 0 returns every row. Paging runs in memory after the
            // whole unit is loaded, so skip=20, take=10 still fetches all rows and keeps items 21
            // to 30.
            if (take > 0)
                geometriesExtraFieldsValueDTOs = geometriesExtraFieldsValues.Select(p => new GeometriesExtraFieldsValueDTO(p)).Skip(skip).Take(take);
            else
                geometriesExtraFieldsValueDTOs = geometriesExtraFieldsValues.Select(p => new GeometriesExtraFieldsValueDTO(p));
            return geometriesExtraFieldsValueDTOs;
        }

        /// <summary>
        /// The DTO's Id is not copied, so the entity starts with its default key. The DTO's
        /// navigation data is also ignored, and only the foreign keys GeometryId and ExtraFieldId
        /// link the new row.
        /// </summary>
        async Task<GeometriesExtraFieldsValueDTO> IGeometriesExtraFieldsValuesRepository.CreateAsync(GeometriesExtraFieldsValueDTO geometriesExtraFieldsValueDTO)
        {
            var newGeometriesExtraFieldsValue = new GeometriesExtraFieldsValue
            {
                UnitId = geometriesExtraFieldsValueDTO.UnitId,
                StringValue = geometriesExtraFieldsValueDTO.StringValue,
                NumberValue = geometriesExtraFieldsValueDTO.NumberValue,
                BooleanValue = geometriesExtraFieldsValueDTO.BooleanValue,
                DateTimeValue = geometriesExtraFieldsValueDTO.DateTimeValue,
                GeometryId = geometriesExtraFieldsValueDTO.GeometryId,
                ExtraFieldId = geometriesExtraFieldsValueDTO.ExtraFieldId,
            };

            await _db.GeometriesExtraFieldsValues.AddAsync(newGeometriesExtraFieldsValue);
            await _db.Instance.SaveChangesAsync();
            // The key is read after SaveChangesAsync, so the caller's DTO gets the value the
            // entity holds once saved. The same DTO instance is returned.
            geometriesExtraFieldsValueDTO.Id = newGeometriesExtraFieldsValue.Id;
            return geometriesExtraFieldsValueDTO;
        }

        /// <summary>
        /// The lookup uses the DTO's Id and throws a plain Exception when no row matches. Every
        /// value field and both foreign keys are overwritten from the DTO, so the caller must send
        /// the whole record and not only the fields that changed.
        /// </summary>
        async Task<GeometriesExtraFieldsValueDTO> IGeometriesExtraFieldsValuesRepository.UpdateAsync(GeometriesExtraFieldsValueDTO geometriesExtraFieldsValueDTO)
        {
            var existingGeometriesExtraFieldsValue = await _db.GeometriesExtraFieldsValues
                .FirstOrDefaultAsync(p => p.Id == geometriesExtraFieldsValueDTO.Id) ?? throw new Exception("Geometries Extra Fields Value not found!");
            existingGeometriesExtraFieldsValue.UnitId = geometriesExtraFieldsValueDTO.UnitId;
            existingGeometriesExtraFieldsValue.StringValue = geometriesExtraFieldsValueDTO.StringValue;
            existingGeometriesExtraFieldsValue.NumberValue = geometriesExtraFieldsValueDTO.NumberValue;
            existingGeometriesExtraFieldsValue.BooleanValue = geometriesExtraFieldsValueDTO.BooleanValue;
            existingGeometriesExtraFieldsValue.DateTimeValue = geometriesExtraFieldsValueDTO.DateTimeValue;
            existingGeometriesExtraFieldsValue.ExtraFieldId = geometriesExtraFieldsValueDTO.ExtraFieldId;
            existingGeometriesExtraFieldsValue.GeometryId = geometriesExtraFieldsValueDTO.GeometryId;

            await _db.Instance.SaveChangesAsync();
            // The input DTO is returned as sent, so its geometry and extra field data are not
            // refreshed after the save.
            return geometriesExtraFieldsValueDTO;
        }

        /// <summary>
        /// A missing id throws before anything is removed, and the removal is written by the save
        /// that follows it.
        /// </summary>
        async Task IGeometriesExtraFieldsValuesRepository.DeleteAsync(int id)
        {
            var existingGeometriesExtraFieldsValue = await _db.GeometriesExtraFieldsValues
                .FirstOrDefaultAsync(p => p.Id == id) ?? throw new Exception("Geometries Extra Fields Value not found!");
            _db.GeometriesExtraFieldsValues.Remove(existingGeometriesExtraFieldsValue);
            await _db.Instance.SaveChangesAsync();
        }
    }
}
