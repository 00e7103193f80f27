/*
 * Tests the layer and extra-field services by calling them through a TestHost and checking the
 * results against direct queries on host.Db. Every test builds its own host in a using block, so
 * no data carries over between tests. Unit 0 is the unit under test, and rows for unit 9 are there
 * only to prove that unit filtering works. The tests rely on the seeded "Vector" layer type, the
 * unit-0 "General" category, the "text" extra-field type and the single seeded project. Request
 * and Feature come from the static import of GeometriesTests.
 */
using CyvaVia.Interfaces.Repositories;
using CyvaVia.Interfaces.Services;
using CyvaVia.Models;
using SELVOLIO_Backend_v2_DB.Models.ContextGeneral;
using Xunit;
using static CyvaVia.Tests.GeometriesTests;

namespace CyvaVia.Tests
{
    public class LayersTests
    {
        /// <summary>
        /// Internal so other test classes can create layers. The category is always the unit-0
        /// "General" one, even when unitId is 9. Each Single call throws if the seed does not hold
        /// exactly one match.
        /// </summary>
        internal static async Task<int> NewLayer(TestHost host, string name, int unitId = 0, string vectorUrl = null)
        {
            var layer = await host.Get<ILayersService>().CreateAsync(new LayerDTO
            {
                Name = name,
                UnitId = unitId,
                VectorUrl = vectorUrl,
                TypeId = host.Db.LayerTypes.Single(t => t.Name == "Vector").Id,
                CategoryId = host.Db.LayerCategories.Single(c => c.UnitId == 0 && c.Name == "General").Id
            });
            // Id is nullable on LayerDTO. Value throws if the service returned a layer without an
            // id.
            return layer.Id.Value;
        }

        private static int TextType(TestHost host) => host.Db.ExtraFieldTypes.Single(t => t.DataType == "text").Id;

        /// <summary>
        /// A negative id makes the DTO point at an existing field, as the creation test does with
        /// -owner.Id. An id of 0 means a brand-new field.
        /// </summary>
        private static ExtraFieldDTO Field(string name, int typeId, int id = 0) =>
            new() { Id = id, UnitId = 0, Name = name, TypeId = typeId, IsRequired = false, IsQueryable = true };

        /// <summary>
        /// A non-zero id targets an existing layer link. The update test passes a null field with a
        /// link id so that only the default value changes.
        /// </summary>
        private static LayersExtraFieldDTO Link(ExtraFieldDTO field, string defaultValue = null, int id = 0) =>
            new() { Id = id, UnitId = 0, ExtraField = field, DefaultValue = defaultValue };

        [Fact]
        public async Task CreateAsync_links_new_reused_and_changed_extra_fields()
        {
            using var host = new TestHost();
            var fields = host.Get<IExtraFieldsService>();
            var layers = host.Get<ILayersService>();
            int text = TextType(host);
            // Created before the layer, so "owner" comes first in the unit's field list checked at
            // the end.
            var owner = await fields.CreateAsync(Field("owner", text));

            var created = await layers.CreateAsync(new LayerDTO
            {
                Name = "Parcels",
                UnitId = 0,
                LayersExtraFields = new() { Link(Field("depth", text), "5"), Link(Field("owner", text, -owner.Id)), Link(Field("holder", text, -owner.Id)) }
            });

            // Ordering by link id gives creation order, so links[1] is the "owner" link.
            var links = (await layers.GetByIdAsync(created.Id.Value)).LayersExtraFields.OrderBy(l => l.Id).ToList();
            Assert.Equal(new[] { ("depth", "5"), ("owner", null), ("holder", null) }, links.Select(l => (l.ExtraField.Name, l.DefaultValue)));
            Assert.Equal(owner.Id, links[1].ExtraFieldId);
            // "owner" appears once, which shows it was reused and not renamed. "depth" and
            // "holder" follow in link order as new unit-0 fields.
            Assert.Equal(new[] { "owner", "depth", "holder" }, (await fields.GetAllByUnitIdAsync(0)).Select(f => f.Name));
        }

        [Fact]
        public async Task UpdateAsync_sets_link_defaults_adds_links_and_drops_those_left_out()
        {
            using var host = new TestHost();
            var layers = host.Get<ILayersService>();
            int text = TextType(host);
            var created = await layers.CreateAsync(new LayerDTO { Name = "Parcels", UnitId = 0, LayersExtraFields = new() { Link(Field("a", text)), Link(Field("b", text)) } });
            var layer = await layers.GetByIdAsync(created.Id.Value);

            layer.Name = "Lots";
            // This keeps link "a" by its id and sets its default to "x". It adds "c" as a new
            // field and link, and leaves out "b", which should then be dropped.
            layer.LayersExtraFields = new() { Link(null, "x", layer.LayersExtraFields.Single(l => l.ExtraField.Name == "a").Id), Link(Field("c", text)) };
            await layers.UpdateAsync(layer);
            var updated = await layers.GetByIdAsync(layer.Id.Value);
            Assert.Equal("Lots", updated.Name);
            Assert.Equal(new[] { ("a", "x"), ("c", null) }, updated.LayersExtraFields.OrderBy(l => l.Id).Select(l => (l.ExtraField.Name, l.DefaultValue)));

            // An empty list removes every link. GetByIdAsync then reports LayersExtraFields as
            // null, not as an empty list.
            layer.LayersExtraFields = new();
            await layers.UpdateAsync(layer);
            Assert.Null((await layers.GetByIdAsync(layer.Id.Value)).LayersExtraFields);
        }

        [Fact]
        public async Task DeleteAsync_removes_the_layer_with_its_geometries_values_and_links()
        {
            using var host = new TestHost();
            var layers = host.Get<ILayersService>();
            int layerId = await NewLayer(host, "Parcels");
            // Adds one geometry to the layer. The Single on the next line depends on it being the
            // only geometry in the database.
            await layers.AddUpdateGeometry(Request(layerId, "all", Feature("""{"name":"A"}""")));
            // This value has no ExtraFieldId, so deleting the layer must remove values reached
            // through the geometry alone.
            await host.Get<IGeometriesExtraFieldsValuesService>().CreateAsync(new GeometriesExtraFieldsValueDTO { UnitId = 0, GeometryId = host.Db.GisGeometries.Single().Id, StringValue = "loose" });
            // Links the layer to the seeded project so the delete must also clear ProjectsLayers
            // rows.
            host.Db.ProjectsLayers.Add(new ProjectsLayer { ProjectId = host.Db.Projects.Single().Id, LayerId = layerId });
            host.Db.SaveChanges();

            await layers.DeleteAsync(layerId);

            Assert.Empty(host.Db.Layers);
            Assert.Empty(host.Db.FeaturesCollections);
            Assert.Empty(host.Db.GisGeometries);
            Assert.Empty(host.Db.GeometriesExtraFieldsValues);
            Assert.Empty(host.Db.LayersExtraFields);
            Assert.Empty(host.Db.ProjectsLayers);
            // Deleting an id that no longer exists is expected to throw rather than do nothing.
            await Assert.ThrowsAnyAsync<Exception>(() => layers.DeleteAsync(layerId));
        }

        [Fact]
        public async Task Layers_are_found_by_id_vector_url_and_title_in_their_unit()
        {
            using var host = new TestHost();
            var layers = host.Get<ILayersService>();
            // A same-named layer in unit 9, so the title lookup below has to filter by unit.
            await NewLayer(host, "Parcels", 9);
            int id = await NewLayer(host, "Parcels", 0, "https://tiles.example/Parcels.geojson");

            var byId = await layers.GetByIdAsync(id);
            Assert.Equal(("Parcels", "Vector", "General"), (byId.Name, byId.Type.Name, byId.Category.Name));
            // The layer was created without zoom values, so 6 and 24 are the defaults the service
            // fills in.
            Assert.Equal((6, 24), (byId.MinZoom, byId.MaxZoom));
            var centered = await layers.CreateAsync(new LayerDTO { Name = "Centered", UnitId = 0, LocationCenter = new[] { 24.15, 45.79 } });
            Assert.Equal(new[] { 24.15, 45.79 }, (await layers.GetByIdAsync(centered.Id.Value)).LocationCenter);
            // Writes an empty string straight to the entity, which GetByIdAsync must read back as
            // a null LocationCenter.
            host.Db.Layers.Find(centered.Id).LocationCenter = "";
            host.Db.SaveChanges();
            Assert.Null((await layers.GetByIdAsync(centered.Id.Value)).LocationCenter);
            // The URL given differs from the stored one only in letter case, so the lookup ignores
            // case.
            Assert.Equal(id, (await layers.GetByVectorUrlAsync("https://tiles.example/parcels.geojson")).Id);
            // "PARCELS" matches "Parcels" in unit 0 only. A miss returns a DTO whose Id is null,
            // not a null object.
            Assert.Equal(id, layers.GetLayerIdByTitle("PARCELS", 0).Id);
            Assert.Null(layers.GetLayerIdByTitle("Roads", 0).Id);
            Assert.Null((await layers.GetByIdAsync(999)).Id);
        }

        [Fact]
        public async Task Public_mode_hides_layers_not_marked_public()
        {
            using var host = new TestHost();
            var layers = host.Get<ILayersService>();
            int shown = await NewLayer(host, "Public", 0, "pub");
            int hidden = await NewLayer(host, "Private", 0, "priv");
            host.Db.Layers.Find(shown).IsPublic = true;
            host.Db.SaveChanges();

            // IsPublicMode is a settable flag on the service instance. While it is on, a
            // non-public layer is hidden both by id and by vector URL, and comes back as a DTO
            // with a null Id.
            layers.IsPublicMode = true;
            Assert.Equal(new int?[] { shown, shown, null, null }, new[]
            {
                await layers.GetByIdAsync(shown), await layers.GetByVectorUrlAsync("pub"),
                await layers.GetByIdAsync(hidden), await layers.GetByVectorUrlAsync("priv")
            }.Select(l => l.Id));
            layers.IsPublicMode = false;
            Assert.Equal(hidden, (await layers.GetByIdAsync(hidden)).Id);
        }

        [Fact]
        public async Task Layers_of_a_unit_are_listed_and_paged_newest_first()
        {
            using var host = new TestHost();
            var layers = host.Get<ILayersService>();
            int a = await NewLayer(host, "A"), b = await NewLayer(host, "B"), c = await NewLayer(host, "C");
            await NewLayer(host, "Other", 9);

            // The listing is newest first, so ids come back as c, b, a, and the unit-9 layer is
            // left out.
            Assert.Equal(new int?[] { c, b, a }, (await layers.GetAllByUnitIdAsync(0)).Select(l => l.Id));
            Assert.Equal(new int?[] { c, b }, (await layers.GetPageByUnitIdAsync(0, 0, 2)).Select(l => l.Id));
            // The second argument is a row offset, not a page number. Offset 2 with size 2 skips c
            // and b and leaves only a.
            Assert.Equal(new int?[] { a }, (await layers.GetPageByUnitIdAsync(0, 2, 2)).Select(l => l.Id));
        }

        [Fact]
        public async Task Layers_not_in_a_project_are_the_units_other_layers()
        {
            using var host = new TestHost();
            var layers = host.Get<ILayersService>();
            int a = await NewLayer(host, "A"), b = await NewLayer(host, "B"), c = await NewLayer(host, "C");
            await NewLayer(host, "Other", 9);
            int project = host.Db.Projects.Single().Id;
            host.Db.ProjectsLayers.Add(new ProjectsLayer { ProjectId = project, LayerId = b });
            host.Db.SaveChanges();

            // Only b is in the project, so a and c remain. The expected order here is ascending,
            // unlike the newest-first listing.
            Assert.Equal(new int?[] { a, c }, (await layers.GetLayersUnallocatedToProjectAsync(project, 0)).Select(l => l.Id));
            // A project id with no links leaves all three unit-0 layers, in newest-first order.
            Assert.Equal(new int?[] { c, b, a }, (await layers.GetLayersUnallocatedToProjectAsync(project + 1, 0)).Select(l => l.Id));
        }

        [Fact]
        public async Task Extra_fields_of_a_unit_are_created_read_updated_paged_and_deleted()
        {
            using var host = new TestHost();
            var fields = host.Get<IExtraFieldsService>();
            int text = TextType(host);
            var a = await fields.CreateAsync(Field("a", text));
            var b = await fields.CreateAsync(Field("b", text));
            await fields.CreateAsync(Field("c", text));
            // A unit-9 field with no type, which must not show up in any unit-0 listing.
            await fields.CreateAsync(new ExtraFieldDTO { UnitId = 9, Name = "other" });

            b.Name = "b2";
            await fields.UpdateAsync(b);
            var read = await fields.GetByIdAsync(b.Id);
            Assert.Equal(("b2", "text"), (read.Name, read.Type.DataType));
            var repository = host.Get<IExtraFieldsRepository>();
            // The repository pages in creation order with an offset and a size: (0, 2) gives a and
            // b2, and (2, 2) gives c.
            Assert.Equal(new[] { "a", "b2" }, (await repository.GetAllByUnitIdAsync(0, 0, 2)).Select(f => f.Name));
            Assert.Equal(new[] { "c" }, (await repository.GetAllByUnitIdAsync(0, 2, 2)).Select(f => f.Name));

            await fields.DeleteAsync(a.Id);
            Assert.Equal(new[] { "b2", "c" }, (await fields.GetAllByUnitIdAsync(0)).Select(f => f.Name));
            // A deleted field reads back as null. Layers instead return a DTO with a null Id.
            Assert.Null(await fields.GetByIdAsync(a.Id));
            await Assert.ThrowsAnyAsync<Exception>(() => fields.DeleteAsync(a.Id));
        }

        [Fact]
        public async Task Unallocated_fields_are_the_units_fields_not_on_the_layer_each_once()
        {
            using var host = new TestHost();
            var fields = host.Get<IExtraFieldsService>();
            int text = TextType(host);
            var ids = new Dictionary<string, int>();
            foreach (string name in new[] { "onA", "onAB", "onBC", "unused" })
                ids[name] = (await fields.CreateAsync(Field(name, text))).Id;
            await fields.CreateAsync(new ExtraFieldDTO { UnitId = 9, Name = "other" });
            int a = await NewLayer(host, "A"), b = await NewLayer(host, "B"), c = await NewLayer(host, "C");
            // Links are written straight to the table so that "onAB" and "onBC" each sit on two
            // layers.
            foreach (var (layer, field) in new[] { (a, "onA"), (a, "onAB"), (b, "onAB"), (b, "onBC"), (c, "onBC") })
                host.Db.LayersExtraFields.Add(new LayersExtraField { UnitId = 0, LayerId = layer, ExtraFieldId = ids[field] });
            host.Db.SaveChanges();

            Assert.Equal(new[] { "onA", "onAB" }, (await fields.GetLayerFieldsAsync(0, a)).Select(f => f.Name).Order());
            // "onBC" is on layers b and c but not on a, and must still appear only once. "unused"
            // is on no layer. Order() sorts the names because the service's order is not asserted.
            Assert.Equal(new[] { "onBC", "unused" }, (await fields.GetUnallocatedExtraFieldsAsync(0, a)).Select(f => f.Name).Order());
        }
    }
}
