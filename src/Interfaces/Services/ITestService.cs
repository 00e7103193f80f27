/*
 * Declares a single async check that answers true or false.
 */
using System.Threading.Tasks;

namespace CyvaVia.Interfaces.Services
{
    public interface ITestService
    {
        Task<bool> HasDataInLayersAsync();
    }
}
