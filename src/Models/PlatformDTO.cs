/*
 * Maps a Platform entity to an id and a name; a null platform gives Id 0 and a null Name.
 */
using SELVOLIO_Backend_v2_DB.Models.ContextGeneral;

namespace CyvaVia.Models
{
    public class PlatformDTO
    {
        public int Id { get; set; }
        public string Name { get; set; }

        public PlatformDTO()
        {

        }

        public PlatformDTO(Platform platform)
        {
            Id = platform?.Id ?? 0;
            Name = platform?.Name;
        }
    }
}
