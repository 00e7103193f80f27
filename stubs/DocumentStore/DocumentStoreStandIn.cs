// Stands in for the document store (PELVAVIODocumentManagementSystem_Backend). A small working
// replacement that keeps each unit's categories, folders and files with their bytes in memory. A
// folder belongs to its category's unit. Every call completes before it returns, because
// EterraRepository starts an upload without awaiting it. A host registers one instance as a
// singleton behind IDocumentManagementServices and ICategoriesService.
using PELVAVIODocumentManagementSystem_Backend.Interfaces;
using PELVAVIODocumentManagementSystem_Backend.Interfaces.HierarchyTenant;
using PELVAVIODocumentManagementSystem_Backend.Models;
using PELVAVIODocumentManagementSystem_Backend.Models.DocumentManageement;
using PELVAVIODocumentManagementSystem_Backend_Service.Models.DocumentManageement;

namespace PELVAVIODocumentManagementSystem_Backend
{
    public class DocumentStoreStandIn : IDocumentManagementServices, ICategoriesService
    {
        /// <summary>
        /// The error code UploadFilesToAzure gives for an unknown folder.
        /// </summary>
        public const int FolderNotFound = 1;

        private record Category(int Id, string Name, int UnitId);
        private record Folder(int Id, string Name, int? ParentId, int CategoryId, int UnitId);
        private record StoredFile(int Id, int FolderId, string Name, string ContentType, byte[] Bytes);

        private readonly object _lock = new object();
        private readonly Dictionary<int, Category> _categories = new Dictionary<int, Category>();
        private readonly Dictionary<int, Folder> _folders = new Dictionary<int, Folder>();
        private readonly Dictionary<int, StoredFile> _files = new Dictionary<int, StoredFile>();
        private int _lastCategoryId;
        private int _lastFolderId;
        private int _lastFileId;

        /// <summary>
        /// The unit's categories with that name, in any letter case.
        /// </summary>
        Task<CategoriesResultDTO> ICategoriesService.GetConfigCategoryByName(int unitId, string name)
        {
            lock (_lock)
            {
                CategoriesResultDTO ret = new CategoriesResultDTO();
                ret.Data = _categories.Values
                    .Where(c => c.UnitId == unitId && string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase))
                    .Select(ToDTO)
                    .ToList();
                return Task.FromResult(ret);
            }
        }

        /// <summary>
        /// The category goes to the unitId argument, whatever its own UnitId says.
        /// </summary>
        Task<int> ICategoriesService.AddCategory(CategoryDTO category, int unitId)
        {
            lock (_lock)
            {
                int id = ++_lastCategoryId;
                _categories[id] = new Category(id, category.Name, unitId);
                return Task.FromResult(id);
            }
        }

        /// <summary>
        /// The unit's root folders with that name, in any letter case.
        /// </summary>
        Task<List<FolderDTO>> IDocumentManagementServices.GetFoldersByNameFromRoot(int unitId, string name, int userId)
        {
            lock (_lock)
            {
                List<FolderDTO> ret = _folders.Values
                    .Where(f => f.UnitId == unitId && f.ParentId == null && string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase))
                    .Select(ToDTO)
                    .ToList();
                return Task.FromResult(ret);
            }
        }

        /// <summary>
        /// Throws KeyNotFoundException for an unknown category.
        /// </summary>
        Task<FolderDTO> IDocumentManagementServices.AddFolder(int? parentId, string name, int userId, int categoryId)
        {
            lock (_lock)
            {
                Category category = _categories[categoryId];
                int id = ++_lastFolderId;
                Folder folder = new Folder(id, name, parentId, categoryId, category.UnitId);
                _folders[id] = folder;
                return Task.FromResult(ToDTO(folder));
            }
        }

        /// <summary>
        /// Stores each file in the folder under its FileName. With several files, Item2 is the last
        /// one's id. The folder already names its category, so categoryId is not used.
        /// </summary>
        Task<(int?, int?)> IDocumentManagementServices.UploadFilesToAzure(int folderId, int userId, List<FormFileLikeDTO> files, int categoryId)
        {
            lock (_lock)
            {
                if (!_folders.ContainsKey(folderId))
                {
                    return Task.FromResult<(int?, int?)>((FolderNotFound, null));
                }
                int? fileId = null;
                foreach (FormFileLikeDTO file in files)
                {
                    int id = ++_lastFileId;
                    _files[id] = new StoredFile(id, folderId, file.FileName, file.ContentType, file.FileBytes.ToArray());
                    fileId = id;
                }
                return Task.FromResult<(int?, int?)>((0, fileId));
            }
        }

        /// <summary>
        /// The folder with its files in upload order, or with none when includeFiles is false.
        /// </summary>
        Task<FilesFolderListDTO> IDocumentManagementServices.GetFolderById(int folderId, bool includeFiles, int? userId)
        {
            lock (_lock)
            {
                if (!_folders.TryGetValue(folderId, out Folder folder))
                {
                    return Task.FromResult<FilesFolderListDTO>(null);
                }
                FilesFolderListDTO ret = new FilesFolderListDTO();
                ret.Folder = ToDTO(folder);
                if (includeFiles)
                {
                    ret.Files = _files.Values
                        .Where(f => f.FolderId == folderId)
                        .OrderBy(f => f.Id)
                        .Select(f => new FileDTO { Id = f.Id, Name = f.Name, ContentType = f.ContentType, FileBytes = f.Bytes })
                        .ToList();
                }
                return Task.FromResult(ret);
            }
        }

        private static CategoryDTO ToDTO(Category c)
        {
            return new CategoryDTO { Id = c.Id, Name = c.Name, UnitId = c.UnitId.ToString() };
        }

        private static FolderDTO ToDTO(Folder f)
        {
            return new FolderDTO { Id = f.Id, Name = f.Name, ParentId = f.ParentId, CategoryId = f.CategoryId };
        }
    }
}
