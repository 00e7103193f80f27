/*
 * Maps Platform rows from the injected database context to and from PlatformDTO objects, giving
 * read, create, rename and delete operations. Each lookup matches on Id, and each write ends with
 * a save through the context's Instance. Any Id with no row raises a plain Exception with
 * "Platform not found".
 */
using Microsoft.EntityFrameworkCore;
using SELVOLIO_Backend_v2_DB.Models.ContextGeneral;
using CyvaVia.Interfaces.Repositories;
using CyvaVia.Models;

namespace CyvaVia.Repositories
{
    /// <summary>
    /// The members are explicit interface implementations, so callers reach them only through an
    /// IPlatformsRepository reference.
    /// </summary>
    public class PlatformsRepository : IPlatformsRepository
    {
        private readonly IGISV2ApplicationDbContext _db;
        public PlatformsRepository(IGISV2ApplicationDbContext db)
        {
            _db = db;
        }

        async Task<PlatformDTO> IPlatformsRepository.GetByIdAsync(int id)
        {
            var platform = await _db.Platforms
                .FirstOrDefaultAsync(p => p.Id == id);

            if (platform != null) return new PlatformDTO(platform);

            throw new System.Exception("Platform not found");
        }

        async Task<IEnumerable<PlatformDTO>> IPlatformsRepository.GetAllAsync()
        {
            try
            {
                var platforms = await _db.Platforms.ToListAsync();

                // Select is deferred, so the DTOs are built each time the caller enumerates the
                // result, not here.
                var platformDTOs = platforms.Select(p => new PlatformDTO(p));

                return platformDTOs;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            
        }

        async Task<PlatformDTO> IPlatformsRepository.CreateAsync(PlatformDTO platformDTO)
        {
            var platform = new Platform
            {
                Name = platformDTO.Name
            };

            await _db.Platforms.AddAsync(platform);
            await _db.Instance.SaveChangesAsync();

            // The Id is read from the entity only after the save and copied onto the caller's DTO,
            // which is returned as the same instance.
            platformDTO.Id = platform.Id;

            return platformDTO;
        }

        async Task<PlatformDTO> IPlatformsRepository.UpdateAsync(PlatformDTO platformDTO)
        {
            var existingPlatform = await _db.Platforms
                .FirstOrDefaultAsync(p => p.Id == platformDTO.Id);

            if (existingPlatform == null)
            {
                throw new System.Exception("Platform not found");
            }

            // Only Name is copied. The loaded entity is changed in place, and the save below
            // writes that change.
            existingPlatform.Name = platformDTO.Name;

            await _db.Instance.SaveChangesAsync();

            return platformDTO;
        }

        async Task IPlatformsRepository.DeleteAsync(int id)
        {
            var platform = await _db.Platforms
                .FirstOrDefaultAsync(p => p.Id == id);

            if (platform == null)
            {
                throw new System.Exception("Platform not found");
            }

            _db.Platforms.Remove(platform);
            await _db.Instance.SaveChangesAsync();
        }
    }
}
