using System.Collections.Generic;
using System.Threading.Tasks;
using PELVAVIODocumentManagementSystem_Backend.Models;
using PELVAVIODocumentManagementSystem_Backend_Service.Models.DocumentManageement;

namespace CyvaVia.Interfaces.Services
{
    /// <summary>
    /// Uploads files and reads folders for the GIS file manager.
    /// </summary>
    public interface IFileManagerGISService
    {
        /// <summary>
        /// Returns the document store's error code and the stored file's id; either may be null.
        /// </summary>
        Task<(int? ErrorCode, int? FileId)> UploadFilesToAzure(List<FormFileLikeDTO> files, int unitId, int userId);
        Task<FilesFolderListDTO> GetFolderById(int? unitId, int? userId, int folderId);
    }
}
