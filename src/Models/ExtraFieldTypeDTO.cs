/*
 * Mirrors an ExtraFieldType for transfer; the parameterless constructor gives empty strings and an
 * empty ExtraFields list, while the entity constructor copies four values.
 */
using SELVOLIO_Backend_v2_DB.Models.ContextGeneral;

namespace CyvaVia.Models
{
    public class ExtraFieldTypeDTO
    {
        public int Id { get; set; }
        public string DisplayName { get; set; }
        public string DataType { get; set; }
        public bool IsAssetType { get; set; }
        public ICollection<ExtraField>? ExtraFields { get; set; }

        public ExtraFieldTypeDTO()
        {
            ExtraFields = new List<ExtraField>();
            DisplayName = string.Empty;
            DataType = string.Empty;
        }

        /// <summary>
        /// ExtraFields is not set here, so objects built from an entity carry a null list.
        /// </summary>
        public ExtraFieldTypeDTO(ExtraFieldType extraFieldType)
        {
            Id = extraFieldType.Id;
            DisplayName = extraFieldType.DisplayName;
            DataType = extraFieldType.DataType;
            IsAssetType = extraFieldType.IsAssetType;
        }
    }
}
