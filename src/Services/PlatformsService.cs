/*
 * Exposes platform CRUD through IPlatformsService by forwarding each call unchanged to the
 * injected repository and awaiting the result. Nothing is validated or transformed in between.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CyvaVia.Interfaces.Repositories;
using CyvaVia.Interfaces.Services;
using CyvaVia.Models;

namespace CyvaVia.Services
{
    public class PlatformsService : IPlatformsService
    {
        /// <summary>
        /// Assigned only in the constructor; every method forwards to it, so a null injection fails
        /// only on the first call.
        /// </summary>
        private readonly IPlatformsRepository _platformsRepository;

        public PlatformsService(IPlatformsRepository platformsRepository)
        {
            _platformsRepository = platformsRepository;
        }

        /// <summary>
        /// The members are explicit interface implementations, callable only through an
        /// IPlatformsService reference and not on the PlatformsService type itself.
        /// </summary>
        async Task<PlatformDTO> IPlatformsService.CreateAsync(PlatformDTO platformDTO)
        {
            return await _platformsRepository.CreateAsync(platformDTO);
        }
        async Task IPlatformsService.DeleteAsync(int id)
        {
            await _platformsRepository.DeleteAsync(id);
        }
        async Task<IEnumerable<PlatformDTO>> IPlatformsService.GetAllAsync()
        {
            return await _platformsRepository.GetAllAsync();
        }

        async Task<PlatformDTO> IPlatformsService.GetByIdAsync(int id)
        {
            return await _platformsRepository.GetByIdAsync(id);
        }

        async Task<PlatformDTO> IPlatformsService.UpdateAsync(PlatformDTO platformDTO)
        {
            return await _platformsRepository.UpdateAsync(platformDTO);
        }
    }
}
