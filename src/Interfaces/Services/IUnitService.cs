/*
 * Declares per-unit configuration reads and writes made for a passed current user, plus a user key
 * lookup and a GIS login.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PELVAVIOAuthenticatorDB.Models.User;
using CyvaVia.Models;

namespace CyvaVia.Interfaces.Services
{
    public interface IUnitService
    {
        Task<GISUATCofigDTO> GetConfigUatAsync(int unitId, UserDTO currentUser);
        Task<bool> UpdateConfigUatAsync(GISUATCofigDTO obj, int unitId, UserDTO currentUser);
        UtilityDTO_Int GetUserApyKey(UserDTO currentUser);
        /// <summary>
        /// The nullable return means callers must handle null.
        /// </summary>
        Task<UnitDTO?> GetUnit(int unitId, UserDTO currentUser);
        Task<List<Object>> GISLogin(AuthenticationGIS auth);
    }
}
