/*
 * Offers create, read, update and delete for layer vector formats over the injected context and
 * maps entities to LayerVectorFormatDTO. Reads query the LayerVectorFormats set directly. Writes
 * change tracked entities and then commit them with SaveChangesAsync on _db.Instance. GetAllAsync
 * seeds the table through DataInit.INITLayerVectorFormats when it holds at most one row, and reads
 * it again afterwards.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using SELVOLIO_Backend_v2_DB.Models;
using SELVOLIO_Backend_v2_DB.Models.ContextGeneral;
using CyvaVia.Interfaces.Repositories;
using CyvaVia.Models;

namespace CyvaVia.Repositories
{
    public class LayerVectorFormatsRepository : ILayerVectorFormatsRepository
    {
        private readonly IGISV2ApplicationDbContext _db;


        public LayerVectorFormatsRepository(IGISV2ApplicationDbContext db)
        {
            _db = db;
        }

        async Task<LayerVectorFormatDTO?> ILayerVectorFormatsRepository.GetByIdAsync(int id)
        {
            var entity = await _db.LayerVectorFormats.FirstOrDefaultAsync(p => p.Id == id);
            // A missing id does not return null. It returns a default-constructed DTO, so callers
            // must inspect its contents to tell "not found" apart from a real row.
            return entity != null ? new LayerVectorFormatDTO(entity) : new LayerVectorFormatDTO();
        }

        async Task<IEnumerable<LayerVectorFormatDTO>> ILayerVectorFormatsRepository.GetAllAsync()
        {
            //Bootstrapelés ellenőrzés
            var layerVectorFormats = await _db.LayerVectorFormats.ToListAsync();
            // Zero or one stored rows counts as unseeded. The list is re-read so that rows added
            // by DataInit appear in the result.
            if (layerVectorFormats.Count <= 1)
            {
                DataInit.INITLayerVectorFormats(_db, new List<string>());
                layerVectorFormats = await _db.LayerVectorFormats.ToListAsync();
            }


            // The Select is lazy. The DTOs are built from the already loaded list each time the
            // caller enumerates the result, without touching the database again.
            IEnumerable<LayerVectorFormatDTO> layerVectorFormatDTOs = layerVectorFormats.Select(p => new LayerVectorFormatDTO(p));
            return layerVectorFormatDTOs;
        }

        async Task<LayerVectorFormatDTO> ILayerVectorFormatsRepository.CreateAsync(LayerVectorFormatDTO layerVectorFormatDTO)
        {
            // Új LayerVectorFormat létrehozása
            var layerVectorFormat = new SELVOLIO_Backend_v2_DB.Models.ContextGeneral.LayerVectorFormat()
            {
                Name = layerVectorFormatDTO.Name,
            };

            await _db.LayerVectorFormats.AddAsync(layerVectorFormat);
            await _db.Instance.SaveChangesAsync();

            // The generated key is only known after SaveChangesAsync, so it is copied back to the
            // caller's DTO at this point. The same DTO instance is returned.
            layerVectorFormatDTO.Id = layerVectorFormat.Id;

            return layerVectorFormatDTO;
        }

        /// <summary>
        /// Only Name is copied onto the tracked entity. The caller's DTO is returned unchanged
        /// rather than re-read from the database.
        /// </summary>
        async Task<LayerVectorFormatDTO> ILayerVectorFormatsRepository.UpdateAsync(LayerVectorFormatDTO layerVectorFormatDTO)
        {
            var existingLayerVectorFormat = await _db.LayerVectorFormats
                .FirstOrDefaultAsync(p => p.Id == layerVectorFormatDTO.Id);

            if (existingLayerVectorFormat is null)
            {
                // Thrown before any change is made, so nothing is saved for an unknown id.
                throw new Exception("LayerVectorFormat not found!");
            }

            // Frissítjük az entitást
            existingLayerVectorFormat.Name = layerVectorFormatDTO.Name;


            await _db.Instance.SaveChangesAsync();

            return layerVectorFormatDTO;
        }

        async Task ILayerVectorFormatsRepository.DeleteAsync(int id)
        {
            var layerVectorFormat = await _db.LayerVectorFormats
                .FirstOrDefaultAsync(p => p.Id == id);

            // Deleting an id that does not exist throws, in the same way as UpdateAsync, instead
            // of being a silent no-op.
            if (layerVectorFormat is null)
            {
                throw new Exception("LayerVectorFormat not found");
            }

            // Entitás eltávolítása a DbSet-ből
            _db.LayerVectorFormats.Remove(layerVectorFormat);

            await _db.Instance.SaveChangesAsync();
        }
    }
}
