// Stands in for the sign-in service's unit configuration and pin interfaces
// (PELVAVIOAuthService.Interfaces).
using PELVAVIOAuthenticatorDB.Models.User;
using PELVAVIOAuthService.Models.User;

namespace PELVAVIOAuthService.Interfaces
{
    public interface IUnitConfigurationService
    {
        Task<UnitConfigurationDTO> GetUnitConfigurationByUnitIdAsync(int unitId, UserDTO currentUser);
    }

    public interface IPinService
    {
        string GeneratePin(string email, string cif);
    }
}
