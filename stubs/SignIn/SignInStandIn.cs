// Stands in for the sign-in service (PELVAVIOAuthService and PELVAVIOAuthenticator). Sign-in is
// not rebuilt: the host adds users and units to this in-memory store, and a pin login succeeds only
// with the pin GeneratePin last gave for that e-mail and CIF. A host registers one instance
// as a singleton behind IUserService, IPinService, IUnitService and IUnitConfigurationService.
using System.Security.Cryptography;
using PELVAVIOAuthenticator.Interfaces;
using PELVAVIOAuthenticatorDB.Models.User;
using PELVAVIOAuthService.Interfaces;
using PELVAVIOAuthService.Interfaces.User;
using PELVAVIOAuthService.Models.User;

namespace PELVAVIOAuthService
{
    public class SignInStandIn : IUserService, IPinService, IUnitService, IUnitConfigurationService
    {
        private readonly object _lock = new object();
        private readonly Dictionary<int, UserDTO> _users = new Dictionary<int, UserDTO>();
        private readonly Dictionary<int, UnitDTO> _units = new Dictionary<int, UnitDTO>();
        // Last pin given, keyed by lower-case e-mail and CIF.
        private readonly Dictionary<(string, string), string> _pins = new Dictionary<(string, string), string>();

        /// <summary>
        /// Adds the user, or replaces the one with the same id.
        /// </summary>
        public void AddUser(UserDTO user)
        {
            lock (_lock)
            {
                _users[user.Id] = user;
            }
        }

        /// <summary>
        /// Adds the unit, or replaces the one with the same id.
        /// </summary>
        public void AddUnit(UnitDTO unit)
        {
            lock (_lock)
            {
                _units[unit.Id] = unit;
            }
        }

        Task<UserDTO> IUserService.GetById(int id)
        {
            lock (_lock)
            {
                return Task.FromResult(_users.GetValueOrDefault(id));
            }
        }

        string IPinService.GeneratePin(string email, string cif)
        {
            string pin = RandomNumberGenerator.GetInt32(0, 1000000).ToString("D6");
            lock (_lock)
            {
                _pins[(email.ToLowerInvariant(), cif)] = pin;
            }
            return pin;
        }

        /// <summary>
        /// A pin can be used once. On success Response is the signed-in user.
        /// </summary>
        Task<LoginResultDTO> IUserService.LoginPinAsync(string email, string cif, string pin)
        {
            lock (_lock)
            {
                var key = (email.ToLowerInvariant(), cif);
                if (!_pins.TryGetValue(key, out string expected) || expected != pin)
                {
                    return Task.FromResult(new LoginResultDTO { ResponseDetail = "Wrong pin" });
                }
                UserDTO user = _users.Values.FirstOrDefault(u => string.Equals(u.EmailAddress, email, StringComparison.OrdinalIgnoreCase));
                if (user == null)
                {
                    return Task.FromResult(new LoginResultDTO { ResponseDetail = "Unknown user" });
                }
                _pins.Remove(key);
                return Task.FromResult(new LoginResultDTO { Response = user, ResponseDetail = "Signed in" });
            }
        }

        /// <summary>
        /// The current user and the mode are not used.
        /// </summary>
        Task<UnitDTO> IUnitService.GetUnitById(int unitId, UserDTO currentUser, int mode)
        {
            lock (_lock)
            {
                return Task.FromResult(_units.GetValueOrDefault(unitId));
            }
        }

        /// <summary>
        /// Returns null for an unknown unit.
        /// </summary>
        Task<UnitConfigurationDTO> IUnitConfigurationService.GetUnitConfigurationByUnitIdAsync(int unitId, UserDTO currentUser)
        {
            lock (_lock)
            {
                UnitConfigurationDTO config = _units.ContainsKey(unitId) ? new UnitConfigurationDTO { UnitId = unitId } : null;
                return Task.FromResult(config);
            }
        }
    }
}
