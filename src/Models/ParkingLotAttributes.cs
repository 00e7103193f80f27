/*
 * Defines the attribute set of a parking-lot feature as it appears in JSON, with each key spelled
 * out through JsonProperty. It also adds an extension method that turns a ParkingLotStatus value
 * into the status text used in that data.
 */
using Newtonsoft.Json;

namespace CyvaVia.Models
{
    public class ParkingLotAttributes
    {
        /// <summary>
        /// The JSON key contains a space, so this attribute links it to a property name without
        /// one; the same applies to "Identificare foto".
        /// </summary>
        [JsonProperty("Identificator unic")]
        public string Identificatorunic { get; set; }


        [JsonProperty("Stare")]
        public string Stare { get; set; }


        [JsonProperty("Adresa")]
        public string Adresa { get; set; }


        [JsonProperty("Denumire")]
        public string Denumire { get; set; }

        [JsonProperty("Identificare foto")]
        public string Identificarefoto { get; set; }

        [JsonProperty("Handicap")]
        public string Handicap { get; set; }

        [JsonProperty("MWShapeID")]
        public string MWShapeID { get; set; }
    }

    public static class Extensions
    {
        /// <summary>
        /// Each of the four named statuses maps to fixed text, for example cerereinprocesare
        /// becomes "cerere în procesare" and inchiriat becomes "închiriat". Any other value,
        /// including an integer cast to the enum, gives an empty string.
        /// </summary>
        public static string GetJsonProperty(this ParkingLotStatus parkingLotStatus)
        {
            switch (parkingLotStatus)
            {
                case ParkingLotStatus.liber:
                    return "liber";
                case ParkingLotStatus.cerereinprocesare:
                    return "cerere în procesare";
                case ParkingLotStatus.inchiriat:
                    return "închiriat";
                case ParkingLotStatus.indisponibil:
                    return "indisponibil";
                default:
                    return string.Empty;
            }
            
        }
    }

   
}
