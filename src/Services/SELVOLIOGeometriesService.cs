/*
 * Implements ITNTGISGeometriesService with only an empty parameterless constructor and no members
 * of its own.
 */
using CyvaVia.Interfaces.Services;

namespace CyvaVia.Services
{
    public class SELVOLIOGeometriesService : ITNTGISGeometriesService
    {
        public SELVOLIOGeometriesService()
        {
        }
    }
}
