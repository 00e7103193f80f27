/*
 * Tests the project service and repository: creating projects with layer links, reading them back,
 * replacing links on update, deleting, public-mode filtering, adding and removing single layers,
 * and changing visibility. AddLayer inserts layers straight into host.Db for unit 1, matching the
 * unit that Project uses. Project refers to layers by id only. Links reads the stored
 * ProjectsLayers rows without tracking, so each assertion sees what the database holds rather than
 * entities the context still tracks.
 */
using CyvaVia.Interfaces.Repositories;
using CyvaVia.Interfaces.Services;
using CyvaVia.Models;
using Microsoft.EntityFrameworkCore;
using SELVOLIO_Backend_v2_DB.Models.ContextGeneral;
using Xunit;

namespace CyvaVia.Tests
{
    public class ProjectsTests
    {
        private static int AddLayer(TestHost host, int unitId = 1, bool isPublic = false)
        {
            var layer = new Layer { Name = "layer", UnitId = unitId, IsPublic = isPublic };
            host.Db.Layers.Add(layer);
            host.Db.SaveChanges();
            return layer.Id;
        }

        /// <summary>
        /// Each tuple is (layer id, LayerOrder, IsVisibleByDefault) for one link of a unit-1
        /// project named "map".
        /// </summary>
        private static ProjectDTO Project(params (int Layer, int Order, bool Visible)[] links) => new ProjectDTO
        {
            Name = "map",
            UnitId = 1,
            ProjectLayers = links.Select(l => new ProjectLayerDTO { Layer = new LayerDTO { Id = l.Layer }, LayerOrder = l.Order, IsVisibleByDefault = l.Visible }).ToList()
        };

        /// <summary>
        /// AsNoTracking forces a fresh database read. The tuple is built in memory after
        /// AsEnumerable, with rows ordered by layer id.
        /// </summary>
        private static List<(int Layer, int? Order, bool? Visible)> Links(TestHost host, int projectId) =>
            host.Db.ProjectsLayers.AsNoTracking().Where(x => x.ProjectId == projectId).OrderBy(x => x.LayerId)
                .AsEnumerable().Select(x => (x.LayerId, x.LayerOrder, x.IsVisibleByDefault)).ToList();

        [Fact]
        public async Task Projects_of_a_unit_start_with_the_seeded_default_project()
        {
            using var host = new TestHost();
            var s = host.Get<IProjectsService>();
            // Unit 5 has no projects of its own, yet its list holds exactly one default project.
            Assert.True(Assert.Single(await s.GetAllByUnitIdAsync(5)).IsDefault);
            // A second call still returns one project, so reading the list does not add another
            // default.
            Assert.Single(await s.GetAllByUnitIdAsync(5));
        }

        [Fact]
        public async Task Created_project_is_read_back_with_its_layers_in_order()
        {
            using var host = new TestHost();
            int a = AddLayer(host), b = AddLayer(host);
            var s = host.Get<IProjectsService>();
            // b is given first with order 2 and a with order 1, both marked not visible.
            int id = (await s.CreateAsync(Project((b, 2, false), (a, 1, false)))).Id;
            // Detaches tracked entities so the read below loads everything from the database.
            host.Db.ChangeTracker.Clear();

            var project = await s.GetByIdAsync(id);
            Assert.Equal("map", project.Name);
            // Layers come back sorted by LayerOrder, so a comes before b.
            Assert.Equal(new int?[] { a, b }, project.Layers.Select(x => x.Id));
            // The test expects every layer to read as visible, even though both were created with
            // false.
            Assert.All(project.Layers, x => Assert.True(x.IsVisibleByDefault));
            Assert.Equal(new int?[] { a, b }, (await s.GetProjectLayersAsync(id)).Select(x => x.Layer.Id));

            // An unknown project id yields a project with Id 0 and an empty layer list, not an
            // exception.
            Assert.Equal(0, (await s.GetByIdAsync(id + 100)).Id);
            Assert.Empty(await s.GetProjectLayersAsync(id + 100));
        }

        [Fact]
        public async Task Update_keeps_order_and_visibility_and_adds_and_drops_links()
        {
            using var host = new TestHost();
            int a = AddLayer(host), b = AddLayer(host), c = AddLayer(host);
            var s = host.Get<IProjectsService>();
            int id = (await s.CreateAsync(Project((a, 1, true), (b, 2, true)))).Id;

            // b stays with a new order and visibility, c is added, and a is left out so its link
            // must go.
            var update = Project((b, 1, false), (c, 2, true));
            update.Id = id;
            update.Name = "renamed";
            update.ShowSearch = true;
            await s.UpdateAsync(update);
            Assert.Equal(new (int, int?, bool?)[] { (b, 1, false), (c, 2, true) }, Links(host, id));
            var stored = host.Db.Projects.AsNoTracking().Single(x => x.Id == id);
            Assert.Equal(("renamed", true), (stored.Name, stored.ShowSearch));

            // Updating with no links removes all of the project's links.
            update.ProjectLayers.Clear();
            await s.UpdateAsync(update);
            Assert.Empty(Links(host, id));
        }

        [Fact]
        public async Task Delete_removes_the_project_and_its_links_but_not_its_layers()
        {
            using var host = new TestHost();
            int a = AddLayer(host);
            var s = host.Get<IProjectsService>();
            int id = (await s.CreateAsync(Project((a, 1, true)))).Id;

            await s.DeleteAsync(id);
            Assert.False(host.Db.Projects.Any(x => x.Id == id));
            Assert.Empty(Links(host, id));
            // Only the links are deleted. The layer row survives.
            Assert.True(host.Db.Layers.Any(x => x.Id == a));
            await Assert.ThrowsAnyAsync<Exception>(() => s.DeleteAsync(id));
        }

        [Fact]
        public async Task Public_mode_shows_only_public_layers_of_a_public_project()
        {
            using var host = new TestHost();
            int open = AddLayer(host, isPublic: true), closed = AddLayer(host);
            var s = host.Get<IProjectsService>();
            int publicId = (await s.CreateAsync(Project((open, 1, true), (closed, 2, true)))).Id;
            int privateId = (await s.CreateAsync(Project((open, 1, true)))).Id;
            // Marks only the first project public, directly in the database.
            host.Db.Projects.Single(x => x.Id == publicId).IsPublic = true;
            host.Db.SaveChanges();

            s.IsPublicMode = true;
            // In public mode a public project lists only its public layers, and a private project
            // reads back with Id 0.
            Assert.Equal(new int?[] { open }, (await s.GetByIdAsync(publicId)).Layers.Select(x => x.Id));
            Assert.Equal(0, (await s.GetByIdAsync(privateId)).Id);
        }

        [Fact]
        public async Task Add_layer_links_a_layer_of_the_projects_unit_once()
        {
            using var host = new TestHost();
            int a = AddLayer(host), other = AddLayer(host, unitId: 2);
            var s = host.Get<IProjectsService>();
            int id = (await s.CreateAsync(Project())).Id;

            Assert.Equal(new int?[] { a }, (await s.AddLayerAsync(id, a)).Layers.Select(x => x.Id));
            // Adding the same layer again must not create a second link.
            await s.AddLayerAsync(id, a);
            // A link added this way has no order and is not visible by default.
            Assert.Equal(new (int, int?, bool?)[] { (a, null, false) }, Links(host, id));
            // A layer from unit 2 cannot join a unit-1 project. The call throws and no link is
            // added.
            await Assert.ThrowsAnyAsync<Exception>(() => s.AddLayerAsync(id, other));
            Assert.Single(Links(host, id));
        }

        [Fact]
        public async Task Remove_layer_and_remove_all_layers_drop_links_only()
        {
            using var host = new TestHost();
            int a = AddLayer(host), b = AddLayer(host), c = AddLayer(host);
            var s = host.Get<IProjectsService>();
            int id = (await s.CreateAsync(Project((a, 1, true), (b, 2, true), (c, 3, true)))).Id;

            await s.RemoveLayerAsync(id, a);
            Assert.Equal(new[] { b, c }, Links(host, id).Select(x => x.Layer));

            // Detaches every tracked entity, so RemoveAllLayersAsync starts with nothing already
            // loaded from the earlier steps.
            host.Db.ChangeTracker.Clear();
            await s.RemoveAllLayersAsync(id);
            Assert.Empty(Links(host, id));
            // All three layers still exist after every link is gone.
            Assert.Equal(3, host.Db.Layers.Count());
        }

        [Fact]
        public async Task Repository_updates_one_or_all_layer_visibilities()
        {
            using var host = new TestHost();
            int a = AddLayer(host), b = AddLayer(host);
            int id = (await host.Get<IProjectsService>().CreateAsync(Project((a, 1, true), (b, 2, true)))).Id;
            var repository = host.Get<IProjectsRepository>();

            // The repository call changes only layer a's link and leaves b visible.
            await repository.UpdateLayerVisibilityAsync(id, a, false);
            Assert.Equal(new bool?[] { false, true }, Links(host, id).Select(x => x.Visible));

            await repository.UpdateAllLayersVisibilityAsync(id, false);
            Assert.Equal(new bool?[] { false, false }, Links(host, id).Select(x => x.Visible));
        }
    }
}
