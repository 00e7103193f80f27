/*
 * Loads one layer from the database context, eagerly including its type, geometry type, category,
 * vector format and extra fields with each field's type, and wraps it in a LayerDTO. Lookup is by
 * id or by vector URL. When IsPublicMode is on, a layer not flagged public is hidden behind the
 * same empty DTO returned for a missing one.
 */
using Microsoft.EntityFrameworkCore;
using SELVOLIO_Backend_v2_DB.Models.ContextGeneral;
using CyvaVia.Interfaces.Repositories;
using CyvaVia.Interfaces.Services;
using CyvaVia.Models;

namespace CyvaVia.Repositories
{
    public partial class LayersRepository : ILayersRepository
    {
        private readonly IGISV2ApplicationDbContext _db;
        private readonly IExtraFieldsService _extraFieldsService;
        private readonly IFileManagerGISService _fileManagerService;
        /// <summary>
        /// Read on every lookup, so set it before calling the Get methods.
        /// </summary>
        public bool IsPublicMode { get; set; } = false;
        public LayersRepository(IGISV2ApplicationDbContext db, IExtraFieldsService extraFieldsService, IFileManagerGISService fileManagerService)
        {
            _db = db;
            _extraFieldsService = extraFieldsService;
            _fileManagerService = fileManagerService;
        }

        public async Task<LayerDTO> GetByIdAsync(int id)
        {
            var layer = await _db.Layers
                .Include(p => p.Type)
                .Include(p => p.GeometryType)
                .Include(p => p.Category)
                .Include(p => p.VectorFormat)
                .Include(p => p.LayersExtraFields)
                .ThenInclude(l => l.ExtraField)
                .ThenInclude(e => e.Type)
                .FirstOrDefaultAsync(p => p.Id == id);
            if (IsPublicMode)
            {
                // Only an IsPublic value of exactly true lets the layer through; any other value
                // hides it.
                if (layer == null || layer.IsPublic != true)
                    return new LayerDTO();
            }
            // A missing layer yields an empty LayerDTO rather than null.
            return layer != null ? new LayerDTO(layer, false) : new LayerDTO();
        }
        public async Task<LayerDTO> GetByVectorUrlAsync(string vectorurl)
        {
            var layer = await _db.Layers
                .Include(p => p.Type)
                .Include(p => p.GeometryType)
                .Include(p => p.Category)
                .Include(p => p.VectorFormat)
                .Include(p => p.LayersExtraFields)
                .ThenInclude(l => l.ExtraField)
                .ThenInclude(e => e.Type)
                .FirstOrDefaultAsync(p => p.VectorUrl.ToLower() == vectorurl.ToLower());
            if (IsPublicMode)
            {
                if (layer == null || layer.IsPublic != true)
                    return new LayerDTO();
            }
            return layer != null ? new LayerDTO(layer, false) : new LayerDTO();
        }
    }
}
