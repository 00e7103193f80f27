// Stands in for AncpiGetDataLib, the client of the national land registry (eTerra) that
// EterraRepository uses. It is a small working replacement of that client: it answers from
// registry files in the folder named by the environment variable ETERRA_REGISTRY_DIR.
//
// Layout of that folder:
//   accounts.json                   [{"username": "...", "password": "..."}]
//   counties.json                   [{"id": 33, "name": "Sibiu",
//                                     "localities": [{"id": 143450, "name": "Săliște"}]}]
//                                   A county id is the WORKSPACE_ID of its features, a locality
//                                   id their ADMIN_UNIT_ID.
//   <locality id>/limite.geojson    FeatureCollection: the locality's limits
//   <locality id>/terenuri.geojson  FeatureCollection: lands (type code "T"), with the properties
//                                   ADMIN_UNIT_ID, APPLICATION_ID, AREA_VALUE,
//                                   BEGIN_LIFESPAN_VERSION, CREATED_DTM, IMMOVABLE_ID, INSPIRE_ID,
//                                   IS_ACTIVE, NATIONAL_CADASTRAL_REFERENCE, OBJECTID, STATUS,
//                                   VALID_FROM, VALID_TO, WORKSPACE_ID
//   <locality id>/cladiri.geojson   FeatureCollection: buildings (type code "C"), carrying the
//                                   IMMOVABLE_ID of the immovable they stand on
//   <locality id>/owners.json       [{"immovableId": 1001, "name": "Popescu Ion", "share": "1/1"}]
//   <locality id>/cf/<immovable id>.pdf   the land-book (CF) extract of that immovable
// A locality without its lands, buildings or owners file has none of them.
//
// An immovable is its lands and buildings with one IMMOVABLE_ID; its land-book number is the
// NATIONAL_CADASTRAL_REFERENCE of its land. County and locality names are compared lowercased,
// trimmed and without Romanian diacritics, on both sides. Pages are 1-based.
//
// Credentials are checked against accounts.json on every call. A refused account gets null from
// every method, except GetCFV2, which throws: its caller turns null into an empty document.
// An unknown county or locality also gives null; a known one with no match gives an empty list.
using AncpiGetDataLib.Models;
using CyvaVia.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace AncpiGetDataLib
{
    public class ServiceEterra
    {
        public const string RegistryDirVariable = "ETERRA_REGISTRY_DIR";

        // The files ExportAllData and ExportAllDataObj return, in the order the caller takes them.
        private static readonly string[] LayerFiles = { "limite.geojson", "terenuri.geojson", "cladiri.geojson" };

        private readonly string _username;
        private readonly string _password;

        public ServiceEterra(string username, string password)
        {
            _username = username ?? "";
            _password = password ?? "";
        }

        public class OwnersRegistryItem
        {
            public string Name { get; set; }
            public string Share { get; set; }
            public long ImmovableId { get; set; }
            public string LandBookNumber { get; set; }
        }

        public class ImmovableDetailsItem
        {
            public long ImmovableId { get; set; }
            public string LandBookNumber { get; set; }
            public string TypeCode { get; set; }
            public string NationalCadastralReference { get; set; }
            public long ObjectId { get; set; }
            public decimal Area { get; set; }
            public List<string> Owners { get; set; } = new List<string>();
        }

        public List<CountyWorkspaceEterra> GetCOUNTY_WORKSPACE()
        {
            if (!Authorized())
            {
                return null;
            }
            return ReadCounties().Select(c => new CountyWorkspaceEterra { Id = c.Id, Value = c.Name }).ToList();
        }

        public List<AdministrativeUnitEterra> GetADMINISTRATIVEUNIT(long countyId)
        {
            if (!Authorized())
            {
                return null;
            }
            RegistryCounty county = ReadCounties().FirstOrDefault(c => c.Id == countyId);
            if (county == null)
            {
                return null;
            }
            return county.Localities.Select(l => new AdministrativeUnitEterra { Id = l.Id, Value = l.Name }).ToList();
        }

        /// <summary>
        /// The locality's limits, lands and buildings as GeoJSON text, keyed by file name, in that
        /// order. The locality is found by its id; a non-empty uat or county must name it. The
        /// flag does not change the answer: the registry files hold a single form of each layer.
        /// </summary>
        public Dictionary<string, string> ExportAllData(long adminUnitId, string uat, string county, bool flag)
        {
            if (!Authorized())
            {
                return null;
            }
            Locality locality = FindLocality(adminUnitId, county, uat);
            if (locality == null)
            {
                return null;
            }
            Dictionary<string, string> result = new Dictionary<string, string>();
            foreach (string name in LayerFiles)
            {
                string path = Path.Combine(locality.Folder, name);
                result.Add(name, File.Exists(path) ? File.ReadAllText(path) : "{\"type\": \"FeatureCollection\", \"features\": []}");
            }
            return result;
        }

        /// <summary>
        /// As ExportAllData, each file deserialized to an XGeoJson. The flags do not change the
        /// answer.
        /// </summary>
        public Dictionary<string, XGeoJson> ExportAllDataObj(long adminUnitId, string county, string uat, bool flag1, bool flag2)
        {
            Dictionary<string, string> files = ExportAllData(adminUnitId, uat, county, flag1);
            if (files == null)
            {
                return null;
            }
            Dictionary<string, XGeoJson> result = new Dictionary<string, XGeoJson>();
            foreach (KeyValuePair<string, string> file in files)
            {
                result.Add(file.Key, JsonConvert.DeserializeObject<XGeoJson>(file.Value));
            }
            return result;
        }

        /// <summary>
        /// The land-book PDF of an immovable of the county whose id is workspaceId, as Base64.
        /// </summary>
        public string GetCF(string immovableId, string workspaceId)
        {
            List<Locality> localities = CountyLocalities(workspaceId);
            if (localities == null || !long.TryParse(immovableId, out long id))
            {
                return null;
            }
            foreach (Locality locality in localities)
            {
                if (ReadParts(locality).Any(p => p.ImmovableId == id))
                {
                    return ReadPdf(locality, id);
                }
            }
            return null;
        }

        /// <summary>
        /// The land-book PDF of the immovable with land-book number cf, as Base64.
        /// </summary>
        public string GetCFV2(string county, string uat, string cf)
        {
            if (!Authorized())
            {
                throw new UnauthorizedAccessException("The registry refused these credentials.");
            }
            Locality locality = FindLocality(county, uat);
            if (locality == null)
            {
                return null;
            }
            List<long> ids = ImmovableIdsByCf(ReadParts(locality), cf);
            if (ids.Count == 0)
            {
                return null;
            }
            return ReadPdf(locality, ids[0]);
        }

        /// <summary>
        /// The lands, buildings and owners of the given immovables of the county whose id is
        /// workspaceId.
        /// </summary>
        public ResponseDetail GetDetalii(List<long> ids, string workspaceId)
        {
            List<Locality> localities = CountyLocalities(workspaceId);
            if (localities == null)
            {
                return null;
            }
            ResponseDetail result = new ResponseDetail();
            foreach (Locality locality in localities)
            {
                AddDetails(result, locality, ids ?? new List<long>());
            }
            return result;
        }

        /// <summary>
        /// The lands and buildings of one immovable of the county whose id is workspaceId.
        /// </summary>
        public List<ResponseEteraParcelaDetail> GetDetaliiParcele(string immovableId, string workspaceId)
        {
            List<Locality> localities = CountyLocalities(workspaceId);
            if (localities == null)
            {
                return null;
            }
            List<ResponseEteraParcelaDetail> result = new List<ResponseEteraParcelaDetail>();
            if (!long.TryParse(immovableId, out long id))
            {
                return result;
            }
            foreach (Locality locality in localities)
            {
                List<Part> parts = ReadParts(locality);
                result.AddRange(parts.Where(p => p.ImmovableId == id).Select(p => ToDetail(p, parts)));
            }
            return result;
        }

        /// <summary>
        /// The lands, buildings and owners of the immovables with land-book number cf.
        /// </summary>
        public ResponseDetail GetDetaliiBYcf(string county, string uat, string cf)
        {
            Locality locality = AuthorizedLocality(county, uat);
            if (locality == null)
            {
                return null;
            }
            ResponseDetail result = new ResponseDetail();
            AddDetails(result, locality, ImmovableIdsByCf(ReadParts(locality), cf));
            return result;
        }

        /// <summary>
        /// The parts of type typeCode ("T" land, "C" building; empty for both) of the immovables
        /// with land-book number cf.
        /// </summary>
        public List<ResponseEteraParcelaDetail> GetDetaliiParceleBYcf(string county, string uat, string cf, string typeCode)
        {
            Locality locality = AuthorizedLocality(county, uat);
            if (locality == null)
            {
                return null;
            }
            List<Part> parts = ReadParts(locality);
            List<long> ids = ImmovableIdsByCf(parts, cf);
            return parts.Where(p => ids.Contains(p.ImmovableId) && HasType(p, typeCode)).Select(p => ToDetail(p, parts)).ToList();
        }

        /// <summary>
        /// The lands of the immovables with land-book number cf; an empty cf lists every land of
        /// the locality.
        /// </summary>
        public CfFilterResponse GetDetaliiToateParceleleBYcf(string county, string uat, string cf)
        {
            Locality locality = AuthorizedLocality(county, uat);
            if (locality == null)
            {
                return null;
            }
            List<Part> parts = ReadParts(locality);
            List<Part> lands = parts.Where(p => p.TypeCode == "T").ToList();
            if (!string.IsNullOrEmpty(cf))
            {
                List<long> ids = ImmovableIdsByCf(parts, cf);
                lands = lands.Where(p => ids.Contains(p.ImmovableId)).ToList();
            }
            CfFilterResponse result = new CfFilterResponse();
            result.Parcels = lands.Select(p => ToDetail(p, parts)).ToList();
            result.Total = result.Parcels.Count;
            return result;
        }

        /// <summary>
        /// The owners of the locality whose name contains ownerName (case and diacritics ignored)
        /// and whose immovable has land-book number cf; an empty filter matches all. One page of
        /// rowsPerPage rows, page counted from 1.
        /// </summary>
        public List<OwnersRegistryItem> FilterOwnersRegistry(string county, string uat, string ownerName, string cf, int page, int rowsPerPage)
        {
            Locality locality = AuthorizedLocality(county, uat);
            if (locality == null)
            {
                return null;
            }
            List<Part> parts = ReadParts(locality);
            IEnumerable<OwnersRegistryItem> owners = ReadOwners(locality, parts);
            if (!string.IsNullOrEmpty(ownerName))
            {
                owners = owners.Where(o => Normalise(o.Name).Contains(Normalise(ownerName)));
            }
            if (!string.IsNullOrEmpty(cf))
            {
                List<long> ids = ImmovableIdsByCf(parts, cf);
                owners = owners.Where(o => ids.Contains(o.ImmovableId));
            }
            return owners.Skip((page - 1) * rowsPerPage).Take(rowsPerPage).ToList();
        }

        /// <summary>
        /// The parts of type typeCode (empty for all) of one immovable of the locality, or of all
        /// its immovables when immovableId is 0. One page of rowsPerPage rows, page counted from 1.
        /// </summary>
        public List<ImmovableDetailsItem> GetImmovableDetails(string county, string uat, long immovableId, string typeCode, int page, int rowsPerPage)
        {
            Locality locality = AuthorizedLocality(county, uat);
            if (locality == null)
            {
                return null;
            }
            List<Part> parts = ReadParts(locality);
            List<OwnersRegistryItem> owners = ReadOwners(locality, parts);
            return parts
                .Where(p => (immovableId == 0 || p.ImmovableId == immovableId) && HasType(p, typeCode))
                .Skip((page - 1) * rowsPerPage)
                .Take(rowsPerPage)
                .Select(p => new ImmovableDetailsItem
                {
                    ImmovableId = p.ImmovableId,
                    LandBookNumber = LandBookNumber(parts, p.ImmovableId),
                    TypeCode = p.TypeCode,
                    NationalCadastralReference = p.NationalCadastralReference,
                    ObjectId = (long?)p.Properties["OBJECTID"] ?? 0,
                    Area = (decimal?)p.Properties["AREA_VALUE"] ?? 0,
                    Owners = owners.Where(o => o.ImmovableId == p.ImmovableId).Select(o => o.Name).ToList(),
                })
                .ToList();
        }

        // ---- reading the registry files ----

        private class RegistryAccount
        {
            public string Username { get; set; }
            public string Password { get; set; }
        }

        private class RegistryCounty
        {
            public long Id { get; set; }
            public string Name { get; set; }
            public List<RegistryLocality> Localities { get; set; } = new List<RegistryLocality>();
        }

        private class RegistryLocality
        {
            public long Id { get; set; }
            public string Name { get; set; }
        }

        private class RegistryOwner
        {
            public long ImmovableId { get; set; }
            public string Name { get; set; }
            public string Share { get; set; }
        }

        private class Locality
        {
            public RegistryCounty County { get; set; }
            public RegistryLocality Place { get; set; }
            public string Folder { get; set; }
        }

        // One land ("T") or building ("C") feature.
        private class Part
        {
            public string TypeCode { get; set; }
            public long ImmovableId { get; set; }
            public string NationalCadastralReference { get; set; }
            public JObject Properties { get; set; }
        }

        private static string RegistryDir()
        {
            string dir = Environment.GetEnvironmentVariable(RegistryDirVariable);
            if (string.IsNullOrEmpty(dir))
            {
                throw new InvalidOperationException(RegistryDirVariable + " is not set.");
            }
            return dir;
        }

        private static T ReadJson<T>(string path)
        {
            return JsonConvert.DeserializeObject<T>(File.ReadAllText(path));
        }

        private bool Authorized()
        {
            List<RegistryAccount> accounts = ReadJson<List<RegistryAccount>>(Path.Combine(RegistryDir(), "accounts.json"));
            return _username.Length > 0 && accounts.Any(a => a.Username == _username && a.Password == _password);
        }

        private static List<RegistryCounty> ReadCounties()
        {
            return ReadJson<List<RegistryCounty>>(Path.Combine(RegistryDir(), "counties.json"));
        }

        private static string Normalise(string text)
        {
            return (text ?? "").Trim().ToLowerInvariant()
                .Replace("ș", "s").Replace("ş", "s").Replace("ț", "t").Replace("ţ", "t")
                .Replace("ă", "a").Replace("î", "i").Replace("â", "a");
        }

        private static Locality MakeLocality(RegistryCounty county, RegistryLocality place)
        {
            return new Locality { County = county, Place = place, Folder = Path.Combine(RegistryDir(), place.Id.ToString()) };
        }

        private static Locality FindLocality(long id, string county, string uat)
        {
            foreach (RegistryCounty c in ReadCounties())
            {
                RegistryLocality place = c.Localities.FirstOrDefault(l => l.Id == id);
                if (place != null)
                {
                    bool countyMatches = string.IsNullOrEmpty(county) || Normalise(c.Name) == Normalise(county);
                    bool uatMatches = string.IsNullOrEmpty(uat) || Normalise(place.Name) == Normalise(uat);
                    return countyMatches && uatMatches ? MakeLocality(c, place) : null;
                }
            }
            return null;
        }

        // The locality named by county and uat, or null for a refused account or an unknown
        // locality.
        private Locality AuthorizedLocality(string county, string uat)
        {
            return Authorized() ? FindLocality(county, uat) : null;
        }

        private static Locality FindLocality(string county, string uat)
        {
            RegistryCounty c = ReadCounties().FirstOrDefault(x => Normalise(x.Name) == Normalise(county));
            RegistryLocality place = c?.Localities.FirstOrDefault(l => Normalise(l.Name) == Normalise(uat));
            return place == null ? null : MakeLocality(c, place);
        }

        // The localities of the county whose id is workspaceId, or null for a refused account or
        // an unknown county.
        private List<Locality> CountyLocalities(string workspaceId)
        {
            if (!Authorized() || !long.TryParse(workspaceId, out long id))
            {
                return null;
            }
            RegistryCounty county = ReadCounties().FirstOrDefault(c => c.Id == id);
            return county?.Localities.Select(l => MakeLocality(county, l)).ToList();
        }

        private static List<Part> ReadParts(Locality locality)
        {
            List<Part> parts = new List<Part>();
            AddParts(parts, Path.Combine(locality.Folder, "terenuri.geojson"), "T");
            AddParts(parts, Path.Combine(locality.Folder, "cladiri.geojson"), "C");
            return parts;
        }

        private static void AddParts(List<Part> parts, string path, string typeCode)
        {
            if (!File.Exists(path))
            {
                return;
            }
            JObject collection = JObject.Parse(File.ReadAllText(path));
            foreach (JToken feature in collection["features"] ?? new JArray())
            {
                JObject properties = feature["properties"] as JObject ?? new JObject();
                parts.Add(new Part
                {
                    TypeCode = typeCode,
                    ImmovableId = (long?)properties["IMMOVABLE_ID"] ?? 0,
                    NationalCadastralReference = (string)properties["NATIONAL_CADASTRAL_REFERENCE"] ?? "",
                    Properties = properties,
                });
            }
        }

        private static List<OwnersRegistryItem> ReadOwners(Locality locality, List<Part> parts)
        {
            string path = Path.Combine(locality.Folder, "owners.json");
            if (!File.Exists(path))
            {
                return new List<OwnersRegistryItem>();
            }
            return ReadJson<List<RegistryOwner>>(path)
                .Select(o => new OwnersRegistryItem
                {
                    Name = o.Name,
                    Share = o.Share,
                    ImmovableId = o.ImmovableId,
                    LandBookNumber = LandBookNumber(parts, o.ImmovableId),
                })
                .ToList();
        }

        private static string ReadPdf(Locality locality, long immovableId)
        {
            string path = Path.Combine(locality.Folder, "cf", immovableId + ".pdf");
            return File.Exists(path) ? Convert.ToBase64String(File.ReadAllBytes(path)) : null;
        }

        // The land-book number of an immovable: the cadastral reference of its land.
        private static string LandBookNumber(List<Part> parts, long immovableId)
        {
            return parts.FirstOrDefault(p => p.TypeCode == "T" && p.ImmovableId == immovableId)?.NationalCadastralReference ?? "";
        }

        private static List<long> ImmovableIdsByCf(List<Part> parts, string cf)
        {
            string wanted = (cf ?? "").Trim().ToLowerInvariant();
            return parts
                .Where(p => p.TypeCode == "T" && wanted.Length > 0 && p.NationalCadastralReference.Trim().ToLowerInvariant() == wanted)
                .Select(p => p.ImmovableId)
                .Distinct()
                .ToList();
        }

        private static bool HasType(Part part, string typeCode)
        {
            return string.IsNullOrEmpty(typeCode) || string.Equals(part.TypeCode, typeCode, StringComparison.OrdinalIgnoreCase);
        }

        private static ResponseEteraParcelaDetail ToDetail(Part part, List<Part> parts)
        {
            return new ResponseEteraParcelaDetail
            {
                ImmovableId = part.ImmovableId,
                LandBookNumber = LandBookNumber(parts, part.ImmovableId),
                TypeCode = part.TypeCode,
                NationalCadastralReference = part.NationalCadastralReference,
                WorkspaceId = (long?)part.Properties["WORKSPACE_ID"] ?? 0,
                AdminUnitId = (long?)part.Properties["ADMIN_UNIT_ID"] ?? 0,
                ObjectId = (long?)part.Properties["OBJECTID"] ?? 0,
                Area = (decimal?)part.Properties["AREA_VALUE"] ?? 0,
                IsActive = (int?)part.Properties["IS_ACTIVE"] ?? 0,
            };
        }

        private static void AddDetails(ResponseDetail result, Locality locality, List<long> ids)
        {
            List<Part> parts = ReadParts(locality);
            result.Parcels.AddRange(parts.Where(p => ids.Contains(p.ImmovableId)).Select(p => ToDetail(p, parts)));
            result.Owners.AddRange(ReadOwners(locality, parts).Where(o => ids.Contains(o.ImmovableId)));
        }
    }
}
