/*
 * Forwards layer queries, paging, create, update, delete, file uploads and geometry writes to the
 * injected layers repository. A caller sets IsPublicMode here first. Only the lookups by id, by
 * vector URL and the GeoJSON read copy that flag onto the repository before calling it. The other
 * calls leave the repository's flag as it already was.
 */
using CyvaVia.Interfaces.Repositories;
using CyvaVia.Interfaces.Services;
using CyvaVia.Models;
using Microsoft.AspNetCore.Http;
using NetTopologySuite.Geometries;

namespace CyvaVia.Services
{
    public class LayersService : ILayersService
    {
        private readonly ILayersRepository _layerRepository;
        public LayersService(ILayersRepository layerRepository)
        {
            _layerRepository = layerRepository;
        }

        /// <summary>
        /// Must be set before calling GetByIdAsync, GetByVectorUrlAsync or GetGeojsonFile, because
        /// those copy it onto the repository at call time.
        /// </summary>
        public bool IsPublicMode { get; set; }

        async Task<LayerDTO> ILayersService.GetByIdAsync(int id)
        {
            _layerRepository.IsPublicMode = IsPublicMode;
            return await _layerRepository.GetByIdAsync(id);
        }

        async Task<LayerDTO> ILayersService.GetByVectorUrlAsync(string vectorUrl)
        {
            _layerRepository.IsPublicMode = IsPublicMode;
            return await _layerRepository.GetByVectorUrlAsync(vectorUrl);
        }

        async Task<IEnumerable<LayerDTO>> ILayersService.GetAllByUnitIdAsync(int unitId)
        {
            // Passes zero for skip and take, while GetPageByUnitIdAsync passes the caller's values
            // to the same repository method.
            return await _layerRepository.GetLayersByUnitIdAsync(unitId, 0, 0);
        }

        async Task<List<GeometryDTO>> ILayersService.GetGeometrysByProps(int layerId, Dictionary<string, string> qryProps)
        {
            return await _layerRepository.GetGeometrysByProps(layerId, qryProps);
        }

        LayerDTO ILayersService.GetLayerIdByTitle(string layerTitle, int unitId)
        {
            return _layerRepository.GetLayerIdByTitle(layerTitle, unitId);
        }

        /// <summary>
        /// Public rather than explicit, like the two geometry writers below, so it can be called on
        /// the class itself as well as through the interface.
        /// </summary>
        public XGeoJson GetGeojsonFile(int unitId, string layerUrl, string geoJson)
        {
            _layerRepository.IsPublicMode = IsPublicMode;
            return _layerRepository.GetGeojsonFile(unitId, layerUrl, geoJson);
        }

        async Task<IEnumerable<LayerDTO>> ILayersService.GetPageByUnitIdAsync(int unitId, int skip, int take)
        {
            return await _layerRepository.GetLayersByUnitIdAsync(unitId, skip, take);
        }

        async Task<LayerDTO> ILayersService.CreateAsync(LayerDTO layerDTO)
        {
            return await _layerRepository.CreateAsync(layerDTO);
        }

        async Task<LayerDTO> ILayersService.UpdateAsync(LayerDTO layerDTO)
        {
            return await _layerRepository.UpdateAsync(layerDTO);
        }

        async Task ILayersService.DeleteAsync(int id)
        {
            await _layerRepository.DeleteAsync(id);
        }

        async Task<IEnumerable<LayerDTO>> ILayersService.GetLayersUnallocatedToProjectAsync(int projectId, int unitId)
        {
            return await _layerRepository.GetLayersUnallocatedToProjectAsync(projectId, unitId);
        }

        async Task ILayersService.UploadFiles(IFormCollection formCollection)
        {
            await _layerRepository.UploadFiles(formCollection);
        }

        /// <summary>
        /// The whole GeoJSON goes to the repository, which returns the layer; AddUpdateOneGeometry
        /// below returns an integer instead.
        /// </summary>
        public async Task<LayerDTO> AddUpdateGeometry(XGeoJson geoJson)
        {
            return await _layerRepository.AddUpdateGeometrys(geoJson);
        }

        public async Task<int> AddUpdateOneGeometry(XGeoJson geoJson)
        {
            return await _layerRepository.AddUpdateOneGeometry(geoJson);
        }
    }
}
