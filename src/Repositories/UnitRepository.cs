/*
 * Manages per-unit GIS settings and a login by encrypted user id. GetConfigUat and UpdateConfigUat
 * read and write a unit's GisunitConfigurations row, and the first read creates a default one.
 * GISLogin turns an x_ug value back into a user, finds that user's unit through GetUnit, and logs
 * in with a pin generated for the unit's company.
 */
using Microsoft.IdentityModel.Tokens;
using PELVAVIOAuthenticator.Interfaces;
using PELVAVIOAuthenticatorDB.Models.User;
using PELVAVIOAuthService.Interfaces;
using PELVAVIOAuthService.Interfaces.User;
using PELVAVIOAuthService.Models.User;
using SELVOLIO_Backend_v2_DB.Models.ContextGeneral;
using CyvaVia.Interfaces.Repositories;
using CyvaVia.Models;
using CyvaVia.Services;


namespace CyvaVia.Repositories
{
    public class UnitRepository : IUnitRepository
    {
        private readonly IGISV2ApplicationDbContext _db;
        private readonly IUnitConfigurationService? _unitConfigurationService;
        private readonly IUnitService? _unitService;
        private readonly IUserService? _userService;
        private readonly IPinService? _pinService;


        public UnitRepository(IGISV2ApplicationDbContext db, IUnitConfigurationService? unitConfigurationService, IUnitService? unitService, IUserService userService, IPinService? pinService)
        {
            _db = db;
            _unitConfigurationService = unitConfigurationService;
            _unitService = unitService;
            _userService = userService;
            _pinService = pinService;
        }
        public async Task<GISUATCofigDTO> GetConfigUat(int unitId, UserDTO currentUser, bool isInternal = false)
        {
            UnitConfigurationDTO? configAuth = null;

            try
            {
                configAuth = await _unitConfigurationService.GetUnitConfigurationByUnitIdAsync(unitId, currentUser);
            }
            catch (Exception)
            {

            }


            GisunitConfiguration? configGis = _db.GisunitConfigurations.Where(x => x.UnitId == unitId).FirstOrDefault();
            // A unit without a row gets one saved at once, with empty credentials,
            // LastEterraUpdate at DateTime.MinValue and AdministrativeUnitIdEterra "0", so later
            // reads and UpdateConfigUat find it.
            if (configGis == null)
            {
                configGis = new GisunitConfiguration();
                configGis.PelvavioApiDomainUrl = "https://api-v2.platform.example";
                configGis.LastEterraUpdate = DateTime.MinValue;
                configGis.UserNameEterra = "";
                configGis.CountyEterra = "";
                configGis.PasswordEterra = "";
                configGis.UatEterra = "";
                configGis.UnitId = unitId;
                configGis.AdministrativeUnitIdEterra = "0";
                _db.GisunitConfigurations.Add(configGis);
                _db.Instance.SaveChanges();
            }
            GISUATCofigDTO ret = new GISUATCofigDTO(configGis);
            // The stored password is blanked for external callers; only isInternal true returns
            // it.
            if (!isInternal)
            {
                ret.PasswordEterra = "";
            }
            return ret;
        }

        public async Task<bool> UpdateConfigUat(GISUATCofigDTO obj, int unitId, UserDTO currentUser)
        {
            // Returns false without saving when the unit has no row yet; a row exists once
            // GetConfigUat has run for that unit.
            GisunitConfiguration? configGis = _db.GisunitConfigurations.Where(x => x.UnitId == unitId).FirstOrDefault();

            if (configGis != null)
            {
                configGis.PelvavioApiDomainUrl = obj.PelvavioApiDomainUrl;
                // Every successful update resets LastEterraUpdate to DateTime.MinValue.
                configGis.LastEterraUpdate = DateTime.MinValue;
                configGis.UserNameEterra = obj.UserNameEterra;
                configGis.CountyEterra = obj.CountyEterra;
                configGis.UatEterra = obj.UatEterra;

                // The password is kept unless the new one has more than two characters. A blank
                // value as returned by GetConfigUat, length 0, leaves the stored one in place,
                // while "abcd" replaces it.
                if (obj.PasswordEterra.Length > 2)
                {
                    configGis.PasswordEterra = obj.PasswordEterra;
                }
                configGis.AdministrativeUnitIdEterra = obj.AdministrativeUnitIdEterra.ToString();
                configGis.AdministrativeUnitIdEterraCouny = obj.AdministrativeUnitIdEterraCouny;

                _db.GisunitConfigurations.Update(configGis);
                _db.Instance.SaveChanges();

                return true;
            }
            return false;
        }

        public async Task<UnitDTO> GetUnit(int unitId, UserDTO currentUser)
        {
            try
            {
                UnitDTO ret = await _unitService.GetUnitById(unitId, currentUser, 1);
                return ret;
            }
            catch (Exception)
            {

                // Rethrows with the original stack, so callers such as GISLogin see the unit
                // service's exception.
                throw;
            }



        }

        public UtilityDTO_Int GetUserApyKey(UserDTO currentUser)
        {
            UtilityDTO_Int apiKey = new UtilityDTO_Int();
            apiKey.Name = EncryptDecryptServices.EncryptString(currentUser.Id.ToString(), "");
            return apiKey;
        }

        public async Task<List<object>?> GISLogin(AuthenticationGIS auth)
        {

            bool isGuidAuthentication = !string.IsNullOrEmpty(auth.x_ug);

            // Only this exact form is handled: a non-empty x_ug with Email and Password both set
            // to the literal "x_ug". Any other input returns null without touching the services.
            if (isGuidAuthentication && "x_ug" == auth.Email && "x_ug" == auth.Password)
            {
                // x_ug is Base64Url-decoded, decrypted and parsed as an integer user id;
                // Convert.ToInt32 throws on text that is not a number.
                string encrypted = Base64UrlEncoder.Decode(auth.x_ug);
                string decryptedUserId = EncryptDecryptServices.DecryptString(encrypted, "");
                UserDTO? user = await _userService.GetById(Convert.ToInt32(decryptedUserId));
                if (user != null)
                {
                    UnitDTO? unit = await GetUnit(user?.UnitId ?? 0, user);
                    if (unit != null)
                    {
                        // The same email and company Cif, or an empty string when the unit has no
                        // company, feed both the pin generation and the pin login.
                        string pin = _pinService.GeneratePin(user.EmailAddress, unit.Company?.Cif ?? "");
                        // Realizar la autenticación
                        var result = await _userService.LoginPinAsync(user.EmailAddress, unit.Company?.Cif ?? "", pin);

                        // The result is a two-item list: the login response, or an empty object
                        // when it is null, followed by the response detail.
                        return new List<object>
{
    result.Response ?? new object(),
    result.ResponseDetail
};
                    }
                }

            }

            return null;
        }
    }
}
