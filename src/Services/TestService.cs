/*
 * Forwards the layer-data check to the injected test repository and returns its task directly.
 */
using System.Threading.Tasks;
using CyvaVia.Interfaces.Repositories;
using CyvaVia.Interfaces.Services;

namespace CyvaVia.Services
{
    public class TestService : ITestService
    {
        private readonly ITestRepository _testRepository;
        public TestService(ITestRepository testRepository)
        {
            _testRepository=testRepository;
        }
        /// <summary>
        /// The repository's task is returned without async/await, so no extra state machine is
        /// created. Any exception the repository throws before it returns a task reaches the caller
        /// synchronously.
        /// </summary>
        public Task<bool> HasDataInLayersAsync()
        {
            return _testRepository.HasDataInLayersAsync();
        }
    }
}
