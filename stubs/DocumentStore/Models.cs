// Stands in for the document store's listing models (PELVAVIODocumentManagementSystem_Backend.Models).
using PELVAVIODocumentManagementSystem_Backend.Models.DocumentManageement;

namespace PELVAVIODocumentManagementSystem_Backend.Models
{
    public class FilesFolderListDTO
    {
        public FolderDTO Folder { get; set; }
        public List<FileDTO> Files { get; set; } = new List<FileDTO>();
    }

    public class FileDTO
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string ContentType { get; set; }
        public byte[] FileBytes { get; set; }
    }

    public class CategoriesResultDTO
    {
        public List<CategoryDTO> Data { get; set; } = new List<CategoryDTO>();
    }
}
