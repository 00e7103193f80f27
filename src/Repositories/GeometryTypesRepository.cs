/*
 * Reads and writes geometry type rows through the injected database context and returns them to
 * callers of IGeometryTypesRepository as GeometryTypeDTO objects. Lookups match on Id with
 * FirstOrDefaultAsync, and a missing row makes get, update and delete throw. Listing calls
 * DataInit when the table holds one row or none, then queries again. Writes change tracked
 * entities on GeometryTypes, then save through the context's Instance.
 */
using Microsoft.EntityFrameworkCore;
using SELVOLIO_Backend_v2_DB.Models;
using SELVOLIO_Backend_v2_DB.Models.ContextGeneral;
using CyvaVia.Interfaces.Repositories;
using CyvaVia.Models;

namespace CyvaVia.Repositories
{
    public class GeometryTypesRepository : IGeometryTypesRepository
    {
        private readonly IGISV2ApplicationDbContext _db;
        public GeometryTypesRepository(IGISV2ApplicationDbContext db)
        {
            _db = db;
        }
        async Task<GeometryTypeDTO> IGeometryTypesRepository.GetByIdAsync(int id)
        {

            var geometryType = await _db.GeometryTypes.FirstOrDefaultAsync(p => p.Id == id);
            if (geometryType != null)
                return new GeometryTypeDTO(geometryType);
            throw new Exception("GeometryType not found");
        }
        async Task<IEnumerable<GeometryTypeDTO>> IGeometryTypesRepository.GetAllAsync()
        {
            try
            {
                List<GeometryType> geometryTypes = await _db.GeometryTypes.ToListAsync();
                // Zero or one stored row triggers the DataInit call with an empty list. With two
                // rows it is skipped. The table is re-read afterwards so the result reflects the
                // state after that call.
                if (geometryTypes.Count <= 1)
                {
                    DataInit.INITGeometryTypes(_db, new List<string> { });
                    geometryTypes = await _db.GeometryTypes.ToListAsync();
                }
                // Select is lazy, so each DTO is built only when the caller enumerates the result
                // from the list already loaded here.
                IEnumerable<GeometryTypeDTO> geometryTypeDTOs = geometryTypes.Select(p => new GeometryTypeDTO(p));
                return geometryTypeDTOs;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        async Task<GeometryTypeDTO> IGeometryTypesRepository.CreateAsync(GeometryTypeDTO geometryTypeDTO)
        {
            GeometryType geometryType = new()
            {
                Name = geometryTypeDTO.Name
            };
            await _db.GeometryTypes.AddAsync(geometryType);
            await _db.Instance.SaveChangesAsync();
            // Id is copied back only after the save, once the new row's key is on the entity. The
            // caller's own DTO instance is returned.
            geometryTypeDTO.Id = geometryType.Id;
            return geometryTypeDTO;
        }
        async Task<GeometryTypeDTO> IGeometryTypesRepository.UpdateAsync(GeometryTypeDTO geometryTypeDTO)
        {
            var existingGeometryType = await _db.GeometryTypes.FirstOrDefaultAsync(p => p.Id == geometryTypeDTO.Id);
            if (existingGeometryType == null)
            {
                throw new Exception("GeometryType not found");
            }
            existingGeometryType.Name = geometryTypeDTO.Name;
            await _db.Instance.SaveChangesAsync();
            // Returns the DTO as passed in, not a fresh read of the stored row.
            return geometryTypeDTO;
        }
        async Task IGeometryTypesRepository.DeleteAsync(int id)
        {
            var geometryType = await _db.GeometryTypes.FirstOrDefaultAsync(p => p.Id == id);
            if (geometryType == null)
            {
                throw new Exception("GeometryType not found");
            }
            _db.GeometryTypes.Remove(geometryType);
            await _db.Instance.SaveChangesAsync();
        }
    }
}
