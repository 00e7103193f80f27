/*
 * Builds a GeoJSON-shaped FeatureCollection from a layer, its geometries and their extra-field
 * values. Each geometry becomes an XFeature whose coordinates are parsed from stored JSON text and
 * whose properties merge fixed _DbId and _LayerId entries with one entry per matching extra-field
 * value. LayerId, UnitId, FakeFilename and Operation have no JsonProperty attribute, so they are
 * written under their C# names beside the GeoJSON keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SELVOLIO_Backend_v2_DB.Models.ContextGeneral;
using Newtonsoft;
using Newtonsoft.Json;

namespace CyvaVia.Models
{
    public class XGeoJson
    {
        public XGeoJson()
        {
        }

        /// <summary>
        /// The first dictionary maps a geometry id to its values, the second an extra-field id to
        /// its field. Crs is left unset here, and a layer without UnitId gets 0.
        /// </summary>
        public XGeoJson(Layer layer, List<GisGeometry> geometries, Dictionary<int, List<GeometriesExtraFieldsValue>> dGeometriesExtraFieldsValue, Dictionary<int, ExtraField> dExtraFields)
        {
            this.Type = "FeatureCollection";
            this.LayerId = layer.Id;
            this.UnitId = layer.UnitId.GetValueOrDefault();
            this.Operation = "all";
            this.Features = new List<XFeature>();
            geometries.ToList().ForEach(geom =>
            {
                // initializam partea general
                XFeature xFeature = new XFeature();
                xFeature.DbId = geom.Id;
                xFeature.Id = geom.Id;
                xFeature.Type = "Feature";
                xFeature.Geometry = new XGeometry();
                xFeature.Geometry.Type = geom.Type.Name;
                // Coordinate text is parsed without a target type, so a JSON array arrives as a
                // Json.NET JArray and is serialized back with the same shape.
                xFeature.Geometry.Coordinates = Newtonsoft.Json.JsonConvert.DeserializeObject(geom?.Coordinates??"");
                Dictionary<string, object> myDictionary = new Dictionary<string, object>();
                myDictionary.Add("_DbId", geom.Id);
                myDictionary.Add("_LayerId", layer.Id);
                if (dGeometriesExtraFieldsValue.ContainsKey(geom.Id))
                {
                    var geExtraField = dGeometriesExtraFieldsValue[geom.Id];
                    geExtraField.ForEach(pv =>
                    {
                        // A value without ExtraFieldId is looked up under key 0; values whose
                        // field is not in dExtraFields are skipped.
                        if (dExtraFields.ContainsKey(pv.ExtraFieldId??0))
                        {
                            var exField = dExtraFields[pv.ExtraFieldId??0];
                            // Example: field id 5, type display name Text, value id 12 and name
                            // Width give DBB5_Text_12DBBWidth; the value id makes keys differ
                            // between values, since Add throws on a duplicate key.
                            string fieldName = "DBB"+ exField.Id.ToString() + "_" + exField.Type.DisplayName + "_" + pv.Id.ToString() + "DBB" + exField.Name;
                            // Only the first set value is stored, checked in the order number,
                            // boolean, string, date; a value with none set adds no entry.
                            if(pv.NumberValue.HasValue)
                            {
                                myDictionary.Add(fieldName, pv.NumberValue);
                            }
                            else if(pv.BooleanValue.HasValue)
                            {
                                myDictionary.Add(fieldName, pv.BooleanValue);
                            }
                            else if (pv.StringValue != null)
                            {
                                myDictionary.Add(fieldName, pv.StringValue);
                            }
                            else if (pv.DateTimeValue != null)
                            {
                                myDictionary.Add(fieldName, pv.DateTimeValue);
                            }
                        }
                    });
                }
                // The dictionary already holds _DbId and _LayerId, so Properties is set for every
                // feature.
                if (myDictionary.Count > 0)
                {
                    xFeature.Properties = myDictionary;
                }
                Features.Add(xFeature);
            });
            // FakeFilename is the layer name plus .geojson, e.g. layer Roads gives Roads.geojson.
            this.FakeFilename = layer.Name + ".geojson";
        }
        public long LayerId { get; set; }
        public long UnitId { get; set; }

        public string FakeFilename { get; set; }
        public string Operation { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("crs")]
        public XCrs Crs { get; set; }

        [JsonProperty("features")]
        public List<XFeature> Features { get; set; }
    }

    public class XCrs
    {

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("properties")]
        public XCrsProperties Properties { get; set; }
    }

  public class XCrsProperties
{
    [JsonProperty("name")]
    public string Name { get; set; }
}
public class XFeature
{
    [JsonProperty("type")]
    public string Type { get; set; }

        [JsonProperty("id")]
        public long Id { get; set; }

        /// <summary>
        /// An int copy of the geometry id, written under its C# name; Id holds the same value as a
        /// long and is written as "id".
        /// </summary>
        public int DbId { get; set; }


        [JsonProperty("geometry")]
    public XGeometry Geometry { get; set; }

    /// <summary>
    /// Dynamic so callers read and set its members by name; it holds the per-feature dictionary
    /// of mixed value types, or the JObject read from GeoJSON text.
    /// </summary>
    [JsonProperty("properties")]
    public dynamic Properties { get; set; }
}

public class XGeometry
{
    [JsonProperty("type")]
    public string Type { get; set; }

    /// <summary>
    /// Typed object so it can hold whichever token the coordinate text parsed to.
    /// </summary>
    [JsonProperty("coordinates")]
    public object Coordinates { get; set; }
}

}
