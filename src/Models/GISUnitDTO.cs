/*
 * Reduces a UnitDTO to its Id and its company's name. Name is an empty string when the company or
 * its name is null.
 */
using PELVAVIOAuthenticatorDB.Models.User;

namespace CyvaVia.Models
{
    public class GISUnitDTO
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public GISUnitDTO()
        {

        }

        public GISUnitDTO(UnitDTO unit)
        {
            Id = unit.Id;
            Name = unit?.Company?.Name ?? "";
        }
    }
}
