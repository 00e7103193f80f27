namespace CyvaVia.Interfaces.Services
{
    /// <summary>
    /// The geometries service contract; it declares no members.
    /// </summary>
    public interface ITNTGISGeometriesService
    {
    }
}
