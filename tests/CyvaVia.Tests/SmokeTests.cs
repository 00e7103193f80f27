using CyvaVia.Interfaces.Services;
using Xunit;

namespace CyvaVia.Tests
{
    public class SmokeTests
    {
        [Fact]
        public async Task Projects_of_a_unit_start_with_the_seeded_default_project()
        {
            using var host = new TestHost();
            var projects = (await host.Get<IProjectsService>().GetAllByUnitIdAsync(5)).ToList();
            Assert.Single(projects);
            Assert.True(projects[0].IsDefault);
        }
    }
}
