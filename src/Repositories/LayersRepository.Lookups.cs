/*
 * Lookups on a unit's layers and their geometries, all run through the context _db. One method
 * lists the unit's layers not linked to a given project, and another resolves a layer by its name,
 * ignoring case. Another copies an uploaded form file into a byte array. The last finds the
 * geometries on a layer whose extra-field values equal the given query properties. Each query
 * wraps its entities in LayerDTO or GeometryDTO, and calls share no state apart from the context.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using System.Data;
using PELVAVIOAuthService;
using SELVOLIO_Backend_v2_DB.Models.ContextGeneral;
using CyvaVia.Interfaces.Repositories;
using CyvaVia.Models;

namespace CyvaVia.Repositories
{
    public partial class LayersRepository : ILayersRepository
    {
        /// <summary>
        /// Returns the unit's layers that the project does not link to, each wrapped with the flag
        /// false. When no project has this id within this unit, every layer of the unit is returned
        /// instead.
        /// </summary>
        async Task<List<LayerDTO>> ILayersRepository.GetLayersUnallocatedToProjectAsync(int projectId, int unitId)
        {
            List<LayerDTO> layerDTOs = new List<LayerDTO>();
            // Each matching project contributes its whole ProjectsLayers collection as one list
            // entry.
            List<ICollection<ProjectsLayer>> projectLayersCollection = await _db.Projects
                 .Include(p => p.ProjectsLayers)
                 .Where(p => p.Id == projectId && p.UnitId == unitId)
                 .Select(p => p.ProjectsLayers)
                 .ToListAsync();

            // A count of zero means no project with this id belongs to the unit.
            if (projectLayersCollection.Count > 0)
            {
                // Only the first matching project's links are used to collect the linked layer
                // ids.
                IEnumerable<int> projectLayersIds = projectLayersCollection[0].Select(x => x).ToList().Select(p => p.LayerId);
                // All of the unit's layers are loaded, then filtered in memory against the linked
                // ids. For example, unit layers 1, 2 and 3 with the project linked to 2 give
                // layers 1 and 3, in the order they were loaded.
                List<Layer> unallocatedLayers = _db.Layers.Where(x => x.UnitId == unitId).ToList().Where(l => !projectLayersIds.Contains(l.Id) && l.UnitId == unitId).ToList();
                if (unallocatedLayers.Count > 0) layerDTOs = unallocatedLayers.Select(u => new LayerDTO(u, false)).ToList();
            }
            else
            {
                List<Layer> layers = await _db.Layers.Where(l => l.UnitId == unitId).ToListAsync();
                // In this branch the layers are ordered by descending id, so the newest ids come
                // first.
                layerDTOs = layers.OrderByDescending(x => x.Id).Select(l => new LayerDTO(l, false)).ToList();
            }

            return layerDTOs;
        }

        /// <summary>
        /// Buffers the whole upload in memory before returning it. A null file returns null rather
        /// than an empty array.
        /// </summary>
        public async Task<byte[]?> ConvertFormFileToArray(IFormFile file)
        {
            if (file != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    await file.CopyToAsync(ms);
                    return ms.ToArray();
                }
            }
            return null;
        }

        /// <summary>
        /// Matches the name within the unit ignoring case, and the first match wins if names
        /// repeat. When nothing matches, layer is null and is passed to LayerDTO as it is.
        /// </summary>
        LayerDTO ILayersRepository.GetLayerIdByTitle(string layerTitle, int unitId)
        {
            Layer? layer = _db.Layers.FirstOrDefault(x => x.UnitId == unitId && x.Name.ToLower() == layerTitle.ToLower());
            return new LayerDTO(layer!, false);
        }

        /// <summary>
        /// Query keys are matched to the layer's extra fields by name, ignoring case. For example,
        /// {"Color": "red"} looks for a field named "color" linked to the layer.
        /// </summary>
        public async Task<List<GeometryDTO>> GetGeometrysByProps(int layerId, Dictionary<string, string> qryProps)
        {
            List<string> props = qryProps.Keys.Select(x => x.ToLower()).ToList();
            // The layer's field links are loaded first, and the name filter then runs in memory.
            // The dictionary is keyed by the link's own Id.
            Dictionary<int, LayersExtraField> layerExtraFields = _db.LayersExtraFields
                                                                   .Include(x => x.ExtraField)
                                                                   .ThenInclude(x => x.Type)
                                                                   .Where(x => x.LayerId == layerId)
                                                                   .ToList()
                                                                   .Where(x => props.Contains(x.ExtraField.Name.ToLower()))
                                                                   .ToDictionary(k => k.Id, v => v);

            List<GeometryDTO> foundGeometries = new();
            // Only this layer's values are searched, as a field can be linked to several layers.
            IQueryable<GeometriesExtraFieldsValue> layerValues = _db.GeometriesExtraFieldsValues.Where(v => v.LayerId == layerId);

            // If no query key names a field of this layer, the result is an empty list.
            if (layerExtraFields.Count() > 0)
            {
                // Every field is checked against every query pair. Each pair whose name matches
                // runs one lookup chosen by the field's DataType.
                layerExtraFields.ToList().ForEach(ef =>
                {
                    qryProps.ToList().ForEach(qp =>
                    {
                        if (qp.Key.ToLower() == ef.Value.ExtraField.Name.ToLower())
                        {
                            List<GisGeometry> gisGeometries = new();
                            switch (ef.Value.ExtraField.Type.DataType)
                            {
                                case "number":
                                    // Compares the stored number's string form with the lowercased
                                    // query text. The value row with the highest Id wins, so one
                                    // row decides which geometry is added.
                                    GeometriesExtraFieldsValue? numberMatch = layerValues
                                                                       .Where(v => v.ExtraFieldId == ef.Value.ExtraField.Id && v.NumberValue.ToString() == qp.Value.ToLower())
                                                                       .OrderByDescending(v => v.Id)
                                                                       .FirstOrDefault();
                                    if (numberMatch != null)
                                    {
                                        gisGeometries = _db.GisGeometries.Where(g => numberMatch.GeometryId == g.Id).ToList();
                                    }
                                    break;
                                // Dates are matched by comparing the string form of DateTimeValue
                                // with the lowercased query text.
                                case "date":
                                    GeometriesExtraFieldsValue? dateMatch = layerValues
                                                                   .Where(v => v.ExtraFieldId == ef.Value.ExtraField.Id && v.DateTimeValue.ToString() == qp.Value.ToLower())
                                                                   .OrderByDescending(v => v.Id)
                                                                   .FirstOrDefault();
                                    if (dateMatch != null)
                                    {
                                        gisGeometries = _db.GisGeometries.Where(g => dateMatch.GeometryId == g.Id).ToList();
                                    }
                                    break;
                                // Uses the same DateTimeValue text comparison as the "date" case.
                                case "datetime-local":
                                    GeometriesExtraFieldsValue? dateTimeMatch = layerValues
                                                                   .Where(v => v.ExtraFieldId == ef.Value.ExtraField.Id && v.DateTimeValue.ToString() == qp.Value.ToLower())
                                                                   .OrderByDescending(v => v.Id)
                                                                   .FirstOrDefault();
                                    if (dateTimeMatch != null)
                                    {
                                        gisGeometries = _db.GisGeometries.Where(g => dateTimeMatch.GeometryId == g.Id).ToList();
                                    }                                        
                                    break;
                                case "checkbox":
                                    // A boolean renders as "True" or "False", so both sides are
                                    // lowercased before they are compared.
                                    GeometriesExtraFieldsValue? checkboxMatch = layerValues
                                                                   .Where(v => v.ExtraFieldId == ef.Value.ExtraField.Id && v.BooleanValue.ToString().ToLower() == qp.Value.ToLower())
                                                                   .OrderByDescending(v => v.Id)
                                                                   .FirstOrDefault();
                                    if (checkboxMatch != null)
                                    {
                                        gisGeometries = _db.GisGeometries.Where(g => checkboxMatch.GeometryId == g.Id).ToList();
                                    }
                                    break;
                                // Any other data type is compared as text, ignoring case. An
                                // exception is swallowed, which leaves this pair's list empty.
                                default:
                                    try
                                    {
                                        GeometriesExtraFieldsValue? textMatch = layerValues
                                                                     .Where(v => v.ExtraFieldId == ef.Value.ExtraField.Id && v.StringValue.ToLower() == qp.Value.ToLower())
                                                                     .OrderByDescending(v => v.Id)
                                                                     .FirstOrDefault();
                                        if (textMatch != null)
                                        {
                                            gisGeometries = _db.GisGeometries.Where(g => textMatch.GeometryId == g.Id).ToList();
                                        }

                                    }
                                    catch (Exception) { }
                                    break;
                            }
                            // Results from each matched pair are appended without removing
                            // duplicates. If two pairs hit the same geometry, it appears twice.
                            foundGeometries.AddRange(gisGeometries.Select(gg => new GeometryDTO(gg)));
                        }
                    });

                });
            }

            return foundGeometries;
        }
    }
}
