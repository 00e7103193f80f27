// Stands in for the document store's category and folder models
// (PELVAVIODocumentManagementSystem_Backend.Models.DocumentManageement).
namespace PELVAVIODocumentManagementSystem_Backend.Models.DocumentManageement
{
    public class CategoryDTO
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string UnitId { get; set; }
    }

    public class FolderDTO
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int? ParentId { get; set; }
        public int CategoryId { get; set; }
    }
}
