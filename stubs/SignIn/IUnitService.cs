// Stands in for the sign-in service's unit lookup (PELVAVIOAuthenticator.Interfaces.IUnitService).
using PELVAVIOAuthenticatorDB.Models.User;

namespace PELVAVIOAuthenticator.Interfaces
{
    public interface IUnitService
    {
        /// <summary>
        /// Returns null for an unknown unit. CyvaVia passes 1 as the third argument.
        /// </summary>
        Task<UnitDTO> GetUnitById(int unitId, UserDTO currentUser, int mode);
    }
}
