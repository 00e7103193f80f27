// Stands in for the document store's category interface
// (PELVAVIODocumentManagementSystem_Backend.Interfaces.HierarchyTenant).
using PELVAVIODocumentManagementSystem_Backend.Models;
using PELVAVIODocumentManagementSystem_Backend.Models.DocumentManageement;

namespace PELVAVIODocumentManagementSystem_Backend.Interfaces.HierarchyTenant
{
    public interface ICategoriesService
    {
        Task<CategoriesResultDTO> GetConfigCategoryByName(int unitId, string name);
        Task<int> AddCategory(CategoryDTO category, int unitId);
    }
}
