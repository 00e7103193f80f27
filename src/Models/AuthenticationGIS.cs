/*
 * Holds the login input that GISLogin in UnitRepository reads: email, password and x_ug.
 */
namespace CyvaVia.Models
{
    public class AuthenticationGIS
    {
        public string Email { get; set; }
        public string Password { get; set; }
        public string x_ug { get; set; }
    }
}
