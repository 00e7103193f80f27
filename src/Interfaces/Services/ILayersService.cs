/*
 * Declares unit-scoped async CRUD and paging of layer DTOs, lookups by vector URL or title, upload
 * from an ASP.NET Core form collection, and geometry writes and queries built on XGeoJson.
 */
using Microsoft.AspNetCore.Http;
using System.Collections.Generic;
using System.Threading.Tasks;
using CyvaVia.Models;

namespace CyvaVia.Interfaces.Services
{
    public interface ILayersService
    {
        /// <summary>
        /// A settable flag held on the service instance rather than passed with each call.
        /// </summary>
        bool IsPublicMode { get; set; }
        Task<LayerDTO> GetByIdAsync(int id);
        Task<LayerDTO> GetByVectorUrlAsync(string vectorUrl);
        Task<IEnumerable<LayerDTO>> GetAllByUnitIdAsync(int unitId);
        Task<IEnumerable<LayerDTO>> GetPageByUnitIdAsync(int unitId, int skip, int take);
        Task<LayerDTO> CreateAsync(LayerDTO layerDTO);
        Task<LayerDTO> UpdateAsync(LayerDTO layerDTO);
        Task DeleteAsync(int id);
        Task<IEnumerable<LayerDTO>> GetLayersUnallocatedToProjectAsync(int projectId, int unitId);
        Task UploadFiles(IFormCollection formCollection);
        Task<LayerDTO> AddUpdateGeometry(XGeoJson geoJson);
        Task<int> AddUpdateOneGeometry(XGeoJson geoJson);
        XGeoJson GetGeojsonFile(int unitId, string layerUrl, string geoJson);
        Task<List<GeometryDTO>> GetGeometrysByProps(int layerId, Dictionary<string, string> qryProps);
        /// <summary>
        /// Synchronous, and returns the whole LayerDTO rather than an id.
        /// </summary>
        LayerDTO GetLayerIdByTitle(string layerTitle, int unitId);
    }
}
