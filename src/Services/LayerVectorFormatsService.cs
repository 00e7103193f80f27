/*
 * Exposes layer vector format CRUD through ILayerVectorFormatsService. Each call is forwarded
 * unchanged to the injected repository and its result is awaited, with no validation, mapping or
 * caching in between.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CyvaVia.Interfaces.Repositories;
using CyvaVia.Interfaces.Services;
using CyvaVia.Models;

namespace CyvaVia.Services
{
    public class LayerVectorFormatsService : ILayerVectorFormatsService
    {
        /// <summary>
        /// Set once by the constructor and never reassigned. Every method depends on it, so a null
        /// injection only shows up when a method is first called.
        /// </summary>
        private readonly ILayerVectorFormatsRepository _layerVectorFormatRepository;

        public LayerVectorFormatsService(ILayerVectorFormatsRepository layerVectorFormatRepository)
        {
            _layerVectorFormatRepository = layerVectorFormatRepository;
        }

        /// <summary>
        /// These members are explicit interface implementations, so they can only be called through
        /// an ILayerVectorFormatsService reference, not on the class type.
        /// </summary>
        async Task<LayerVectorFormatDTO> ILayerVectorFormatsService.GetByIdAsync(int id)
        {
            return await _layerVectorFormatRepository.GetByIdAsync(id);
        }
        async Task<IEnumerable<LayerVectorFormatDTO>> ILayerVectorFormatsService.GetAllAsync()
        {
            return await _layerVectorFormatRepository.GetAllAsync();
        }
        async Task<LayerVectorFormatDTO> ILayerVectorFormatsService.CreateAsync(LayerVectorFormatDTO layerVectorFormatDTO)
        {
            return await _layerVectorFormatRepository.CreateAsync(layerVectorFormatDTO);
        }
        async Task<LayerVectorFormatDTO> ILayerVectorFormatsService.UpdateAsync(LayerVectorFormatDTO layerVectorFormatDTO)
        {
            return await _layerVectorFormatRepository.UpdateAsync(layerVectorFormatDTO);
        }
        async Task ILayerVectorFormatsService.DeleteAsync(int id)
        {
            await _layerVectorFormatRepository.DeleteAsync(id);
        }
    }
}
