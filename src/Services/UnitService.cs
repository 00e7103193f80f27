/*
 * Exposes unit configuration, unit lookup, the user key and the GIS login through IUnitService,
 * forwarding each call to the injected repository with the same arguments. Only the configuration
 * methods are awaited; the others return the repository's result directly.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CyvaVia.Interfaces.Repositories;
using CyvaVia.Interfaces.Services;
using CyvaVia.Models;
using PELVAVIOAuthenticatorDB.Models.User;

namespace CyvaVia.Services
{
    public class UnitService : IUnitService
    {
        private readonly IUnitRepository _unitRepository;

        public UnitService(IUnitRepository unitRepository)
        {
            this._unitRepository = unitRepository;
        }

        /// <summary>
        /// Never passes isInternal, so the repository's default of false always applies to
        /// configuration reads made through this service.
        /// </summary>
        public async Task<GISUATCofigDTO> GetConfigUatAsync(int unitId, UserDTO currentUser)
        {
            return await this._unitRepository.GetConfigUat(unitId, currentUser);
        }

        public async Task<bool> UpdateConfigUatAsync(GISUATCofigDTO obj, int unitId, UserDTO currentUser)
        {
            return await this._unitRepository.UpdateConfigUat(obj, unitId, currentUser);
        }

        /// <summary>
        /// Returns the repository's task as is, without awaiting it, unlike the two configuration
        /// methods above.
        /// </summary>
        public Task<UnitDTO> GetUnit(int unitId, UserDTO currentUser)
        {
            return this._unitRepository.GetUnit(unitId, currentUser);
        }

        /// <summary>
        /// Synchronous, so it blocks the caller for as long as the repository takes to produce the
        /// key.
        /// </summary>
        public UtilityDTO_Int GetUserApyKey(UserDTO currentUser)
        {
            return this._unitRepository.GetUserApyKey(currentUser);
        }

        public Task<List<object>> GISLogin(AuthenticationGIS auth)
        {
            return this._unitRepository.GISLogin(auth);
        }
    }
}
