/*
 * Tests for storing and reading layer geometries through ILayersService. Helpers build GeoJSON
 * FeatureCollection text carrying LayerId and Operation, deserialize it into XGeoJson and send it
 * to AddUpdateGeometry or AddUpdateOneGeometry. The tests then inspect GisGeometries, ExtraFields
 * and GeometriesExtraFieldsValues directly. Other tests cover GetGeojsonFile output keys, search
 * by property values, paging of field values, and JSON round trips of the Point and Polygon
 * converters. Each test uses a fresh TestHost and creates layers with NewLayer from LayersTests.
 */
using CyvaVia.Interfaces.Services;
using CyvaVia.Models;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SELVOLIO_Backend_v2_DB.Models.ContextGeneral;
using Xunit;
using static CyvaVia.Tests.LayersTests;

namespace CyvaVia.Tests
{
    public class GeometriesTests
    {
        /// <summary>
        /// $$ raw strings keep single braces literal and interpolate only {{…}}. Text(3, "all", f)
        /// gives {"type":"FeatureCollection","LayerId":3,"Operation":"all","features":[f]}. A null
        /// operation becomes "".
        /// </summary>
        internal static string Text(int layerId, string operation, params string[] features) =>
            $$"""{"type":"FeatureCollection","LayerId":{{layerId}},"Operation":"{{operation}}","features":[{{string.Join(",", features)}}]}""";

        internal static XGeoJson Request(int layerId, string operation, params string[] features) =>
            JsonConvert.DeserializeObject<XGeoJson>(Text(layerId, operation, features));

        /// <summary>
        /// Every feature is the same point. dbId goes into the feature "id", and properties is
        /// inserted as raw JSON.
        /// </summary>
        internal static string Feature(string properties, int dbId = 0) =>
            $$"""{"type":"Feature","id":{{dbId}},"geometry":{"type":"Point","coordinates":[24.5,45.1]},"properties":{{properties}}}""";

        /// <summary>
        /// Sorted by id, so tests index geometries in the order they were added.
        /// </summary>
        private static int[] GeometryIds(TestHost host) => host.Db.GisGeometries.OrderBy(g => g.Id).Select(g => g.Id).ToArray();

        private static Dictionary<string, GeometriesExtraFieldsValue> Values(TestHost host, int geometryId) =>
            host.Db.GeometriesExtraFieldsValues.Include(v => v.ExtraField).Where(v => v.GeometryId == geometryId).ToDictionary(v => v.ExtraField.Name);

        [Fact]
        public async Task AddUpdateGeometry_stores_a_new_collection_with_typed_field_values()
        {
            using var host = new TestHost();
            int layerId = await NewLayer(host, "Parcels");
            // A 120-character string is expected to make a "textarea" field, while the short name
            // stays "text".
            string notes = new string('n', 120);
            var layer = await host.Get<ILayersService>().AddUpdateGeometry(Request(layerId, "all",
                Feature($$"""{"name":"Alpha","area":12.5,"active":true,"built":"2024-03-01T10:00:00","notes":"{{notes}}"}"""),
                Feature("""{"name":"Beta"}""")));

            int[] ids = GeometryIds(host);
            Assert.Equal(2, ids.Length);
            Assert.All(host.Db.GisGeometries.Include(g => g.Type), g => Assert.Equal((layer.FeaturesCollectionId, "Point"), (g.FeaturesCollectionId, g.Type.Name)));
            Assert.Equal(
                new[] { ("active", "checkbox"), ("area", "number"), ("built", "datetime-local"), ("name", "text"), ("notes", "textarea") },
                host.Db.ExtraFields.Include(f => f.Type).Where(f => f.LayersExtraFields.Any(l => l.LayerId == layerId))
                    .OrderBy(f => f.Name).AsEnumerable().Select(f => (f.Name, f.Type?.DataType)));
            var values = Values(host, ids[0]);
            Assert.Equal(12.5m, values["area"].NumberValue);
            Assert.True(values["active"].BooleanValue);
            Assert.Equal(new DateTime(2024, 3, 1, 10, 0, 0), values["built"].DateTimeValue);
            Assert.Equal((notes, "Alpha"), (values["notes"].StringValue, values["name"].StringValue));
            Assert.Equal("Beta", Values(host, ids[1])["name"].StringValue);
        }

        [Fact]
        public async Task AddUpdateGeometry_updates_by_DbId_deletes_flagged_and_left_out_features_and_adds_new_ones()
        {
            using var host = new TestHost();
            int layerId = await NewLayer(host, "Parcels");
            var layers = host.Get<ILayersService>();
            await layers.AddUpdateGeometry(Request(layerId, "all",
                Feature("""{"name":"A","note":"kept"}"""), Feature("""{"name":"B"}"""), Feature("""{"name":"C"}""")));
            int[] before = GeometryIds(host);
            // The row id of A's "name" value is kept to prove the update changes that row instead
            // of adding a new one.
            int a = before[0], nameRow = Values(host, a)["name"].Id;

            // A DBB…DBBname key updates "name". "##UNDEFINED##" leaves "note" as stored. _Deleted
            // removes B, C is left out and also removed, and D and E are added.
            await layers.AddUpdateGeometry(Request(layerId, "all",
                Feature($$"""{"_DbId":{{a}},"DBB1_text_1DBBname":"A2","note":"##UNDEFINED##"}""", a),
                Feature($$"""{"_DbId":{{before[1]}},"_Deleted":true}"""),
                Feature("""{"name":"D"}"""), Feature("""{"name":"E"}""")));

            int[] after = GeometryIds(host);
            Assert.Equal(a, after[0]);
            Assert.Equal(3, after.Length);
            Assert.DoesNotContain(before[1], after);
            Assert.DoesNotContain(before[2], after);
            var values = Values(host, a);
            Assert.Equal((nameRow, "A2", "kept"), (values["name"].Id, values["name"].StringValue, values["note"].StringValue));
            Assert.Equal(new[] { "D", "E" }, after.Skip(1).Select(id => Values(host, id)["name"].StringValue));
            // No field value may remain for a removed geometry.
            Assert.False(host.Db.GeometriesExtraFieldsValues.Any(v => !after.Contains(v.GeometryId.Value)));
        }

        [Fact]
        public async Task AddUpdateOneGeometry_returns_the_id_of_the_geometry_it_added_or_updated()
        {
            using var host = new TestHost();
            await NewLayer(host, "Other");
            int layerId = await NewLayer(host, "Poles");
            var layers = host.Get<ILayersService>();

            int first = await layers.AddUpdateOneGeometry(Request(layerId, null, Feature("""{"name":"P1"}""")));
            int second = await layers.AddUpdateOneGeometry(Request(layerId, null, Feature("""{"name":"P2"}""")));
            Assert.Equal(new[] { first, second }, GeometryIds(host));

            // With operation "delete", the test expects the sent geometry to be updated in place
            // and the other one removed.
            int updated = await layers.AddUpdateOneGeometry(Request(layerId, "delete", Feature($$"""{"_DbId":{{first}},"name":"P1b"}""", first)));
            Assert.Equal(first, updated);
            Assert.Equal(new[] { first }, GeometryIds(host));
            Assert.Equal("P1b", Values(host, first)["name"].StringValue);
        }

        [Fact]
        public async Task GetGeojsonFile_reads_a_layer_from_the_database_with_field_keys_and_labels()
        {
            using var host = new TestHost();
            int layerId = await NewLayer(host, "Parcels");
            var layers = host.Get<ILayersService>();
            await layers.AddUpdateGeometry(Request(layerId, "all", Feature("""{"area":12.5}""")));
            var area = host.Db.GeometriesExtraFieldsValues.Single();

            // A "layerID<id>" URL with no text makes the layer load from the database.
            var geojson = layers.GetGeojsonFile(0, "layerID" + layerId, null);

            var feature = Assert.Single(geojson.Features);
            var props = (IDictionary<string, object>)feature.Properties;
            Assert.Equal((layerId, area.GeometryId.Value, "Point"), ((int)geojson.LayerId, feature.DbId, feature.Geometry.Type));
            // The value key has the form DBB{fieldId}_{type}_{valueId}DBB{name}. Layer name, type
            // and category are added to the properties.
            Assert.Equal(new object[] { area.GeometryId, layerId, 12.5m, "Parcels", "Vector", "General" },
                new[] { "_DbId", "_LayerId", $"DBB{area.ExtraFieldId}_number_{area.Id}DBBarea", "VectorName", "VectorType", "VectorCategory" }.Select(k => props[k]));
        }

        [Fact]
        public async Task GetGeojsonFile_reads_given_text_with_rounded_areas_and_stored_file_values()
        {
            using var host = new TestHost();
            int layerId = await NewLayer(host, "Cadastre", vectorUrl: "files/cadastre.geojson");
            var layers = host.Get<ILayersService>();
            // _FileGeometryId "7" links the stored owner value to the file feature whose OBJECTID
            // is 7.
            await layers.AddUpdateGeometry(Request(layerId, "all", Feature("""{"_FileGeometryId":"7","owner":"Ion"}""")));
            var owner = host.Db.GeometriesExtraFieldsValues.Single();

            var geojson = layers.GetGeojsonFile(0, "files/cadastre.geojson", Text(0, null,
                Feature("""{"OBJECTID":7,"AREA_VALUE":123.456}"""), Feature("""{"OBJECTID":8,"AREA_VALUE":10}""")));

            var stored = (IDictionary<string, object>)geojson.Features[0].Properties;
            // AREA_VALUE 123.456 comes back rounded to two decimals as 123.46.
            Assert.Equal(123.46m, ((JValue)stored["AREA_VALUE"]).Value);
            Assert.Equal(("Ion", "Cadastre"), (stored[$"DBB{owner.ExtraFieldId}_text_{owner.Id}DBBowner"], stored["VectorName"]));
            // A feature without stored values keeps JObject properties but still gets the layer
            // name and category.
            var plain = (JObject)geojson.Features[1].Properties;
            Assert.Equal(("Cadastre", "General"), ((string)plain["VectorName"], (string)plain["VectorCategory"]));
            Assert.Equal(layerId, geojson.LayerId);
            // An unknown or empty URL still returns the features of the given text.
            foreach (string unknownUrl in new[] { "files/other.geojson", "" })
                Assert.Single(layers.GetGeojsonFile(0, unknownUrl, Text(0, null, Feature("""{"name":"x"}"""))).Features);
        }

        [Fact]
        public async Task GetGeometrysByProps_finds_geometries_by_text_number_date_and_checkbox_values()
        {
            using var host = new TestHost();
            int layerId = await NewLayer(host, "Trees");
            var layers = host.Get<ILayersService>();
            await layers.AddUpdateGeometry(Request(layerId, "all",
                Feature("""{"name":"Oak","height":12.5,"protected":true,"planted":"2020-04-01T08:30:00"}"""),
                Feature("""{"name":"Pine","height":7,"protected":false}""")));
            int[] ids = GeometryIds(host);
            async Task<int[]> Find(string key, string value) =>
                (await layers.GetGeometrysByProps(layerId, new Dictionary<string, string> { [key] = value })).Select(g => g.Id).ToArray();

            // Field keys and text values match regardless of case ("NAME", "oak").
            Assert.Equal(new[] { ids[0] }, await Find("NAME", "oak"));
            Assert.Equal(new[] { ids[0] }, await Find("height", "12.5"));
            // Date values are searched in space-separated date and time form.
            Assert.Equal(new[] { ids[0] }, await Find("planted", "2020-04-01 08:30:00"));
            Assert.Equal(new[] { ids[0] }, await Find("protected", "true"));
            Assert.Equal(new[] { ids[1] }, await Find("protected", "False"));
            Assert.Empty(await Find("name", "elm"));
            // Searching an unknown field gives an empty result rather than an error.
            Assert.Empty(await Find("colour", "oak"));

            var nameField = new ExtraFieldDTO(host.Db.ExtraFields.Single(f => f.Name == "name"));
            // The existing "name" field is attached to a second layer with its DTO id negated. An
            // "Oak" stored there must not appear in the Trees search, so the search is bound to
            // layerId.
            nameField.Id = -nameField.Id;
            var shrubs = await layers.CreateAsync(new LayerDTO { Name = "Shrubs", UnitId = 0, LayersExtraFields = new() { new LayersExtraFieldDTO { UnitId = 0, ExtraField = nameField } } });
            await layers.AddUpdateGeometry(Request(shrubs.Id.Value, "all", Feature("""{"name":"Oak"}""")));
            Assert.Equal(new[] { ids[0] }, await Find("name", "oak"));
        }

        [Fact]
        public async Task Field_values_of_a_unit_are_listed_and_paged()
        {
            using var host = new TestHost();
            var values = host.Get<IGeometriesExtraFieldsValuesService>();
            // Values of units 0 and 9 are interleaved. Lists for unit 0 must drop unit 9 and keep
            // creation order.
            foreach (var (unit, text) in new[] { (0, "a"), (9, "x"), (0, "b"), (0, "c") })
                await values.CreateAsync(new GeometriesExtraFieldsValueDTO { UnitId = unit, StringValue = text });

            Assert.Equal(new[] { "a", "b", "c" }, (await values.GetAllByUnitIdAsync(0)).Select(v => v.StringValue));
            // The second argument acts as an offset: 0 with size 2 gives a and b, and 2 gives c.
            Assert.Equal(new[] { "a", "b" }, (await values.GetPageByUnitIdAsync(0, 0, 2)).Select(v => v.StringValue));
            Assert.Equal(new[] { "c" }, (await values.GetPageByUnitIdAsync(0, 2, 2)).Select(v => v.StringValue));
        }

        [Fact]
        public void Point_and_polygon_converters_read_back_what_they_write()
        {
            var factory = new NetTopologySuite.Geometries.GeometryFactory();
            var point = CyvaVia.Models.Point.Create(new NetTopologySuite.Geometries.Coordinate(24.15, 45.79), factory);
            // EqualsExact compares coordinates without tolerance, so the converter must write and
            // read them unchanged.
            Assert.True(point.EqualsExact(JsonConvert.DeserializeObject<CyvaVia.Models.Point>(JsonConvert.SerializeObject(point))));

            // Builds a closed square ring of five coordinates whose last point repeats the first.
            // Ring(2, 4) is a hole inside the Ring(0, 10) shell.
            NetTopologySuite.Geometries.LinearRing Ring(double min, double max) => new(new[] { (min, min), (max, min), (max, max), (min, max), (min, min) }
                .Select(c => new NetTopologySuite.Geometries.Coordinate(c.Item1, c.Item2)).ToArray());
            var polygon = CyvaVia.Models.Polygon.Create(Ring(0, 10), new[] { Ring(2, 4) }, factory);
            Assert.True(polygon.EqualsExact(JsonConvert.DeserializeObject<CyvaVia.Models.Polygon>(JsonConvert.SerializeObject(polygon))));
        }
    }
}
