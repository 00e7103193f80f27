/*
 * Mirrors the platform repository for Projection rows: it builds ProjectionDTO objects from stored
 * projections, adds new ones, and renames and deletes them by Id. Every write is saved at once
 * through the context's Instance. Any Id with no row leads to an Exception with "Projection not
 * found".
 */
using Microsoft.EntityFrameworkCore;
using SELVOLIO_Backend_v2_DB.Models.ContextGeneral;
using CyvaVia.Interfaces.Repositories;
using CyvaVia.Models;

namespace CyvaVia.Repositories
{
    public class ProjectionsRepository : IProjectionsRepository
    {
        private readonly IGISV2ApplicationDbContext _db;
        public ProjectionsRepository(IGISV2ApplicationDbContext db)
        {
            _db = db;
        }

        /// <summary>
        /// Returns the first row whose Id matches; no match throws instead of returning null.
        /// </summary>
        async Task<ProjectionDTO> IProjectionsRepository.GetByIdAsync(int id)
        {
            var projection = await _db.Projections
                .FirstOrDefaultAsync(p => p.Id == id);

            if (projection != null) return new ProjectionDTO(projection);

            throw new System.Exception("Projection not found");
        }

        async Task<IEnumerable<ProjectionDTO>> IProjectionsRepository.GetAllAsync()
        {
            try
            {
                var projections = await _db.Projections.ToListAsync();

                var projectionDTOs = projections.Select(p => new ProjectionDTO(p));

                return projectionDTOs;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            
        }

        async Task<ProjectionDTO> IProjectionsRepository.CreateAsync(ProjectionDTO projectionDTO)
        {
            var projection = new Projection
            {
                Name = projectionDTO.Name
            };

            await _db.Projections.AddAsync(projection);
            await _db.Instance.SaveChangesAsync();

            // Only Name reaches the new entity, so an Id the caller set on the DTO is ignored and
            // overwritten with the entity's Id as it stands after the save.
            projectionDTO.Id = projection.Id;

            return projectionDTO;
        }

        async Task<ProjectionDTO> IProjectionsRepository.UpdateAsync(ProjectionDTO projectionDTO)
        {
            var existingProjection = await _db.Projections
                .FirstOrDefaultAsync(p => p.Id == projectionDTO.Id);

            if (existingProjection == null)
            {
                throw new System.Exception("Projection not found");
            }

            existingProjection.Name = projectionDTO.Name;

            await _db.Instance.SaveChangesAsync();

            // The returned object is the caller's own DTO, not a fresh read, so any fields other
            // than Name are echoed back unchanged.
            return projectionDTO;
        }

        async Task IProjectionsRepository.DeleteAsync(int id)
        {
            var projection = await _db.Projections
                .FirstOrDefaultAsync(p => p.Id == id);

            if (projection == null)
            {
                throw new System.Exception("Projection not found");
            }

            // Remove only marks the entity, and nothing is deleted until the save on the next line
            // completes.
            _db.Projections.Remove(projection);
            await _db.Instance.SaveChangesAsync();
        }
    }
}
