/*
 * Handles reading, creating, renaming and deleting geometry layouts, where each layout carries
 * only an Id and a Name. Each method goes through the shared database context, and the write
 * methods persist with Instance.SaveChangesAsync. Lookups by id throw a plain Exception when no
 * layout matches.
 */
using Microsoft.EntityFrameworkCore;
using SELVOLIO_Backend_v2_DB.Models.ContextGeneral;
using CyvaVia.Interfaces.Repositories;
using CyvaVia.Models;

namespace CyvaVia.Repositories
{
    public class GeometryLayoutsRepository : IGeometryLayoutsRepository
    {
        private readonly IGISV2ApplicationDbContext _db;

        public GeometryLayoutsRepository(IGISV2ApplicationDbContext db)
        {
            _db = db;
        }

        /// <summary>
        /// A missing layout throws here, whereas the extra fields value repository returns an empty
        /// DTO in that case.
        /// </summary>
        async Task<GeometryLayoutDTO> IGeometryLayoutsRepository.GetByIdAsync(int id)
        {
            GeometryLayout? p = await _db.GeometryLayouts
                .FirstOrDefaultAsync(p => p.Id == id);
            if (p != null)
                return new GeometryLayoutDTO(p);
            else
                throw new Exception("GeometryLayout not found");
        }

        /// <summary>
        /// Every layout is loaded, with no filter and no paging. The DTOs come from a deferred
        /// Select, so they are built each time the result is enumerated.
        /// </summary>
        async Task<IEnumerable<GeometryLayoutDTO>> IGeometryLayoutsRepository.GetAllAsync()
        {
            try
            {
                List<GeometryLayout> geometryLayouts = await _db.GeometryLayouts.ToListAsync();
                IEnumerable<GeometryLayoutDTO> geometryLayoutDTOs = geometryLayouts.Select(p => new GeometryLayoutDTO(p));
                return geometryLayoutDTOs;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Only Name is copied into the new entity. After the save, the entity's key is written
        /// back into the caller's DTO, and that same DTO is returned.
        /// </summary>
        async Task<GeometryLayoutDTO> IGeometryLayoutsRepository.CreateAsync(GeometryLayoutDTO geometryLayoutDTO)
        {
            var newGeometryLayout = new GeometryLayout
            {
                Name = geometryLayoutDTO.Name
            };

            await _db.GeometryLayouts.AddAsync(newGeometryLayout);
            await _db.Instance.SaveChangesAsync();
            geometryLayoutDTO.Id = newGeometryLayout.Id;
            return geometryLayoutDTO;
        }

        /// <summary>
        /// Only Name is changed on the stored layout. The returned object is the caller's DTO, not
        /// one read back from the database.
        /// </summary>
        async Task<GeometryLayoutDTO> IGeometryLayoutsRepository.UpdateAsync(GeometryLayoutDTO geometryLayoutDTO)
        {
            var existingGeometryLayout = await _db.GeometryLayouts
                .FirstOrDefaultAsync(p => p.Id == geometryLayoutDTO.Id);
            if (existingGeometryLayout == null)
            {
                throw new Exception("GeometryLayout not found");
            }
            existingGeometryLayout.Name = geometryLayoutDTO.Name;
            await _db.Instance.SaveChangesAsync();
            return geometryLayoutDTO;
        }

        /// <summary>
        /// The layout is looked up first so that a missing id raises an exception instead of
        /// issuing a delete that matches no row.
        /// </summary>
        async Task IGeometryLayoutsRepository.DeleteAsync(int id)
        {
            var geometryLayout = await _db.GeometryLayouts
                .FirstOrDefaultAsync(p => p.Id == id);
            if (geometryLayout == null)
            {
                throw new Exception("GeometryLayout not found");
            }
            _db.GeometryLayouts.Remove(geometryLayout);
            await _db.Instance.SaveChangesAsync();
        }
    }
}
