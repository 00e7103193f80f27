/*
 * Declares one check that reports, as a bool, whether layers hold data.
 */
using System.Threading.Tasks;

namespace CyvaVia.Interfaces.Repositories
{
    public interface ITestRepository
    {
        Task<bool> HasDataInLayersAsync();
    }
}
