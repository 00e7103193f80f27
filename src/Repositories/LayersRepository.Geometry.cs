/*
 * Writes one GeoJSON feature into the database and deletes stored geometries. AddUpdateGeometry
 * decides between a file-backed feature (identified by a "_FileGeometryId" property) and a
 * database geometry that it creates or updates. It then turns each ordinary property into an
 * extra-field value, creating any missing field definition and its link to the layer along the
 * way. SaveChanges runs after each step, so generated Ids are available to the rows that follow.
 * DeleteGeometry removes a geometry together with the extra-field values that point at its id.
 */
using System.Collections.Concurrent;
using System.Data;
using System.Dynamic;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SELVOLIO_Backend_v2_DB.Models.ContextGeneral;
using CyvaVia.Interfaces.Repositories;
using CyvaVia.Models;
using CyvaVia.Repositories;
using System.Linq.Expressions;
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Http;
using System;
using System.Collections.Generic;
using System.Linq;
using NetTopologySuite.Geometries;


namespace CyvaVia.Repositories
{
    public partial class LayersRepository : ILayersRepository
    {
        private void DeleteGeometry(int id, GisGeometry geometry = null)
        {
            // The lookup runs only when no entity is passed in; a caller that already holds the
            // tracked entity skips the query.
            if(geometry == null)
            {
                geometry = _db.GisGeometries.FirstOrDefault(x => x.Id == id);
            }

            if (geometry != null)
            {
                // Values are matched on the id argument, not on geometry.Id, so both must refer to
                // the same row.
                var extraFields = _db.GeometriesExtraFieldsValues.Where(x => x.GeometryId == id);
                _db.GeometriesExtraFieldsValues.RemoveRange(extraFields);
                _db.GisGeometries.Remove(geometry);
                _db.Instance.SaveChanges();
            }
        }

        private int AddUpdateGeometry(XGeoJson geoJson, XFeature f, Layer layer, Dictionary<string, int> geometryTypes, FeaturesCollection featuresCollection)
        {
            // The property names and values that drive the rest of the method come from this
            // dictionary.
            JToken props = (JToken)f.Properties;
            var dictionaryProp = GetXDynamicObjects(props);

            try
            {
                // Any conversion failure, including a missing "_DbId", is swallowed and leaves
                // f.DbId unchanged, so a feature without a usable id is treated as new below.
                var dbId = dictionaryProp.FirstOrDefault(x => x.Key == "_DbId");
                f.DbId = Convert.ToInt32(dbId.Value);
            }
            catch (Exception)
            {
            }

            string FileGeometryId = "";
            GisGeometry geometry = new GisGeometry();
            // A file-backed feature never touches GisGeometries, and geometry stays a fresh,
            // unsaved object.
            if (dictionaryProp.Any(x => x.Key == "_FileGeometryId"))
            {
                FileGeometryId = dictionaryProp.FirstOrDefault(x => x.Key == "_FileGeometryId").Value.ToString();
            }
            else
            {
                if (f.DbId > 0)
                {
                    // The lookup is scoped to the layer's unit, so an id from another unit falls
                    // through to creating a new row.
                    geometry = _db.GisGeometries.FirstOrDefault(x => x.Id == f.DbId && x.UnitId == layer.UnitId);
                    if(geometry == null)
                    {
                        geometry = new GisGeometry()
                        {
                            FeaturesCollectionId = featuresCollection.Id,
                            UnitId = layer.UnitId,
                            TypeId = geometryTypes.ContainsKey(f.Geometry.Type) ? geometryTypes[f.Geometry.Type] : 1,
                            Coordinates = JsonConvert.SerializeObject(f.Geometry.Coordinates),
                            LayoutId = 1
                        };
                        _db.GisGeometries.Add(geometry);
                    }
                    else
                    {
                        geometry.FeaturesCollectionId = featuresCollection.Id;
                        geometry.UnitId = layer.UnitId;
                        geometry.TypeId = geometryTypes.ContainsKey(f.Geometry.Type) ? geometryTypes[f.Geometry.Type] : 1;
                        geometry.Coordinates = JsonConvert.SerializeObject(f.Geometry.Coordinates);
                        geometry.LayoutId = 1;
                    }
                }
                else
                {
                    geometry = new GisGeometry()
                    {
                        FeaturesCollectionId = featuresCollection.Id,
                        UnitId = layer.UnitId,
                        TypeId = geometryTypes.ContainsKey(f.Geometry.Type) ? geometryTypes[f.Geometry.Type] : 1,
                        Coordinates = JsonConvert.SerializeObject(f.Geometry.Coordinates),
                        LayoutId = 1
                    };
                    _db.GisGeometries.Add(geometry);
                }
                // Saving here gives a new geometry its generated Id before extra-field values
                // reference it.
                _db.Instance.SaveChanges();
            }

            // Duplicate DisplayName values would make ToDictionary throw.
            var extraFieldTypes = _db.ExtraFieldTypes.ToDictionary(k => k.DisplayName, v => v.Id);
            // Fields linked to this layer and unit are keyed by name, with null names grouped
            // under "". If several fields share a name, only the first is kept.
            var extraFields = _db.ExtraFields.Where(x => x.LayersExtraFields.Any(a => a.LayerId == layer.Id && a.UnitId == layer.UnitId)).GroupBy(x => x.Name ?? "").ToDictionary(k => k.Key, v => v.First());
            
            List<GeometriesExtraFieldsValue> extraFieldValueDb = new List<GeometriesExtraFieldsValue>();
            // Existing values are loaded per file geometry or per database geometry, matching the
            // branch taken above.
            if (FileGeometryId.Length > 0)
            {
                extraFieldValueDb = _db.GeometriesExtraFieldsValues.Where(x => x.FileGeometryId == FileGeometryId).ToList();
            }
            else
            {
                extraFieldValueDb = _db.GeometriesExtraFieldsValues.Where(x => x.GeometryId == geometry.Id).ToList();
            }

            // These bookkeeping keys are never stored as extra fields.
            var restrictedProp = new List<string>() { "_DbId", "_LayerId", "_Edited", "_edited", "_Deleted", "XFound", "VectorName", "_FileGeometryId", "VectorType", "VectorCategory" };
            foreach (var p in dictionaryProp)
            {
                var value = (p.Value as JValue).Value;
                var key = p.Key;
                if (restrictedProp.Contains(key))
                {
                    continue;
                }

                if (Equals(value, "##UNDEFINED##"))
                {
                    continue;
                }

                // Any other key that starts with an underscore is also skipped.
                if (key.StartsWith("_"))
                {
                    continue;
                }
                var fModifier = "justDisplay";
                // Encoded keys carry the real name after the second "DBB". For example,
                // "xDBBa_ruleDBBName" splits into ["x","a_rule","Name"], which gives key "Name"
                // and fModifier "rule".
                if (key.Split(new string[] { "DBB" }, StringSplitOptions.None).Length > 2)
                {
                    var info = key.Split(new string[] { "DBB" }, StringSplitOptions.None);
                    key = info[2];
                    fModifier = info[1].Split("_")[1];
                }

                var newField = extraFields.ContainsKey(key) ? false : true;
                var extraField = extraFields.ContainsKey(key) ? extraFields[key] : new ExtraField();
                var extraFieldValue = new GeometriesExtraFieldsValue();
                extraField.Name = key;
                // The field and its value both take the layer's unit.
                extraField.UnitId = extraFieldValue.UnitId = layer.UnitId;
                if (FileGeometryId?.Length > 0)
                {
                    extraFieldValue.GeometryId = null;
                    extraFieldValue.FileGeometryId = FileGeometryId;
                }
                else
                {
                    extraFieldValue.GeometryId = geometry.Id;
                    extraFieldValue.FileGeometryId = FileGeometryId;
                }
                extraFieldValue.LayerId = layer.Id;
                extraField.IsRequired = false;
                extraField.IsQueryable = true;
                extraField.EntityTypeId = null;

                // The new field is saved first so its generated Id can go into the
                // LayersExtraField link, which is then saved separately.
                if (newField)
                {
                    _db.ExtraFields.Add(extraField);
                    _db.Instance.SaveChanges();

                    var layerExtraField = new LayersExtraField();
                    layerExtraField.LayerId = layer.Id;
                    layerExtraField.UnitId = layer.UnitId;
                    layerExtraField.ExtraFieldId = extraField.Id;
                    _db.LayersExtraFields.Add(layerExtraField);
                    _db.Instance.SaveChanges();
                }


                var fillFieldData = false;



                // If the geometry already has a value for this field, that tracked row is reused
                // and updated in place. Its own GeometryId and FileGeometryId replace the ones set
                // above.
                if (extraFieldValueDb?.Count > 0)
                {
                    if (extraFieldValueDb.FirstOrDefault(s => s.ExtraFieldId == extraField.Id) != null)
                    {
                        extraFieldValue = extraFieldValueDb.FirstOrDefault(s => s.ExtraFieldId == extraField.Id);
                        fillFieldData = true;
                    }
                }
                extraFieldValue.ExtraFieldId = extraField.Id;
                try
                {
                    if (value != null)
                    {
                        // Only these CLR numeric types count as numbers. Every numeric value is
                        // stored as decimal.
                        if (value.GetType() == typeof(Int32) || value.GetType() == typeof(long) ||
                            value.GetType() == typeof(Decimal) || value.GetType() == typeof(Single) ||
                            value.GetType() == typeof(Double))
                        {
                            extraField.TypeId = extraFieldTypes.ContainsKey("number") ? extraFieldTypes["number"] : 1;
                            extraFieldValue.NumberValue = Convert.ToDecimal(value);
                        }
                        else if (value.GetType() == typeof(bool))
                        {
                            extraField.TypeId = extraFieldTypes.ContainsKey("checkbox") ? extraFieldTypes["checkbox"] : 1;
                            extraFieldValue.BooleanValue = Convert.ToBoolean(value);

                        }
                        else if (value.GetType() == typeof(DateTime) || value.GetType() == typeof(DateTime) ||
                            value.GetType() == typeof(DateOnly))
                        {
                            extraField.TypeId = extraFieldTypes.ContainsKey("datetime-local") ? extraFieldTypes["datetime-local"] : 1;
                            extraFieldValue.DateTimeValue = Convert.ToDateTime(value);
                        }
                        else
                        {
                            
                            // A field already typed as textarea keeps that type. If "textarea" is
                            // missing from extraFieldTypes, this lookup throws and control moves
                            // to the catch block.
                            if ((extraField.TypeId ?? 1) == extraFieldTypes["textarea"])
                            {
                                extraField.TypeId = extraFieldTypes.ContainsKey("textarea") ? extraFieldTypes["textarea"] : 1;
                            }
                            else if((extraField?.TypeId ?? 1) == 1)
                            {
                                extraField.TypeId = extraFieldTypes.ContainsKey("text") ? extraFieldTypes["text"] : 1;
                               
                                // Text longer than 100 characters is promoted to textarea. For
                                // example, a 150-character string on a new field ends up typed as
                                // textarea.
                                if(value.ToString().Length > 100)
                                {
                                    extraField.TypeId = extraFieldTypes.ContainsKey("textarea") ? extraFieldTypes["textarea"] : 1;
                                }
                            }
                               
                            extraFieldValue.StringValue = Convert.ToString(value);
                        }
                    }
                    else
                    {
                        // A null value leaves textarea fields as they are, types every other field
                        // as text, and stores an empty string.
                        if ((extraField.TypeId ?? 1) == extraFieldTypes["textarea"])
                        {
                            extraField.TypeId = extraFieldTypes.ContainsKey("textarea") ? extraFieldTypes["textarea"] : 1;
                        }
                        else
                        {
                            extraField.TypeId = extraFieldTypes.ContainsKey("text") ? extraFieldTypes["text"] : 1;
                        }
                        extraFieldValue.StringValue = "";
                    }
                }
                catch (Exception)
                {
                    extraField.TypeId = extraFieldTypes.ContainsKey("text") ? extraFieldTypes["text"] : 1;
                    
                    if (value.ToString().Length > 100)
                    {
                        extraField.TypeId = extraFieldTypes.ContainsKey("textarea") ? extraFieldTypes["textarea"] : 1;
                    }
                    extraFieldValue.StringValue = Convert.ToString(value);
                }

                // Only new value rows are added. A reused row is already tracked, so SaveChanges
                // persists its changes.
                if (!fillFieldData)
                    _db.GeometriesExtraFieldsValues.Add(extraFieldValue);

                // Saving runs once per property, so each value row is written before the next
                // property is handled.
                _db.Instance.SaveChanges();
            }
            // For a file-backed feature this is the Id of a GisGeometry that was never added to
            // the context.
            return geometry.Id;

        }

        
    }
}
