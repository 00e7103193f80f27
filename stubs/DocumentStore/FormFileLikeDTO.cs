// Stands in for the document store's upload model
// (PELVAVIODocumentManagementSystem_Backend_Service.Models.DocumentManageement).
namespace PELVAVIODocumentManagementSystem_Backend_Service.Models.DocumentManageement
{
    public class FormFileLikeDTO
    {
        public string FileName { get; set; }
        public string Name { get; set; }
        public byte[] FileBytes { get; set; }
        public long Length { get; set; }
        public string ContentType { get; set; }
    }
}
