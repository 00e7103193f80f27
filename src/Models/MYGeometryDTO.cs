/*
 * Shapes geometry for JSON through Newtonsoft.Json in two ways: plain DTO classes with nullable
 * coordinates, and subclasses of the NetTopologySuite Point and Polygon whose class-level
 * JsonConverter attributes route their (de)serialization through nested converters. A Point is
 * written as a bare [x, y] array and read back from that array or from an object with
 * coordinates.x and coordinates.y. A Polygon is written as an object holding its geometry type, a
 * shell of {x, y} objects and a holes array of [x, y] rings, and read back into LinearRings. Only
 * X and Y are written, so other ordinates and the SRID do not travel through JSON, and each read
 * builds the geometry on a new GeometryFactory.
 */
using NetTopologySuite.Geometries;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace CyvaVia.Models
{
    // Define DTO for MYGeometry
    public class MYGeometryDTO
    {
        /// <summary>
        /// Holds a geometry type name with one outer ring and any number of inner rings; no check
        /// ties Type to the ring layout.
        /// </summary>
        public string Type{ get; set; }
        public MyLinearRing Shell { get; set; }
        public List<MyLinearRing> Holes { get; set; }
    }

    public class MyLinearRing
    {
        public List<MyCoordinate> Coordinates { get; set; }

    }

    public class MyCoordinate
    {
        /// <summary>
        /// Nullable so that a coordinate missing from the JSON stays null instead of becoming 0.
        /// </summary>
        public double? X { get; set; }
        public double? Y { get; set; }

    }

    [JsonConverter(typeof(CoordinateConverter))]
    public class Point : NetTopologySuite.Geometries.Point
    {
        public class CoordinateConverter : JsonConverter<Point>
        {
            public override void WriteJson(JsonWriter writer, Point value, JsonSerializer serializer)
            {
                // Only the first entry (index 0) of the sequence is written, so a point at (3.5,
                // 7) becomes the JSON [3.5,7].
                CoordinateSequence coordinateSequence = value.CoordinateSequence;
                writer.WriteStartArray();
                writer.WriteValue(coordinateSequence.GetX(0));
                writer.WriteValue(coordinateSequence.GetY(0));
                writer.WriteEndArray();
            }

            public override Point ReadJson(JsonReader reader, Type objectType, Point existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                // Loads the whole value as a token tree so either JSON shape can be inspected;
                // since the token is loaded on its own, Root is the token itself.
                JToken coordinates = JToken.Load(reader);
                // Reads the bare [x, y] array that WriteJson emits, or a nested "coordinates"
                // object with "x" and "y" keys.
                double x = Convert.ToDouble(coordinates is JArray ? coordinates[0] : coordinates.Root["coordinates"]["x"]);
                double y = Convert.ToDouble(coordinates is JArray ? coordinates[1] : coordinates.Root["coordinates"]["y"]);
                // Create a Coordinate object
                Coordinate coordinate = new Coordinate(x, y);

                // A fresh factory per call, so the returned point does not share the caller's
                // factory settings.
                GeometryFactory geometryFactory = new GeometryFactory();

                // Create a Point using the Coordinate and GeometryFactory
                return Create(coordinate, geometryFactory);
            }
        }

        [Newtonsoft.Json.JsonConstructor]
        public Point(CoordinateSequence coordinates, GeometryFactory factory) : base(coordinates, factory)
        {

        }

        public static Point Create(Coordinate coordinate, GeometryFactory factory)
        {
            // Builds a one-entry sequence with the factory's ordinate set and fills only X and Y,
            // so any further ordinate keeps the sequence's default.
            CoordinateSequence cs = factory.CoordinateSequenceFactory.Create(1, factory.CoordinateSequenceFactory.Ordinates);
            cs.SetOrdinate(0, Ordinate.X, coordinate.X);
            cs.SetOrdinate(0, Ordinate.Y, coordinate.Y);

            return new Point(cs, factory);
        }
    }

    [JsonConverter(typeof(PolygonConverter))]
    public class Polygon : NetTopologySuite.Geometries.Polygon
    {
        public Polygon(LinearRing shell, LinearRing[] holes, GeometryFactory factory) : base(shell, holes, factory)
        {
            
        }
        public static Polygon Create(LinearRing shell, LinearRing[] holes, GeometryFactory factory)
        {
            return new Polygon(shell, holes,  factory);
        }
        public class PolygonConverter : JsonConverter<Polygon>
        {
            public override void WriteJson(JsonWriter writer, Polygon value, JsonSerializer serializer)
            {
                writer.WriteStartObject();

                // Write Type
                writer.WritePropertyName("type");
                writer.WriteValue(value.GeometryType);

                // Write Shell
                writer.WritePropertyName("shell");
                writer.WriteStartObject();
                writer.WritePropertyName("coordinates");
                // The shell is written as {x, y} objects while holes use [x, y] arrays; ReadJson
                // reads both forms.
                WriteCoordinatesShell(writer, value.Shell.Coordinates);
                writer.WriteEndObject();

                // Write Holes
                writer.WritePropertyName("holes");
                writer.WriteStartArray();
                // An empty Holes array writes "holes": [], which ReadJson needs, since it reads
                // that key without a null check.
                foreach (var hole in value.Holes)
                {
                    WriteCoordinates(writer, hole.Coordinates);
                }
                writer.WriteEndArray();

                writer.WriteEndObject();
            }

            public override Polygon ReadJson(JsonReader reader, Type objectType, Polygon existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                JObject shellO = JObject.Load(reader);
                // The shell array is turned back into text and re-parsed by ReadCoordinates, so
                // the shell goes through the same string-based parse as each hole.
                var shell = ReadCoordinates(shellO["shell"]["coordinates"].ToString());

                // Each hole is read with ReadCoordinates, which takes the [x, y] pairs that
                // WriteJson writes for holes as well as {x, y} objects.
                JArray[] holes = shellO["holes"].ToObject<JArray[]>();
                // LinearRing needs a closed point list (first equals last), so the repeated
                // closing coordinate written by WriteJson must still be present.
                LinearRing sh = new LinearRing(shell);

                LinearRing[] holesArray = new LinearRing[holes.Length];
                for (int i = 0; i < holes.Length; i++)
                {
                    var hole = ReadCoordinates(holes[i].ToString());
                    holesArray[i] = new LinearRing(hole);
                }

                GeometryFactory geometryFactory = new GeometryFactory();
                return new Polygon(sh, holesArray, geometryFactory);
            }

            private void WriteCoordinates(JsonWriter writer, Coordinate[] coordinates)
            {
                // Writes one ring as an array of [x, y] pairs, e.g. a unit square hole becomes
                // [[0,0],[1,0],[1,1],[0,1],[0,0]].
                writer.WriteStartArray();
                foreach (var coordinate in coordinates)
                {
                    writer.WriteStartArray();
                    writer.WriteValue(coordinate.X);
                    writer.WriteValue(coordinate.Y);
                    writer.WriteEndArray();
                }
                writer.WriteEndArray();
            }
            private void WriteCoordinatesShell(JsonWriter writer, Coordinate[] coordinates)
            {
                // Writes one ring as an array of {"x":..,"y":..} objects; ReadCoordinates reads
                // the x and y members by name, so these lowercase keys must match.
                writer.WriteStartArray();
                foreach (var coordinate in coordinates)
                {
                    writer.WriteStartObject();
                    writer.WritePropertyName("x");
                    writer.WriteValue(coordinate.X);
                    writer.WritePropertyName("y");
                    writer.WriteValue(coordinate.Y);
                    writer.WriteEndObject();
                }
                writer.WriteEndArray();
            }

            private Coordinate[] ReadCoordinates(string coordinatesJson)
            {
                try
                {
                    // Expects JSON array text; non-array or malformed input makes JArray.Parse
                    // throw, and the exception is rethrown to the caller.
                    JArray coordinatesArray = JArray.Parse(coordinatesJson);
                    var coordinates = new Coordinate[coordinatesArray.Count];
                    for (int i = 0; i < coordinatesArray.Count; i++)
                    {
                        // Typed dynamic so one line handles both a JArray pair and a JObject with
                        // x and y members; item[0].Value is the raw number inside the JValue.
                        dynamic item = coordinatesArray[i];
                        // An [x, y] pair is read by position. A missing x or y yields null through
                        // ?., and assigning null to double throws at run time rather than
                        // defaulting to zero.
                        double x = item is JArray ? item[0].Value : item.x?.Value;
                        double y = item is JArray ? item[1].Value : item.y?.Value;
                        coordinates[i] = new Coordinate(x, y);
                    }
                    return coordinates;
                }catch(Exception ex)
                {
                    throw ex;
                }
            }
        }
    }
}
