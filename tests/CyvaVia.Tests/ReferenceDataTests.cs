/*
 * Tests the create, read, update, list and delete services for lookup tables, along with the
 * seeding behaviour. RoundTrip drives any of these services through a full cycle using dynamic
 * access to Name and Id, so one helper covers DTO types that share no base type. Tests built with
 * TestHost(seed: false) start from an empty database. They check what list calls and
 * IGISV2DataInit add, and that the seeding secret gates initialisation. The remaining tests cover
 * paging of layer and extra-field types, extra-field values, and HasDataInLayersAsync.
 */
using CyvaVia.Interfaces.Services;
using CyvaVia.Models;
using CyvaVia.Services;
using SELVOLIO_Backend_v2_DB.Models.ContextGeneral;
using Xunit;

namespace CyvaVia.Tests
{
    public class ReferenceDataTests
    {
        /// <summary>
        /// The same DTO instance is renamed and passed to both create and update. unknownThrows
        /// decides the final check: after deletion, some services throw on GetById and others
        /// return a DTO with Id 0.
        /// </summary>
        private static async Task RoundTrip<T>(T dto, Func<T, Task<T>> create, Func<int, Task<T>> get, Func<T, Task<T>> update,
            Func<Task<IEnumerable<T>>> list, Func<int, Task> delete, bool unknownThrows)
        {
            // Name and Id are resolved at run time. A DTO without them fails with a binder
            // exception, not a compile error.
            dynamic d = dto;
            d.Name = "first";
            int id = ((dynamic)await create(dto)).Id;
            // A positive id shows the database assigned a key.
            Assert.True(id > 0);
            Assert.Equal("first", (string)((dynamic)await get(id)).Name);
            d.Name = "second";
            await update(dto);
            Assert.Equal("second", (string)((dynamic)await get(id)).Name);
            // list is a delegate so that unit-scoped services, like layer categories for unit 0,
            // fit the same helper.
            Assert.Contains(await list(), x => ((dynamic)x).Id == id);
            await delete(id);
            Assert.DoesNotContain(await list(), x => ((dynamic)x).Id == id);
            if (unknownThrows)
                await Assert.ThrowsAnyAsync<Exception>(() => get(id));
            else
                Assert.Equal(0, (int)((dynamic)await get(id)).Id);
        }

        [Fact]
        public async Task Geometry_layouts_round_trip()
        {
            using var host = new TestHost();
            var s = host.Get<IGeometryLayoutsService>();
            await RoundTrip(new GeometryLayoutDTO(), s.CreateAsync, s.GetByIdAsync, s.UpdateAsync, s.GetAllAsync, s.DeleteAsync, unknownThrows: true);
        }

        [Fact]
        public async Task Geometry_types_round_trip()
        {
            using var host = new TestHost();
            var s = host.Get<IGeometryTypesService>();
            await RoundTrip(new GeometryTypeDTO(), s.CreateAsync, s.GetByIdAsync, s.UpdateAsync, s.GetAllAsync, s.DeleteAsync, unknownThrows: true);
        }

        [Fact]
        public async Task Layer_categories_round_trip()
        {
            using var host = new TestHost();
            var s = host.Get<ILayerCategoriesService>();
            // Categories belong to a unit, so the DTO sets UnitId 0 and the list is scoped to unit
            // 0. Like vector formats, a deleted category reads back with Id 0 instead of throwing.
            await RoundTrip(new LayerCategoryDTO { UnitId = 0 }, s.CreateAsync, s.GetByIdAsync, s.UpdateAsync, () => s.GetAllByUnitIdAsync(0), s.DeleteAsync, unknownThrows: false);
        }

        [Fact]
        public async Task Layer_vector_formats_round_trip()
        {
            using var host = new TestHost();
            var s = host.Get<ILayerVectorFormatsService>();
            await RoundTrip(new LayerVectorFormatDTO(), s.CreateAsync, s.GetByIdAsync, s.UpdateAsync, s.GetAllAsync, s.DeleteAsync, unknownThrows: false);
        }

        [Fact]
        public async Task Platforms_round_trip()
        {
            using var host = new TestHost();
            var s = host.Get<IPlatformsService>();
            await RoundTrip(new PlatformDTO(), s.CreateAsync, s.GetByIdAsync, s.UpdateAsync, s.GetAllAsync, s.DeleteAsync, unknownThrows: true);
        }

        [Fact]
        public async Task Projections_round_trip()
        {
            using var host = new TestHost();
            var s = host.Get<IProjectionsService>();
            await RoundTrip(new ProjectionDTO(), s.CreateAsync, s.GetByIdAsync, s.UpdateAsync, s.GetAllAsync, s.DeleteAsync, unknownThrows: true);
        }

        [Fact]
        public async Task Project_types_round_trip()
        {
            using var host = new TestHost();
            var s = host.Get<IProjectTypesService>();
            await RoundTrip(new ProjectTypeDTO(), s.CreateAsync, s.GetByIdAsync, s.UpdateAsync, s.GetAllAsync, s.DeleteAsync, unknownThrows: true);
        }

        [Fact]
        public async Task List_calls_seed_an_empty_database()
        {
            // No seed data here, so the first list call is what creates the six geometry types in
            // the asserted order.
            using var host = new TestHost(seed: false);
            var geometryTypes = (await host.Get<IGeometryTypesService>().GetAllAsync()).Select(x => x.Name);
            Assert.Equal(new[] { "Point", "LineString", "Polygon", "MultiPoint", "MultiLineString", "MultiPolygon" }, geometryTypes);
            // "WithFeatures" is the vector format that a layer gets after a file upload.
            Assert.Contains("WithFeatures", (await host.Get<ILayerVectorFormatsService>().GetAllAsync()).Select(x => x.Name));

            var categories = host.Get<ILayerCategoriesService>();
            // Each unit gets its own pair of categories on first listing, stamped with that unit's
            // id.
            foreach (int unit in new[] { 7, 8 })
            {
                var list = (await categories.GetAllByUnitIdAsync(unit)).ToList();
                Assert.Equal(new[] { "General", "eTerra" }, list.Select(x => x.Name));
                Assert.All(list, x => Assert.Equal(unit, x.UnitId));
            }
        }

        [Fact]
        public async Task Layer_types_are_seeded_and_paged()
        {
            using var host = new TestHost(seed: false);
            var s = host.Get<ILayerTypesService>();
            // A size of 0 returns every type. Otherwise the first argument is a row offset: (1, 1)
            // gives the second type.
            Assert.Equal(new[] { "Vector", "GeometrySavingFile" }, (await s.GetLayerTypesAsync(0, 0)).Select(x => x.Name));
            Assert.Equal("Vector", Assert.Single(await s.GetLayerTypesAsync(0, 1)).Name);
            Assert.Equal("GeometrySavingFile", Assert.Single(await s.GetLayerTypesAsync(1, 1)).Name);
        }

        [Fact]
        public async Task Extra_field_types_are_listed_and_paged()
        {
            using var host = new TestHost();
            var s = host.Get<IExtraFieldTypesService>();
            var all = (await s.GetAllExtraFieldTypes(0, 0)).Select(x => x.DataType).ToList();
            Assert.Equal(new[] { "text", "textarea", "number", "date", "datetime-local", "checkbox" }, all);
            Assert.Equal(all.Take(2), (await s.GetAllExtraFieldTypes(0, 2)).Select(x => x.DataType));
            // Offset 2 with size 2 returns the third and fourth types, "number" and "date".
            Assert.Equal(all.Skip(2).Take(2), (await s.GetAllExtraFieldTypes(2, 2)).Select(x => x.DataType));
        }

        [Fact]
        public async Task Extra_field_values_round_trip()
        {
            using var host = new TestHost();
            // A unit-3 field with no type, used only as the value's ExtraField.
            var field = await host.Get<IExtraFieldsService>().CreateAsync(new ExtraFieldDTO { UnitId = 3, Name = "height" });
            var s = host.Get<IGeometriesExtraFieldsValuesService>();
            var value = await s.CreateAsync(new GeometriesExtraFieldsValueDTO { UnitId = 3, ExtraFieldId = field.Id, NumberValue = 1.5m });

            var read = await s.GetByIdAsync(value.Id);
            Assert.Equal((1.5m, "height"), (read.NumberValue, read.ExtraField.Name));

            value.NumberValue = 2.25m;
            await s.UpdateAsync(value);
            // Detaches tracked entities so the listing shows the stored 2.25, not an in-memory
            // copy.
            host.Db.ChangeTracker.Clear();
            Assert.Equal(2.25m, Assert.Single(await s.GetAllByUnitIdAsync(3)).NumberValue);

            await s.DeleteAsync(value.Id);
            Assert.Empty(await s.GetAllByUnitIdAsync(3));
            // A deleted value reads back as a DTO with Id 0.
            Assert.Equal(0, (await s.GetByIdAsync(value.Id)).Id);
        }

        [Fact]
        public void Data_init_seeds_only_with_the_configured_secret()
        {
            using var host = new TestHost(seed: false);
            var init = host.Get<IGISV2DataInit>();
            // A wrong key or a null key returns an empty log and seeds nothing.
            Assert.Empty(init.Init("another key"));
            Assert.Empty(init.Init(null));
            Assert.False(host.Db.GeometryTypes.Any() || host.Db.Projects.Any());

            // Only TestHost.Secret seeds, giving 6 geometry types, 2 layer types, layout 1 and one
            // default project.
            var log = init.Init(TestHost.Secret);
            Assert.NotEmpty(log);
            Assert.Equal(6, host.Db.GeometryTypes.Count());
            Assert.Equal(2, host.Db.LayerTypes.Count());
            Assert.True(host.Db.GeometryLayouts.Any(x => x.Id == 1));
            Assert.True(host.Db.Projects.Single().IsDefault);
            // A second run with the right key logs nothing, so seeding happens once.
            Assert.Empty(init.Init(TestHost.Secret));
        }

        [Fact]
        public async Task Has_data_in_layers_once_a_layer_exists()
        {
            using var host = new TestHost();
            var s = host.Get<ITestService>();
            // The seeded host has no layers, so the check starts false and turns true after one
            // row is added.
            Assert.False(await s.HasDataInLayersAsync());
            host.Db.Layers.Add(new Layer { Name = "roads", UnitId = 1 });
            host.Db.SaveChanges();
            Assert.True(await s.HasDataInLayersAsync());
        }
    }
}
