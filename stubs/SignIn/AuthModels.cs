// Stands in for the sign-in service's result models (PELVAVIOAuthService.Models.User).
namespace PELVAVIOAuthService.Models.User
{
    public class UnitConfigurationDTO
    {
        public int UnitId { get; set; }
    }

    /// <summary>
    /// Response is null when the login failed; ResponseDetail then says why.
    /// </summary>
    public class LoginResultDTO
    {
        public object Response { get; set; }
        public string ResponseDetail { get; set; }
    }
}
