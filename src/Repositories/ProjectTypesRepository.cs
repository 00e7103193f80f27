/*
 * Performs create, read, update and delete for project types through the application database
 * context, converting entities to ProjectTypeDTO on the way out. Every method is an explicit
 * interface implementation, so it is reachable only through an IProjectTypesRepository reference.
 * Lookups by id throw a plain Exception when no row matches, and each change is saved immediately
 * through _db.Instance.
 */
using Microsoft.EntityFrameworkCore;
using SELVOLIO_Backend_v2_DB.Models.ContextGeneral;
using CyvaVia.Interfaces.Repositories;
using CyvaVia.Models;

namespace CyvaVia.Repositories
{
    public class ProjectTypesRepository: IProjectTypesRepository
    {

        private readonly IGISV2ApplicationDbContext _db;

        public ProjectTypesRepository(IGISV2ApplicationDbContext db)
        {
            this._db = db;
        }

        async Task<ProjectTypeDTO> IProjectTypesRepository.GetByIdAsync(int id)
        {
            ProjectType? projectType = await _db.ProjectTypes.Where(p => p.Id == id).FirstOrDefaultAsync();
            if (projectType != null)
                return new ProjectTypeDTO(projectType);
            else
                throw new Exception("Project Type not found");
        }

        async Task<IEnumerable<ProjectTypeDTO>> IProjectTypesRepository.GetAllAsync()
        {
            try
            {
                var projectTypes = await _db.ProjectTypes.ToListAsync();
                // ToListAsync has already loaded the rows, so this lazy projection builds the DTOs
                // only when the caller enumerates, without querying the database again.
                var projectTypeDTOs = projectTypes.Select(p => new ProjectTypeDTO(p));
                return projectTypeDTOs;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        async Task<ProjectTypeDTO> IProjectTypesRepository.CreateAsync(ProjectTypeDTO projectTypeDTO)
        {
            ProjectType projectType = new ProjectType
            {
                Name = projectTypeDTO.Name
            };

            await _db.ProjectTypes.AddAsync(projectType);
            await _db.Instance.SaveChangesAsync();

            // The Id is read back from the tracked entity after saving, so the returned DTO
            // carries the key the save assigned.
            projectTypeDTO.Id = projectType.Id;
            return projectTypeDTO;
        }

        async Task<ProjectTypeDTO> IProjectTypesRepository.UpdateAsync(ProjectTypeDTO projectTypeDTO)
        {
            ProjectType? existingProjectType = await _db.ProjectTypes.Where(p => p.Id == projectTypeDTO.Id).FirstOrDefaultAsync();   

            if (existingProjectType == null)
            {
                throw new Exception("Project Type not found");
            }

            // Only Name is changed, and the input DTO is returned as passed rather than reloaded.
            existingProjectType.Name = projectTypeDTO.Name;
            await _db.Instance.SaveChangesAsync();

            return projectTypeDTO;
        }

        async Task IProjectTypesRepository.DeleteAsync(int id)
        {
            ProjectType? projectType = await _db.ProjectTypes.Where(p => p.Id == id).FirstOrDefaultAsync();
            if (projectType == null)
            {
                throw new Exception("Project Type not found");
            }

            _db.ProjectTypes.Remove(projectType);
            await _db.Instance.SaveChangesAsync();
        }
    }
}
