/*
 * Declares layer persistence. It covers CRUD and a per-unit paged listing, lookups by vector URL
 * or title, file upload from an ASP.NET Core form, geometry writes from an XGeoJson, and geometry
 * queries by property values.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using CyvaVia.Models;

namespace CyvaVia.Interfaces.Repositories
{
    public interface ILayersRepository
    {
        /// <summary>
        /// The flag lives on the repository instance, so setting it affects every later call made
        /// on that same instance.
        /// </summary>
        bool IsPublicMode { get; set; }
        Task<LayerDTO> GetByIdAsync(int id);
        Task<LayerDTO> GetByVectorUrlAsync(string vectorUrl);
        Task<IEnumerable<LayerDTO>> GetLayersByUnitIdAsync(int unitId, int skip = 0, int take = 0);
        Task<LayerDTO> CreateAsync(LayerDTO layerDTO);
        Task<LayerDTO> UpdateAsync(LayerDTO layerDTO);
        Task DeleteAsync(int id);
        Task<List<LayerDTO>> GetLayersUnallocatedToProjectAsync(int projectId, int unitId);
        /// <summary>
        /// Receives the whole IFormCollection, so the implementation chooses which form fields and
        /// files to read.
        /// </summary>
        Task UploadFiles(IFormCollection formCollection);
        Task<LayerDTO> AddUpdateGeometrys(XGeoJson geoJson);
        /// <summary>
        /// Unlike AddUpdateGeometrys, which returns the layer, this returns only an int.
        /// </summary>
        Task<int> AddUpdateOneGeometry(XGeoJson geoJson);
        Task<List<GeometryDTO>> GetGeometrysByProps(int layerId, Dictionary<string, string> qryProps);
        XGeoJson GetGeojsonFile(int unitId, string layerUrl, string geoJson);
        LayerDTO GetLayerIdByTitle(string layerTitle, int unitId);
    }
}
