/*
 * Returns layer types as DTOs and makes sure the table is seeded before reading it. When the table
 * holds at most one row, DataInit.INITLayerTypes runs first and the table is read again. Paging is
 * then applied in memory to the fully loaded list.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using SELVOLIO_Backend_v2_DB.Models;
using SELVOLIO_Backend_v2_DB.Models.ContextGeneral;
using CyvaVia.Interfaces.Repositories;
using CyvaVia.Models;

namespace CyvaVia.Repositories
{
    public class LayerTypesRepository : ILayerTypesRepository
    {
        private readonly IGISV2ApplicationDbContext _db;


        public LayerTypesRepository(IGISV2ApplicationDbContext db)
        {
            _db = db;
        }


        async Task<IEnumerable<LayerTypeDTO>> ILayerTypesRepository.GetLayerTypesAsync(int skip, int take)
        {
            IEnumerable<LayerTypeDTO> layerTypeDTOs = new List<LayerTypeDTO>();


            var layerTypes = await _db.LayerTypes.ToListAsync();

            //Bootstrapelés ellenőrzés
            if (layerTypes.Count <= 1)
            {
                DataInit.INITLayerTypes(_db, new List<string>());
                // The table is read again so the result includes any rows DataInit added. Without
                // this, the first call would return the sparse list it found.
                layerTypes = await _db.LayerTypes.ToListAsync();
            }


            // A take of zero or less returns every row and ignores skip. For example, skip 10 and
            // take 5 yields the 11th to 15th types.
            if (take > 0)
                layerTypeDTOs = layerTypes.Select(p => new LayerTypeDTO(p)).Skip(skip).Take(take).ToList();
            else
                layerTypeDTOs = layerTypes.Select(p => new LayerTypeDTO(p)).ToList();


            return layerTypeDTOs;
        }
    }
}
