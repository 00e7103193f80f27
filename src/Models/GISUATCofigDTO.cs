/*
 * Converts a GisunitConfiguration entity into a flat settings object for the client. It copies the
 * account and address fields, turns the stored text unit id into an int, and sets two flags from
 * how long the user name and URL are. If the entity is null, the constructor returns early and the
 * property initializers stay in place: empty strings, LastEterraUpdate at DateTime.MinValue, and a
 * null DevextremeTheme and LogoBase64.
 */
using SELVOLIO_Backend_v2_DB.Models.ContextGeneral;

using System;

namespace CyvaVia.Models
{
    public class GISUATCofigDTO
    {
        public DateTime? LastEterraUpdate { get; set; } = DateTime.MinValue;
        public string UserNameEterra { get; set; } = "";
        public string PasswordEterra { get; set; } = "";
        public string CountyEterra { get; set; } = "";
        public string UatEterra { get; set; } = "";
        public string PelvavioApiDomainUrl { get; set; } = "";
        public GISUATCofigDTO()
        {

        }

        public GISUATCofigDTO(GisunitConfiguration uGis)
        {
            if (uGis == null)
                return;

            // A flag is true only when the text is longer than 3 characters, so "abcd" gives true
            // and "abc", empty or null give false.
            HasEterraAccount = (uGis?.UserNameEterra?.Length ?? 0) > 3;
            HasTNTAPI = (uGis?.PelvavioApiDomainUrl?.Length ?? 0) > 3;
            try
            {
                // Null or empty text becomes "0". Text that Convert.ToInt32 cannot parse or that
                // overflows int is caught below, and the property stays at its default of 0.
                AdministrativeUnitIdEterra = Convert.ToInt32((uGis?.AdministrativeUnitIdEterra ?? "0") == "" ? "0" : uGis?.AdministrativeUnitIdEterra ?? "0");
            }
            catch (Exception)
            {
                 
            }
            AdministrativeUnitIdEterraCouny = uGis?.AdministrativeUnitIdEterraCouny ?? 0;
            // This is copied as it is, so a null LastEterraUpdate here replaces the
            // DateTime.MinValue initializer with null.
            LastEterraUpdate = uGis?.LastEterraUpdate;
            UserNameEterra = uGis?.UserNameEterra ?? "";
            PasswordEterra = uGis?.PasswordEterra ?? "";
            CountyEterra = uGis?.CountyEterra ?? "";
            UatEterra = uGis?.UatEterra ?? "";
            PelvavioApiDomainUrl = uGis?.PelvavioApiDomainUrl ?? "";

            DevextremeTheme = "";
            LogoBase64 = "";
        }
        public bool HasEterraAccount { get; set; }
        public bool HasTNTAPI { get; set; }
        public int AdministrativeUnitIdEterra { get; set; }
        public int AdministrativeUnitIdEterraCouny { get; set; }

        public string DevextremeTheme { get; set; }
        public string LogoBase64 { get; set; }
    }
}
