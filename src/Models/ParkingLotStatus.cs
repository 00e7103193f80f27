/*
 * Defines parking lot statuses with explicit numbers 26 to 29; any numeric form of these values
 * changes if they are renumbered.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace CyvaVia.Models
{
    public enum ParkingLotStatus
    {
        liber = 26,
        [JsonProperty("cerere în procesare")]
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        cerereinprocesare = 27,
        [JsonProperty("închiriat")]
        inchiriat = 28,
        indisponibil = 29,
    }
}
