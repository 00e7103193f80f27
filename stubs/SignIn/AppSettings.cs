// Stands in for the sign-in service's settings (PELVAVIOAuthService.Configurations). A host binds
// them from its "AppSettings" section:
// services.Configure<AppSettings>(configuration.GetSection("AppSettings")).
namespace PELVAVIOAuthService.Configurations
{
    public class AppSettings
    {
        public JwtSettings JWT { get; set; }
    }

    public class JwtSettings
    {
        public string Secret { get; set; }
    }
}
