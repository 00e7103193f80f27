// Stands in for the sign-in service's user models (PELVAVIOAuthenticatorDB.Models.User), with only
// the members CyvaVia reads.
namespace PELVAVIOAuthenticatorDB.Models.User
{
    public class UserDTO
    {
        public int Id { get; set; }
        public int? UnitId { get; set; }
        public string EmailAddress { get; set; }
    }

    public class UnitDTO
    {
        public int Id { get; set; }
        public CompanyDTO Company { get; set; }
    }

    public class CompanyDTO
    {
        public string Name { get; set; }
        public string Cif { get; set; }
    }
}
