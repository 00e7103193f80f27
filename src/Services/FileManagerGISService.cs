/*
 * Stores GIS uploads in the document management system under a category and a root folder, both
 * named GIS. UploadFilesToAzure resolves the category first, then the folder (whose creation needs
 * the category id), then uploads into that folder. Each lookup creates the missing item on first
 * use, so later calls reuse it.
 */
using PELVAVIODocumentManagementSystem_Backend.Interfaces;
using PELVAVIODocumentManagementSystem_Backend.Interfaces.HierarchyTenant;
using PELVAVIODocumentManagementSystem_Backend.Models;
using PELVAVIODocumentManagementSystem_Backend.Models.DocumentManageement;
using PELVAVIODocumentManagementSystem_Backend_Service.Models.DocumentManageement;
using CyvaVia.Interfaces.Services;

namespace CyvaVia.Services
{
    public class FileManagerGISService: IFileManagerGISService
    {
        private readonly IDocumentManagementServices _documentManagementService;
        private readonly ICategoriesService _categoriesService;

        public FileManagerGISService(IDocumentManagementServices documentManagementServices, ICategoriesService categoriesService)
        {
            _documentManagementService = documentManagementServices;
            _categoriesService = categoriesService;
        }

        /// <summary>
        /// Name matching is case-insensitive through ToLower, so an existing category named "Gis"
        /// or "gis" is reused. A null lookup result returns 0 rather than creating a category.
        /// </summary>
        private async Task<int> GetGisCategoryId(int unitId)
        {
            var categories = await _categoriesService.GetConfigCategoryByName(unitId, "gis");

            if (categories != null)
            {
                if(!categories.Data.Any (x=>x?.Name?.ToLower() == "gis"))
                {
                   int categoryId = await _categoriesService.AddCategory(new CategoryDTO
                    {
                        Name = "GIS",
                        UnitId = unitId.ToString(),
                    }, unitId);
                    return categoryId;

                } else
                {
                    var category = categories.Data.FirstOrDefault(x => x?.Name?.ToLower() == "gis");
                    return category?.Id ?? 0;
                }
            }

                return 0;
        }

        /// <summary>
        /// Follows the same lookup-or-create pattern as the category: a missing folder is added
        /// with a null first argument and the name GIS. A null folder list returns 0.
        /// </summary>
        private async Task<int> GetGISFolder(int unitId, int category, int userId)
        {
            var folders = await _documentManagementService.GetFoldersByNameFromRoot(unitId, "gis", userId);

            if (folders != null)
            {
                if (!folders.Any(x => x?.Name?.ToLower() == "gis"))
                {
                    try
                    {
                        var folder = await _documentManagementService.AddFolder(null, "GIS", userId, category);
                        return folder.Id;
                    }
                    catch (Exception) { 
                        throw;
                    }
                }
                else
                {
                    var folder = folders.FirstOrDefault(x => x?.Name?.ToLower() == "gis");
                    return folder?.Id ?? 0;
                }
            }

            return 0;
        }


        /// <summary>
        /// If a lookup returned 0, that 0 is passed on as the folder or category id. The tuple from
        /// the document service is returned unchanged.
        /// </summary>
        public async Task<(int? ErrorCode, int? FileId)> UploadFilesToAzure(List<FormFileLikeDTO> files, int unitId,int userId)
        {
            var categoryId = await GetGisCategoryId(unitId);
            var gisFolderId = await GetGISFolder(unitId, categoryId, userId);
            var file = await _documentManagementService.UploadFilesToAzure(gisFolderId, userId, files, categoryId);
            return file;
        }

        /// <summary>
        /// Looks the folder up by folderId, forwarding the true flag and userId to the document
        /// service.
        /// </summary>
        public async Task<FilesFolderListDTO> GetFolderById(int? unitId, int? userId, int folderId)
        {
            var ret = await _documentManagementService.GetFolderById(folderId, true, userId);
            return ret;
        }
    }
}
