// Stands in for the document store's folder and file interface
// (PELVAVIODocumentManagementSystem_Backend.Interfaces).
using PELVAVIODocumentManagementSystem_Backend.Models;
using PELVAVIODocumentManagementSystem_Backend.Models.DocumentManageement;
using PELVAVIODocumentManagementSystem_Backend_Service.Models.DocumentManageement;

namespace PELVAVIODocumentManagementSystem_Backend.Interfaces
{
    public interface IDocumentManagementServices
    {
        Task<List<FolderDTO>> GetFoldersByNameFromRoot(int unitId, string name, int userId);
        Task<FolderDTO> AddFolder(int? parentId, string name, int userId, int categoryId);
        /// <summary>
        /// Item1 is an error code, 0 on success; Item2 is the new file's id.
        /// </summary>
        Task<(int?, int?)> UploadFilesToAzure(int folderId, int userId, List<FormFileLikeDTO> files, int categoryId);
        /// <summary>
        /// Returns null for an unknown folder.
        /// </summary>
        Task<FilesFolderListDTO> GetFolderById(int folderId, bool includeFiles, int? userId);
    }
}
