// Stands in for the sign-in service's user interface (PELVAVIOAuthService.Interfaces.User).
using PELVAVIOAuthenticatorDB.Models.User;
using PELVAVIOAuthService.Models.User;

namespace PELVAVIOAuthService.Interfaces.User
{
    public interface IUserService
    {
        /// <summary>
        /// Returns null for an unknown user.
        /// </summary>
        Task<UserDTO> GetById(int id);
        Task<LoginResultDTO> LoginPinAsync(string email, string cif, string pin);
    }
}
