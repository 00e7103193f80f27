/*
 * Reads and writes layer category rows, each tied to a unit by UnitId, through the injected
 * database context and maps them to LayerCategoryDTO objects. Update and delete throw when the id
 * is not found, but GetByIdAsync returns a new empty DTO instead, so its callers must inspect the
 * result rather than catch. Listing is scoped to one unit and calls DataInit for that unit when it
 * has one category or none, then queries again. Writes save through the context's Instance.
 */
using Microsoft.EntityFrameworkCore;
using SELVOLIO_Backend_v2_DB.Models;
using SELVOLIO_Backend_v2_DB.Models.ContextGeneral;
using CyvaVia.Interfaces.Repositories;
using CyvaVia.Models;

namespace CyvaVia.Repositories
{
    public class LayerCategoriesRepository : ILayerCategoriesRepository
    {
        private readonly IGISV2ApplicationDbContext _db;
        public LayerCategoriesRepository(IGISV2ApplicationDbContext db)
        {
            _db = db;
        }
        async Task<LayerCategoryDTO> ILayerCategoriesRepository.GetByIdAsync(int id)
        {
            var layerCategory = await _db.LayerCategories.FirstOrDefaultAsync(p => p.Id == id);
            if (layerCategory != null)
                return new LayerCategoryDTO(layerCategory);
            else
                return new LayerCategoryDTO();
        }
        async Task<IEnumerable<LayerCategoryDTO>> ILayerCategoriesRepository.GetAllByUnitIdAsync(int unitId)
        {
            List<LayerCategory> layerCategories = await _db.LayerCategories.Where(p => p.UnitId == unitId).ToListAsync();
            // The count covers only this unit's rows. A unit with 0 or 1 categories triggers the
            // DataInit call for unitId even when other units have many.
            if (layerCategories.Count <= 1)
            {
                DataInit.INITLayerCategorys(_db, new List<string> { }, unitId);
                layerCategories = await _db.LayerCategories.Where(p => p.UnitId == unitId).ToListAsync();
            }
            var layerCategoryDTOs = layerCategories.Select(p => new LayerCategoryDTO(p));
            return layerCategoryDTOs;
        }
        async Task<LayerCategoryDTO> ILayerCategoriesRepository.CreateAsync(LayerCategoryDTO layerCategoryDTO)
        {
            var layerCategory = new LayerCategory()
            {
                Name = layerCategoryDTO.Name,
                UnitId = layerCategoryDTO.UnitId
            };
            await _db.LayerCategories.AddAsync(layerCategory);
            await _db.Instance.SaveChangesAsync();
            // The key is read back after saving, so the returned DTO carries the stored Id.
            layerCategoryDTO.Id = layerCategory.Id;
            return layerCategoryDTO;
        }
        async Task<LayerCategoryDTO> ILayerCategoriesRepository.UpdateAsync(LayerCategoryDTO layerCategoryDTO)
        {
            var existingLayerCategory = await _db.LayerCategories.FirstOrDefaultAsync(p => p.Id == layerCategoryDTO.Id);
            if (existingLayerCategory == null)
            {
                throw new Exception("LayerCategory not found!");
            }
            existingLayerCategory.Name = layerCategoryDTO.Name;
            // UnitId is overwritten as well, so an update can move a category to a different unit.
            existingLayerCategory.UnitId = layerCategoryDTO.UnitId;
            await _db.Instance.SaveChangesAsync();
            return layerCategoryDTO;
        }
        async Task ILayerCategoriesRepository.DeleteAsync(int id)
        {
            var layerCategory = await _db.LayerCategories.FirstOrDefaultAsync(p => p.Id == id);
            if (layerCategory == null)
            {
                throw new Exception("LayerCategory not found");
            }
            _db.LayerCategories.Remove(layerCategory);
            await _db.Instance.SaveChangesAsync();
        }
    }
}
