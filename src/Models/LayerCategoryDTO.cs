/*
 * Maps a LayerCategory entity to its id, name and optional unit id.
 */
using SELVOLIO_Backend_v2_DB.Models.ContextGeneral;

namespace CyvaVia.Models
{
    public class LayerCategoryDTO
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int? UnitId { get; set; }

        public LayerCategoryDTO()
        {

        }

        /// <summary>
        /// A null category gives Id 0 and leaves Name and UnitId null.
        /// </summary>
        public LayerCategoryDTO(LayerCategory layerCategory)
        {
            Id = layerCategory?.Id ?? 0;
            Name = layerCategory?.Name;
            UnitId = layerCategory?.UnitId;
        }
    }
}
