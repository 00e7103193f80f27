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
        /// The returned unit and user ids are nullable, so callers must handle a missing value.
        /// </summary>
        Task<(int? unitId, int? userId)> UploadFilesToAzure(List<FormFileLikeDTO> files, int unitId, int userId);
        Task<FilesFolderListDTO> GetFolderById(int? unitId, int? userId, int fileId);
    }
}
