/*
 * Builds the GeoJSON returned for one layer of a unit, either from geometries stored in the
 * database or from GeoJSON text passed in. A layerUrl containing "layerID" selects a layer by id
 * and builds the result from its stored geometries and extra field values. Any other non-empty url
 * selects the unit's layer whose VectorUrl matches it. In public mode a layer not marked public is
 * treated as missing. When the database path gives no Type, the geoJson text is parsed instead,
 * with area values rounded and extra field values saved against file object ids merged into
 * matching features, and features are then labelled with the layer's name, type and category.
 */
using Newtonsoft.Json;
using System.Dynamic;
using SELVOLIO_Backend_v2_DB.Models.ContextGeneral;
using Microsoft.EntityFrameworkCore;
using CyvaVia.Models;
using Newtonsoft.Json.Linq;
using System.Threading;
using System.Threading.Tasks;
namespace CyvaVia.Repositories
{
    public partial class LayersRepository : Interfaces.Repositories.ILayersRepository
    {
        /// <summary>
        /// The result never comes back null and carries unitId. layerUrl must be non-null, since
        /// Contains is called on it first.
        /// </summary>
        public XGeoJson GetGeojsonFile(int unitId, string layerUrl, string geoJson)

        {
            // l starts as a fresh Layer, not null, so with an empty layerUrl no lookup runs and
            // this blank Layer is what labels the features and supplies LayerId.
            var l = new Layer();
            XGeoJson xjson = new XGeoJson();
            if (layerUrl.Contains("layerID"))
            {
                // The id is whatever remains once "layerID" is removed, e.g. "layerID42" gives 42.
                // Any other leftover text makes Convert.ToInt32 throw.
                int layerId = Convert.ToInt32(layerUrl.Replace( "layerID",""));
                    
                    
                // Type and Category are loaded with the layer because the feature labels read
                // their names.
                l=_db.Layers.Include(x=>x.Type).Include(x=>x.Category).FirstOrDefault(u => u.Id == layerId);
                if (IsPublicMode)
                {
                    // A missing layer and a layer whose IsPublic is false or null both end up as
                    // null here.
                    if (l?.IsPublic != true)
                    {
                        l = null;
                    }
                }
                if (l != null)
                {
                   
                    var geometries = _db.GisGeometries.Where(x => x.FeaturesCollectionId == l.FeaturesCollectionId).Include(x => x.Type).ToList();
                    // Stored values are grouped per geometry. A null GeometryId falls into the
                    // group with key 0.
                    var dextraFieldsValues = _db.GeometriesExtraFieldsValues.Where(x => x.LayerId == l.Id).ToList().GroupBy(x => x.GeometryId.GetValueOrDefault()).ToDictionary(k => k.Key, v => v.ToList());

                    // Only extra fields that have at least one value for this layer are loaded,
                    // keyed by field id.
                    var dExtraFields = _db.ExtraFields.Include(x => x.Type).Where(x => x.GeometriesExtraFieldsValues.Any(s=>s.LayerId==l.Id)).ToList().ToDictionary(k => k.Id, v => v);

                    // This constructor is expected to set Type, which the check below reads to
                    // skip the file path.
                    xjson = new XGeoJson(l, geometries, dextraFieldsValues, dExtraFields);
                   
                }
                

                
            }
            else if (layerUrl.Length > 0)
            {

               // The url is matched against VectorUrl only within the given unit, and only the
               // first match is used.
               l = _db.Layers.Include(x => x.Type).Include(x => x.Category).FirstOrDefault(u => u.UnitId == unitId && u.VectorUrl == layerUrl);
                if (IsPublicMode)
                {
                    if (l?.IsPublic != true)
                    {
                        l = null;
                    }
                }
            }

            // This stays null unless the file path below finds a layer and the first feature has
            // an OBJECTID. Later steps use that to skip the extra field merge.
            Dictionary<string, List<GeometriesExtraFieldsValue>> dextraFieldsValuesforFileGeometrys = null;
            // A null Type means the database path was not taken, found no layer, or built nothing,
            // so the caller's GeoJSON text is used.
            if(xjson.Type==null)
            {
                // The result is null when the text deserializes to null, which the final check
                // replaces with an empty XGeoJson.
                xjson=JsonConvert.DeserializeObject<XGeoJson>(geoJson);
                if (xjson?.Features?.Count > 0)
                {
                   
                    xjson.Features.ForEach(ff =>
                    {
                        // Features without properties or without AREA_VALUE are left untouched.
                        if (ff?.Properties?.AREA_VALUE != null)
                        {

                            try
                            {
                                var nm=ff?.Properties.AREA_VALUE;
                                // Math.Round on a decimal rounds half to even, so 2.345 becomes
                                // 2.34 and 123.4567 becomes 123.46. A value that cannot be
                                // converted makes the catch below keep it unchanged.
                                nm = Math.Round(Convert.ToDecimal(nm), 2);
                                ff.Properties.AREA_VALUE = nm;
                            }
                            catch (Exception ex)
                            {

                            }
                        }


                    });
                    
                    // Only the first feature is checked for OBJECTID to decide whether stored
                    // values are loaded at all. The count check above guarantees First has an
                    // element.
                    if (l != null && xjson.Features.First().Properties.OBJECTID != null)
                    {
                        var layerId = l.Id;
                        // Values are grouped by FileGeometryId as a string, because the labelling
                        // below looks them up by Convert.ToString(OBJECTID).
                        dextraFieldsValuesforFileGeometrys = _db.GeometriesExtraFieldsValues.Where(x => x.LayerId == layerId).Include(x => x.ExtraField).ThenInclude(x => x.Type).ToList().GroupBy(x => x.FileGeometryId).ToDictionary(k => k.Key, v => v.ToList());

                    }
                }
            }
            if(xjson?.Features?.Count>0)
            {
                int contor = 0;
                // Features are processed concurrently, so anything shared across them, like the id
                // counter, has to be updated atomically.
                Parallel.ForEach( xjson.Features,   f =>
                {
                    
                        // Plain dictionary properties are copied into an ExpandoObject so the
                        // dynamic member assignments below, such as VectorName, can be made on
                        // them.
                        if (f.Properties.GetType() == typeof(Dictionary<string, object>))
                        {
                            var nExpando=new ExpandoObject();
                            var nExpandoCollection = (ICollection<KeyValuePair<string, object>>)nExpando;
                            foreach (var x in f.Properties)
                            {
                                nExpandoCollection.Add(x);
                            }

                        
                        f.Properties= nExpando;
                        }

                    var vprop = f.Properties;
                    // With no layer these labels become null. With the blank Layer from an empty
                    // url they take its default values.
                    vprop.VectorName = l?.Name;
                    vprop.VectorType = l?.Type?.Name;
                    vprop.VectorCategory = l?.Category?.Name;

                    // Features without an id get 0, 1, 2 and so on, since Increment returns the
                    // new value and one is taken off. Under Parallel.ForEach, which feature gets
                    // which number is not fixed from run to run.
                    if (f.Id == 0)
                        {
                            f.Id = Interlocked.Increment(ref contor) - 1;
                        }
                        if (dextraFieldsValuesforFileGeometrys?.Count > 0)
                        {
                        
                            // The lookup key is the text form of OBJECTID, e.g. 17 becomes "17",
                            // matching how the values were grouped.
                            if (f.Properties.OBJECTID != null && dextraFieldsValuesforFileGeometrys.ContainsKey(Convert.ToString(f.Properties.OBJECTID)))
                            {
                                // If the stored entry is not a List of values, ff is null and the
                                // ForEach below is skipped.
                                var ff = dextraFieldsValuesforFileGeometrys[Convert.ToString(f.Properties.OBJECTID)] as List<GeometriesExtraFieldsValue>;
                                Dictionary<string, object> dictionaryProperties = new Dictionary<string, object>();
                                // Only JObject properties are copied into the new dictionary. For
                                // any other property type the dictionary starts empty, so once it
                                // replaces the properties the feature carries only the extra field
                                // values and the three Vector labels.
                                if (f.Properties.GetType() == typeof(JObject))
                                {
                                    // Enumerating a JObject yields its JProperty tokens, so each
                                    // name is copied together with its JToken value.
                                    foreach (var jp in f.Properties)
                                    {
                                        var property = (JProperty)jp;
                                        
                                        if (dictionaryProperties.ContainsKey(property.Name))
                                        {
                                            dictionaryProperties[property.Name] = property.Value;
                                        }
                                        else
                                        {
                                        dictionaryProperties.Add(property.Name, property.Value);
                                        }
                                    }
                                }

                                    ff?.ForEach(efg =>
                                    {
                                    // DataType picks which typed column of the stored value is
                                    // used. Every case writes under the same key pattern, so one
                                    // stored value becomes exactly one property.
                                    switch (efg.ExtraField.Type.DataType)
                                        {
                                            case "number":
                                                // The key joins "DBB", field id, "_", data type,
                                                // "_", value id, "DBB" and field name. For field 5
                                                // of type number, value 12, named Depth, that gives
                                                // "DBB5_number_12DBBDepth".
                                                if (dictionaryProperties.ContainsKey("DBB"+efg.ExtraField.Id.ToString() + "_" + efg.ExtraField.Type.DataType + "_" + efg.Id.ToString() + "DBB" + efg.ExtraField.Name))
                                                {
                                                    dictionaryProperties["DBB"+efg.ExtraField.Id.ToString() + "_" + efg.ExtraField.Type.DataType + "_" + efg.Id.ToString() + "DBB" + efg.ExtraField.Name] = efg.NumberValue;
                                                }
                                                else
                                                {
                                                dictionaryProperties.Add("DBB"+efg.ExtraField.Id.ToString() + "_" + efg.ExtraField.Type.DataType + "_" + efg.Id.ToString() + "DBB" + efg.ExtraField.Name, efg.NumberValue);
                                            }
                                                break;
                                            // Both "date" and "datetime-local" read DateTimeValue.
                                            case "date":
                                                if (dictionaryProperties.ContainsKey("DBB"+efg.ExtraField.Id.ToString() + "_" + efg.ExtraField.Type.DataType + "_" + efg.Id.ToString() + "DBB" + efg.ExtraField.Name))
                                                {
                                                    dictionaryProperties["DBB"+efg.ExtraField.Id.ToString() + "_" + efg.ExtraField.Type.DataType + "_" + efg.Id.ToString() + "DBB" + efg.ExtraField.Name] = efg.DateTimeValue;
                                                }
                                                else
                                                {
                                                dictionaryProperties.Add("DBB"+efg.ExtraField.Id.ToString() + "_" + efg.ExtraField.Type.DataType + "_" + efg.Id.ToString() + "DBB" + efg.ExtraField.Name, efg.DateTimeValue);

                                            }
                                                break;
                                            case "datetime-local":
                                                if (dictionaryProperties.ContainsKey("DBB"+efg.ExtraField.Id.ToString() + "_" + efg.ExtraField.Type.DataType + "_" + efg.Id.ToString() + "DBB" + efg.ExtraField.Name))
                                                {
                                                    dictionaryProperties["DBB"+efg.ExtraField.Id.ToString() + "_" + efg.ExtraField.Type.DataType + "_" + efg.Id.ToString() + "DBB" + efg.ExtraField.Name] = efg.DateTimeValue;
                                                }
                                                else
                                                {
                                                dictionaryProperties.Add("DBB"+efg.ExtraField.Id.ToString() + "_" + efg.ExtraField.Type.DataType + "_" + efg.Id.ToString() + "DBB" + efg.ExtraField.Name, efg.DateTimeValue);

                                            }
                                                break;
                                            // Checkbox fields read BooleanValue.
                                            case "checkbox":
                                                if (dictionaryProperties.ContainsKey("DBB"+efg.ExtraField.Id.ToString() + "_" + efg.ExtraField.Type.DataType + "_" + efg.Id.ToString() + "DBB" + efg.ExtraField.Name))
                                                {
                                                    dictionaryProperties["DBB"+efg.ExtraField.Id.ToString() + "_" + efg.ExtraField.Type.DataType + "_" + efg.Id.ToString() + "DBB" + efg.ExtraField.Name] = efg.BooleanValue;
                                                }
                                                else
                                                {
                                                dictionaryProperties.Add("DBB"+efg.ExtraField.Id.ToString() + "_" + efg.ExtraField.Type.DataType + "_" + efg.Id.ToString() + "DBB" + efg.ExtraField.Name, efg.BooleanValue);

                                            }
                                                break;
                                            // Any other data type is stored from StringValue. An
                                            // exception in this case is caught, so that value is
                                            // skipped and the remaining values are still added.
                                            default:
                                            try
                                            {
                                                if (dictionaryProperties.ContainsKey("DBB"+efg.ExtraField.Id.ToString() + "_" + efg.ExtraField.Type.DataType + "_" + efg.Id.ToString() + "DBB" + efg.ExtraField.Name))
                                                {
                                                    dictionaryProperties["DBB"+efg.ExtraField.Id.ToString() + "_" + efg.ExtraField.Type.DataType + "_" + efg.Id.ToString() + "DBB" + efg.ExtraField.Name] = efg.StringValue;
                                                }
                                                else
                                                {
                                                dictionaryProperties.Add("DBB"+efg.ExtraField.Id.ToString() + "_" + efg.ExtraField.Type.DataType + "_" + efg.Id.ToString() + "DBB" + efg.ExtraField.Name, efg.StringValue);
                                            }
                                            }
                                            catch (Exception ex)
                                            {
                                            }
                                                break;
                                        }
                                });

                                
                                // The labels are written after the extra fields, so they replace
                                // any extra field key with the same name. l is non-null here
                                // because stored values are only loaded when a layer was found.
                                if (dictionaryProperties.ContainsKey("VectorName"))
                                {
                                    dictionaryProperties["VectorName"] = l.Name;
                                }
                                else
                                {
                                    dictionaryProperties.Add("VectorName", l.Name);
                                }

                                if (dictionaryProperties.ContainsKey("VectorCategory"))
                                {
                                    dictionaryProperties["VectorCategory"] = l.Category.Name;
                                }
                                else
                                {
                                    dictionaryProperties.Add("VectorCategory", l.Category.Name);
                                }

                                if (dictionaryProperties.ContainsKey("VectorType"))
                                {
                                    dictionaryProperties["VectorType"] = l.Type.Name;
                                }
                                else
                                {
                                    dictionaryProperties.Add("VectorType", l.Type.Name);
                                }

                                // The dictionary replaces the feature's properties entirely. Any
                                // original property that was not copied above is dropped.
                                f.Properties = dictionaryProperties;
                            }
                        }
                    

                });

                    // LayerId is 0 when no layer was found. Otherwise it is the id of l, including
                    // the blank Layer from an empty url.
                    xjson.LayerId = l?.Id ?? 0;
            }
            // This covers GeoJSON text that deserialized to null, so callers always get an object
            // to stamp and return.
            if (xjson == null)
            {
                xjson = new XGeoJson();
            }
            xjson.UnitId = unitId;
            return xjson;
        }

    }


}
