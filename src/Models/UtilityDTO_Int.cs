/*
 * Pairs an integer Id with a Name, settable through either constructor or the properties.
 */
namespace CyvaVia.Models
{
    public class UtilityDTO_Int
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public UtilityDTO_Int()
        {
        }
        public UtilityDTO_Int(int id, string name)
        {
            Id = id;
            Name = name;
        }
    }


}
