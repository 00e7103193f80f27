/*
 * Handles storage of map layers: reading a unit's layers a page at a time, creating, updating and
 * deleting them, along with their links to extra fields. Create saves the layer first to get its
 * generated id, then adds each extra-field link. Each link's extra field comes from
 * HandleLayerExtraFieldCreationAsync, which either reuses a stored ExtraField or makes a new one
 * through _extraFieldsService. Update copies the scalar fields, edits or adds links, and queues
 * removal of links the request left out. Delete removes the layer's dependent rows and then the
 * layer itself in one save.
 */
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using SELVOLIO_Backend_v2_DB.Models.ContextGeneral;
using CyvaVia.Interfaces.Repositories;
using CyvaVia.Interfaces.Services;
using CyvaVia.Models;

namespace CyvaVia.Repositories
{
    public partial class LayersRepository : ILayersRepository
    {
        /// <summary>
        /// All of the unit's layers are loaded, then paged in memory. Example: ids 1 to 30 with
        /// skip 10 and take 5 sort as 30, 29, and so on; skipping ten starts at 20, so the page is
        /// 20, 19, 18, 17, 16.
        /// </summary>
        async Task<IEnumerable<LayerDTO>> ILayersRepository.GetLayersByUnitIdAsync(int unitId, int skip = 0, int take = 0)
        {
            IEnumerable<LayerDTO> layerDTOs = new List<LayerDTO>();
            // The filter and the eager loads of type, geometry type, category, vector format and
            // extra fields with their types run in one database query. ToListAsync materializes
            // every matching row before any Skip or Take.
            var layers = await _db.Layers.Where( p=> p.UnitId == unitId)
                                          .Include(p => p.Type).Include(p => p.GeometryType).Include(p => p.Category).Include(p => p.VectorFormat)
                                          .Include(p => p.LayersExtraFields).ThenInclude(l => l.ExtraField).ThenInclude(l => l.Type)
                                          .ToListAsync();
            // A take above 0 pages; take 0 returns every layer of the unit. The list is sorted by
            // descending id before the page is taken.
            if (take > 0)
                layerDTOs = layers.Select(p => new LayerDTO(p,false)).OrderByDescending(x => x.Id).Skip(skip).Take(take);
            else
                layerDTOs = layers.Select(p => new LayerDTO(p, false));

            // The paged branch is already sorted, but the take-0 branch gets its only ordering
            // here.
            return layerDTOs.OrderByDescending(x => x.Id);
        }

        public async Task<LayerDTO> CreateAsync(LayerDTO layerDTO)
        {

            // LocationCenter is stored as JSON text only when the array has exactly two elements,
            // so [12.5, 41.9] becomes "[12.5,41.9]". A null array or one of any other length
            // stores null.
            var layer = new Layer
            {
                Name = layerDTO.Name,
                UnitId = layerDTO.UnitId,
                CategoryId = layerDTO.CategoryId,
                Description = layerDTO.Description,
                GeometryTypeId = layerDTO.GeometryTypeId,
                ParentId = layerDTO.ParentId,
                TypeId = layerDTO.TypeId,
                VectorUrl = layerDTO.VectorUrl,
                VectorFormatId = layerDTO.VectorFormatId,
                LabelMaxZoom = layerDTO.LabelMaxZoom,
                LabelMinZoom = layerDTO.LabelMinZoom,
                LocationCenter = layerDTO.LocationCenter?.Length == 2 ? JsonConvert.SerializeObject(layerDTO.LocationCenter) : null,
                MaxZoom = layerDTO.MaxZoom,
                MinZoom = layerDTO.MinZoom,
                Zoom = layerDTO.Zoom
            };
            
            // Style properties are kept as serialized JSON, and a null input stores null.
            if (layerDTO.LayerStyleProperties != null)
            {
                var jsonLayerStyleProperties = JsonConvert.SerializeObject(layerDTO.LayerStyleProperties);
                layer.LayerStyleProperties = jsonLayerStyleProperties;
            }
            else{
                layer.LayerStyleProperties = null;
            }

            await _db.Layers.AddAsync(layer);
            // The layer must be saved before its links are built, because each link needs the
            // database-generated layer.Id.
            await _db.Instance.SaveChangesAsync();

            layerDTO.Id = layer.Id;

            if (layerDTO.LayersExtraFields is not null && layerDTO.LayersExtraFields.Count > 0)
            {
                foreach (var layerExtraFieldDTO in layerDTO.LayersExtraFields)
                {
                    try
                    {
                        layerExtraFieldDTO.LayerId = layerDTO.Id;

                        ExtraFieldDTO extraFieldDTO = new();
                        // Every incoming link is created as new here, whatever Id the caller sent.
                        layerExtraFieldDTO.Id = 0;
                        // If one entry throws, the exception is caught and the loop goes on with
                        // the next entry, so the layer and any earlier links stay saved.
                        extraFieldDTO = await HandleLayerExtraFieldCreationAsync(layerExtraFieldDTO, extraFieldDTO);
                        await CreateLayerExtraFieldAsync(layer, layerExtraFieldDTO, extraFieldDTO);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return layerDTO;
        }

        /// <summary>
        /// Empty default values are stored as null. The link is saved at once and its generated Id
        /// is written back into the DTO, which lets UpdateLayerExtraFieldsList recognise it as
        /// kept.
        /// </summary>
        private async Task CreateLayerExtraFieldAsync(Layer layer, LayersExtraFieldDTO layerExtraFieldDTO, ExtraFieldDTO extraFieldDTO)
        {
            LayersExtraField layerExtraField = new()
            {
                UnitId = layerExtraFieldDTO.UnitId,
                ExtraFieldId = extraFieldDTO.Id,
                LayerId = layer.Id,
                DefaultValue = string.IsNullOrEmpty(layerExtraFieldDTO?.DefaultValue) ? null : layerExtraFieldDTO.DefaultValue
            };

            await _db.LayersExtraFields.AddAsync(layerExtraField);
            await _db.Instance.SaveChangesAsync();

            layerExtraFieldDTO.Id = layerExtraField.Id;
        }

        /// <summary>
        /// Throws when no layer has the DTO's Id. Scalar changes, default-value edits and removals
        /// are all committed by the single save at the end, while new links are saved one at a time
        /// as they are created.
        /// </summary>
        async Task<LayerDTO> ILayersRepository.UpdateAsync(LayerDTO layerDTO)
        {
            var existingLayer = await _db.Layers.FirstOrDefaultAsync(p => p.Id == layerDTO.Id);

            if (existingLayer == null)
            {
                throw new Exception("Layer not found!");
            }

            existingLayer.Name = layerDTO.Name;
            existingLayer.UnitId = layerDTO.UnitId;
            existingLayer.CategoryId = layerDTO.CategoryId;
            existingLayer.Description = layerDTO.Description;
            existingLayer.GeometryTypeId = layerDTO.GeometryTypeId;
            existingLayer.ParentId = layerDTO.ParentId;
            existingLayer.VectorUrl = layerDTO.VectorUrl;
            existingLayer.VectorFormatId = layerDTO.VectorFormatId;
            existingLayer.TypeId = layerDTO.TypeId;
            existingLayer.LabelMaxZoom = layerDTO.LabelMaxZoom;
            existingLayer.LabelMinZoom = layerDTO.LabelMinZoom;
            existingLayer.Zoom = layerDTO.Zoom;
            // The stored center is cleared first and set again only for a two-element array, so
            // sending a missing or malformed center erases the old one.
            existingLayer.LocationCenter = null;
            existingLayer.MaxZoom = layerDTO.MaxZoom;
            existingLayer.MinZoom = layerDTO.MinZoom;
            if(layerDTO.LocationCenter?.Length == 2)
            {
                var jsonLocationCenter = JsonConvert.SerializeObject(layerDTO.LocationCenter);
                existingLayer.LocationCenter = jsonLocationCenter;
            }
            if (layerDTO.LayerStyleProperties != null)
            {
                var jsonLayerStyleProperties = JsonConvert.SerializeObject(layerDTO.LayerStyleProperties);
                existingLayer.LayerStyleProperties = jsonLayerStyleProperties;
            }
            else
            {
                existingLayer.LayerStyleProperties = null;
            }
            if (layerDTO.LayersExtraFields is not null && layerDTO.LayersExtraFields.Count > 0)
            {
                foreach (var layerExtraFieldDTO in layerDTO.LayersExtraFields)
                {
                    try
                    {
                        ExtraFieldDTO extraFieldDTO = new();
                        // A positive Id means an existing link. The lookup also requires that the
                        // link belongs to this layer, and only its DefaultValue changes; its
                        // ExtraField reference stays as it is.
                        if (layerExtraFieldDTO.Id > 0)
                        {
                            var existingLayerExtraField = await _db.LayersExtraFields.FirstOrDefaultAsync(e => e.Id == layerExtraFieldDTO.Id && e.LayerId == existingLayer.Id);
                            existingLayerExtraField.DefaultValue = string.IsNullOrEmpty(layerExtraFieldDTO?.DefaultValue) ? null : layerExtraFieldDTO.DefaultValue;
                        }
                        else
                        {
                            // Ids of zero or below are treated as new links. Resetting to 0 means
                            // the Id is filled in by CreateLayerExtraFieldAsync.
                            layerExtraFieldDTO.Id = 0;
                            extraFieldDTO = await HandleLayerExtraFieldCreationAsync(layerExtraFieldDTO, extraFieldDTO);
                            await CreateLayerExtraFieldAsync(existingLayer, layerExtraFieldDTO, extraFieldDTO);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                // This must run after the loop: new links only carry their generated ids by then,
                // and a new link still showing 0 would not match and would be removed.
                await UpdateLayerExtraFieldsList(layerDTO.LayersExtraFields, existingLayer.Id);
            }
            else
            {
                // A null or empty list removes every link of the layer.
                var forDelete = _db.LayersExtraFields.Where(x=> x.LayerId== layerDTO.Id);
                _db.LayersExtraFields.RemoveRange(forDelete);
            }
            await _db.Instance.SaveChangesAsync();
            return layerDTO;
        }

        /// <summary>
        /// An ExtraField.Id of 0 always creates a new extra field. Any other value is negated
        /// before the lookup, so a client sends -7 to refer to stored ExtraField 7.
        /// </summary>
        private async Task<ExtraFieldDTO> HandleLayerExtraFieldCreationAsync(LayersExtraFieldDTO layerExtraFieldDTO, ExtraFieldDTO extraFieldDTO)
        {
            if(layerExtraFieldDTO.ExtraField.Id == 0)
            {
                extraFieldDTO = await _extraFieldsService.CreateAsync(layerExtraFieldDTO.ExtraField);
            }
            else
            {
                var existingExtraField = await _db.ExtraFields.FirstOrDefaultAsync(x => x.Id == -layerExtraFieldDTO.ExtraField.Id);
                // The stored field is reused only if name, IsRequired, IsQueryable and TypeId all
                // match the incoming values.
                if (existingExtraField != null && layerExtraFieldDTO.ExtraField.Name == existingExtraField.Name 
                    && layerExtraFieldDTO.ExtraField.IsRequired == existingExtraField.IsRequired 
                    && layerExtraFieldDTO.ExtraField.IsQueryable == existingExtraField.IsQueryable 
                    && layerExtraFieldDTO.ExtraField.TypeId == existingExtraField.TypeId)
                {
                    // On a match, -7 is flipped back to 7, and the incoming DTO itself is returned
                    // as the field to link.
                    layerExtraFieldDTO.ExtraField.Id = -layerExtraFieldDTO.ExtraField.Id;
                    extraFieldDTO = layerExtraFieldDTO.ExtraField;
                }
                else
                {
                    // On any difference, or when nothing is found, the Id is cleared and a new
                    // ExtraField is created from the incoming values. The stored field is left as
                    // it was.
                    layerExtraFieldDTO.ExtraField.Id = 0;
                    extraFieldDTO = await _extraFieldsService.CreateAsync(layerExtraFieldDTO.ExtraField);
                }
            }
            return extraFieldDTO;
        }

        /// <summary>
        /// Queues removal of the layer's links whose ids are absent from the incoming list; nothing
        /// is saved here. Example: stored 4, 5, 6 and incoming 4, 6, 9 remove only 5.
        /// </summary>
        private async Task UpdateLayerExtraFieldsList(List<LayersExtraFieldDTO> layersExtraFieldDTOs,int existingLayerId)
        {
            var updatedListOfLayerExtraFieldsIds = layersExtraFieldDTOs.Select(x => x.Id).ToList();
            var layerExtraFields = await _db.LayersExtraFields.Where(x => x.LayerId == existingLayerId).ToListAsync();
            foreach (var layerExtraField in layerExtraFields)
            {
                if (!updatedListOfLayerExtraFieldsIds.Contains(layerExtraField.Id))
                {
                    _db.LayersExtraFields.Remove(layerExtraField);
                }
            }
        }

        /// <summary>
        /// Loads the layer together with its project links, extra-field links, geometry values,
        /// feature collection and that collection's geometries and their values in one query, and
        /// throws if the layer is missing.
        /// </summary>
        async Task ILayersRepository.DeleteAsync(int id)
        {
            var layer = await _db.Layers.Include(p=> p.ProjectsLayers).Include(l => l.LayersExtraFields).ThenInclude(lEf => lEf.ExtraField).Include(l => l.GeometriesExtraFieldsValues).Include(l => l.FeaturesCollection).ThenInclude(l => l.GisGeometries).ThenInclude(g => g.GeometriesExtraFieldsValues).FirstOrDefaultAsync(p => p.Id == id);

            if (layer is null)
            {
                throw new Exception("Layer not found");
            }

            // These are the values that point directly at the layer.
            if (layer.GeometriesExtraFieldsValues.Count > 0)
            {
                foreach (var geometriesExtraFieldsValue in layer.GeometriesExtraFieldsValues)
                {
                    _db.GeometriesExtraFieldsValues.Remove(geometriesExtraFieldsValue);
                }
            }

            if (layer.FeaturesCollection is not null)
            {
                foreach (var feature in layer.FeaturesCollection.GisGeometries)
                {
                    // A value can point at the geometry without pointing at the layer.
                    _db.GeometriesExtraFieldsValues.RemoveRange(feature.GeometriesExtraFieldsValues);
                    _db.GisGeometries.Remove(feature);
                }
                // The collection is removed after its geometries and their values, all in the same
                // save.
                _db.FeaturesCollections.Remove(layer.FeaturesCollection);
            }

            // Only the link rows are removed; the ExtraField rows they point to are loaded but
            // kept.
            if (layer.LayersExtraFields.Count > 0)
            {
                foreach (var layerExtraField in layer.LayersExtraFields)
                {
                    _db.LayersExtraFields.Remove(layerExtraField);
                }
            }

            if (layer.ProjectsLayers.Count > 0)
            {
                foreach (var projectsLayer in layer.ProjectsLayers)
                {
                    _db.ProjectsLayers.Remove(projectsLayer);
                }
            }

            // Every removal above is only tracked until this point, so the single SaveChangesAsync
            // below applies the dependents and the layer together.
            _db.Layers.Remove(layer);
            
            try
            {
                await _db.Instance.SaveChangesAsync();
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
