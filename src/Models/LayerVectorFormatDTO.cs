/*
 * Maps a LayerVectorFormat entity to an id and a name; a null entity gives Id 0 and a null Name.
 */
using SELVOLIO_Backend_v2_DB.Models.ContextGeneral;

namespace CyvaVia.Models
{
    public class LayerVectorFormatDTO
    {
        public int Id { get; set; }
        public string Name { get; set; }

        public LayerVectorFormatDTO()
        {

        }

        public LayerVectorFormatDTO(LayerVectorFormat layerVectorFormat)
        {
            Id = layerVectorFormat?.Id ?? 0;
            Name = layerVectorFormat?.Name;
        }
    }
}
