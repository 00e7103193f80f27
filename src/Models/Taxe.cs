/*
 * Models a tax document for Newtonsoft.Json as two lists, Terenuri and Cladiri, whose entries each
 * carry a Proprietar that in turn holds a list of Datorii. Every property is bound to a JSON key
 * by a JsonProperty attribute, and on Cladiri and Terenuri the key "CF" maps to a property named
 * Cf. Amounts and areas are mostly long, with ValoareImpozabila and Terenuri.Suprafata as double,
 * so a missing numeric key reads as 0.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace CyvaVia.Models
{
    public class Taxe
    {
        /// <summary>
        /// Null when the key is absent or null in the JSON; nothing here replaces it with an empty
        /// list.
        /// </summary>
        [JsonProperty("Terenuri")]
        public List<Terenuri> Terenuri { get; set; }

        [JsonProperty("Cladiri")]
        public List<Cladiri> Cladiri { get; set; }
    }

    public class Cladiri
    {
        [JsonProperty("CF")]
        public string Cf { get; set; }

        [JsonProperty("Topo")]
        public string Topo { get; set; }

        [JsonProperty("Tip")]
        public string Tip { get; set; }

        [JsonProperty("DestinatieCladire")]
        public string DestinatieCladire { get; set; }

        [JsonProperty("Instalatii")]
        public string Instalatii { get; set; }

        [JsonProperty("DomeniulAgricol")]
        public string DomeniulAgricol { get; set; }

        /// <summary>
        /// Stored as a long; among the numeric fields of this class only ValoareImpozabila is a
        /// double and can hold fractional values.
        /// </summary>
        [JsonProperty("ValoareInventar")]
        public long ValoareInventar { get; set; }

        [JsonProperty("AnulUltimeiReevaluari")]
        public long AnulUltimeiReevaluari { get; set; }

        [JsonProperty("Localitate")]
        public string Localitate { get; set; }

        [JsonProperty("Strada")]
        public string Strada { get; set; }

        [JsonProperty("Numar")]
        public string Numar { get; set; }

        [JsonProperty("Zona")]
        public string Zona { get; set; }

        [JsonProperty("ValoareImpozabila")]
        public double ValoareImpozabila { get; set; }

        [JsonProperty("Impozit")]
        public long Impozit { get; set; }

        [JsonProperty("TipCladireRezidential")]
        public string TipCladireRezidential { get; set; }

        /// <summary>
        /// The Rezidential and NeRezidential groups mirror each other field by field, each bound to
        /// its own suffixed JSON key; only the two Tip fields differ in type.
        /// </summary>
        [JsonProperty("ProcentDetinutRezidential")]
        public long ProcentDetinutRezidential { get; set; }

        [JsonProperty("SuprafataLocuibilRezidential")]
        public long SuprafataLocuibilRezidential { get; set; }

        [JsonProperty("SuprafataMansardaRezidential")]
        public long SuprafataMansardaRezidential { get; set; }

        [JsonProperty("SuprafataAltaRezidential")]
        public long SuprafataAltaRezidential { get; set; }

        /// <summary>
        /// Unlike TipCladireRezidential this is typed object, so it holds whatever JSON value
        /// arrives: a string, a number, null or a token.
        /// </summary>
        [JsonProperty("TipCladireNeRezidential")]
        public object TipCladireNeRezidential { get; set; }

        [JsonProperty("ProcentDetinutNeRezidential")]
        public long ProcentDetinutNeRezidential { get; set; }

        [JsonProperty("SuprafataLocuibilNeRezidential")]
        public long SuprafataLocuibilNeRezidential { get; set; }

        [JsonProperty("SuprafataMansardaNeRezidential")]
        public long SuprafataMansardaNeRezidential { get; set; }

        [JsonProperty("SuprafataAltaNeRezidential")]
        public long SuprafataAltaNeRezidential { get; set; }

        /// <summary>
        /// The same Proprietar type is used for both buildings and land entries.
        /// </summary>
        [JsonProperty("Proprietar")]
        public Proprietar Proprietar { get; set; }
    }

    public class Proprietar
    {
        [JsonProperty("Nume")]
        public string Nume { get; set; }

        [JsonProperty("Prenume")]
        public string Prenume { get; set; }

        [JsonProperty("Cnp")]
        public string Cnp { get; set; }

        [JsonProperty("TipPersoana")]
        public string TipPersoana { get; set; }

        /// <summary>
        /// Outstanding entries for this owner; null if the key is missing.
        /// </summary>
        [JsonProperty("Datorii")]
        public List<Datorii> Datorii { get; set; }
    }

    public class Datorii
    {
        [JsonProperty("Taxa")]
        public string Taxa { get; set; }

        /// <summary>
        /// RamasDePlata and Contribuabil are whole numbers (long); a missing key gives 0.
        /// </summary>
        [JsonProperty("RamasDePlata")]
        public long RamasDePlata { get; set; }

        [JsonProperty("Contribuabil")]
        public long Contribuabil { get; set; }
    }

    public class Terenuri
    {
        [JsonProperty("CF")]
        public string Cf { get; set; }

        [JsonProperty("Topo")]
        public string Topo { get; set; }

        /// <summary>
        /// Suprafata is a double here, whereas the Cladiri surface fields are long.
        /// </summary>
        [JsonProperty("Suprafata")]
        public double Suprafata { get; set; }

        [JsonProperty("SituatIn")]
        public string SituatIn { get; set; }

        [JsonProperty("Tip")]
        public string Tip { get; set; }

        [JsonProperty("TipTeren")]
        public string TipTeren { get; set; }

        [JsonProperty("Localitate")]
        public string Localitate { get; set; }

        [JsonProperty("Strada")]
        public string Strada { get; set; }

        [JsonProperty("Numar")]
        public string Numar { get; set; }

        [JsonProperty("Zona")]
        public string Zona { get; set; }

        /// <summary>
        /// ProcentDetinut is a long, so it holds whole values only.
        /// </summary>
        [JsonProperty("ProcentDetinut")]
        public long ProcentDetinut { get; set; }

        [JsonProperty("Impozit")]
        public long Impozit { get; set; }

        [JsonProperty("Proprietar")]
        public Proprietar Proprietar { get; set; }
    }
}
