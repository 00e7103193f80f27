/*
 * Mirrors an ExtraFieldEntityType as Id and Name, either left empty by the parameterless
 * constructor or copied from the entity.
 */
using SELVOLIO_Backend_v2_DB.Models.ContextGeneral;

namespace CyvaVia.Models
{
    public class ExtraFieldEntityTypeDTO
    {
        public int Id { get; set; }
        public string? Name { get; set; }

        public ExtraFieldEntityTypeDTO()
        {
        }

        public ExtraFieldEntityTypeDTO(ExtraFieldEntityType extraFieldEntityType)
        {
            Id = extraFieldEntityType.Id;
            Name = extraFieldEntityType.Name;
        }
    }
}
