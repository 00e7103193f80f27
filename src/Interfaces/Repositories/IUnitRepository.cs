/*
 * Declares unit operations that take the current user: reading and updating a unit's
 * configuration, fetching the unit, reading the user's key, and a GIS login.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CyvaVia.Models;
using PELVAVIOAuthenticatorDB.Models.User;

namespace CyvaVia.Interfaces.Repositories
{
    public interface IUnitRepository
    {
        /// <summary>
        /// isInternal defaults to false, so callers that omit it get the non-internal path.
        /// </summary>
        Task<GISUATCofigDTO> GetConfigUat(int unitId, UserDTO currentUser, bool isInternal = false);
        Task<bool> UpdateConfigUat(GISUATCofigDTO obj, int unitId, UserDTO currentUser);

        Task<UnitDTO> GetUnit(int unitId, UserDTO currentUser);

        UtilityDTO_Int GetUserApyKey(UserDTO currentUser);

        Task<List<object>> GISLogin(AuthenticationGIS auth);
    }
}
