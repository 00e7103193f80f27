/*
 * Connects a unit's stored cadastral-service settings to local tables, file storage and remote
 * lookups. UpdateEterraLayers exports the unit's data and hands each export to AddFile, which
 * uploads it and points the matching layers' VectorUrl at the stored blob. UpdateEterraBD copies
 * one county and city's parcel export into EterraUnits and EterraLands. DownloadCFPDFBYCadastral
 * searches those tables by cadastral reference and, when the unit or parcel is missing or stale,
 * refreshes them before asking ServiceEterra for the land-book document. Most other public methods
 * either normalize county and city with NoRODiacritics or read the unit's stored account, call one
 * ServiceEterra method, and return null when they fail. GetGisDataByCF instead calls an HTTP API
 * with a bearer token.
 */
using AncpiGetDataLib;
using AncpiGetDataLib.Models;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using System.Text;
using PELVAVIOAuthenticatorDB.Models.User;
using PELVAVIODocumentManagementSystem_Backend_Service.Models.DocumentManageement;
using SELVOLIO_Backend_v2_DB.Models;
using SELVOLIO_Backend_v2_DB.Models.ContextGeneral;
using CyvaVia.Interfaces.Repositories;
using CyvaVia.Interfaces.Services;
using CyvaVia.Models;
using CyvaVia.Services;

namespace CyvaVia.Repositories
{
    /// <summary>
    /// Every ServiceEterra instance is built per call from either request credentials or the unit's
    /// stored configuration, so no remote session is kept between calls.
    /// </summary>
    public class EterraRepository : IEterraRepository
    {

        /// <summary>
        /// Shared context for layers, unit configurations, EterraUnits and EterraLands; writes go
        /// through _db.Instance.SaveChanges.
        /// </summary>
        private readonly IGISV2ApplicationDbContext _db;
        /// <summary>
        /// Source of the per-unit configuration that holds the cadastral account, county, city and
        /// last layer update time.
        /// </summary>
        private readonly IUnitRepository _unitRepository;
        private readonly IFileManagerGISService _fileManagerService;
        /// <summary>
        /// Read only by GetGisDataByCF, for the GisDataApi credentials.
        /// </summary>
        private readonly IConfiguration _configuration;
        public EterraRepository(IGISV2ApplicationDbContext db, IFileManagerGISService fileManagerService, IUnitRepository unitRepository, IConfiguration configuration)
        {
            _db = db;
            _fileManagerService = fileManagerService;
            _unitRepository = unitRepository;
            _configuration = configuration;
        }

        /// <summary>
        /// Refreshes the unit's cadastral layers and returns the resulting last-update time; any
        /// exception yields DateTime.MinValue, and a skipped refresh returns the stored time.
        /// </summary>
        public async Task<DateTime> UpdateEterraLayers(int unitId)
        {
            try
            {
                GISUATCofigDTO uat = await _unitRepository.GetConfigUat(unitId, null, isInternal: true);
                // A refresh needs a configured administrative unit id and more than one whole
                // elapsed day: 47 hours gives Days = 1 and is skipped, while 48 hours gives 2 and
                // runs. A null stored time counts as DateTime.MinValue, so a unit never updated
                // always qualifies.
                if (uat != null && uat.AdministrativeUnitIdEterra > 0 && (DateTime.Now - (uat.LastEterraUpdate ?? DateTime.MinValue)).Days > 1)
                {
                    ServiceEterra s = new ServiceEterra(uat.UserNameEterra, uat.PasswordEterra);
                    // Each entry's key is used as the upload file name and its value as the file
                    // text, encoded to UTF-8 bytes.
                    Dictionary<string, string> exportedFiles = s.ExportAllData(uat.AdministrativeUnitIdEterra, uat.UatEterra, uat.CountyEterra, false);
                    if (exportedFiles != null)
                    {
                        // Layers are picked by a case-insensitive category name and then split by
                        // name fragments; a layer whose name holds more than one fragment lands in
                        // more than one list and gets more than one upload.
                        List<Layer> eterraLayers = _db.Layers.Where(x => x.UnitId == unitId && x.Category.Name.ToLower() == "eterra").ToList();
                        List<Layer> limite = eterraLayers.Where(x => x.Name.ToLower().Contains("limit")).ToList();
                        List<Layer> terenuri = eterraLayers.Where(x => x.Name.ToLower().Contains("teren")).ToList();
                        List<Layer> cladiri = eterraLayers.Where(x => x.Name.ToLower().Contains("cladi")).ToList();
                        // Export entries are matched to layers by position: entry 0 goes to the
                        // limit layers, entry 1 to land layers, entry 2 to building layers, and
                        // any later entry is ignored. The mapping therefore depends on the order
                        // in which the dictionary enumerates its entries.
                        for (int i = 0; i < exportedFiles.Count; i++)
                        {
                            var exportedFile = exportedFiles.ToList()[i];
                            if (i == 0)
                            {
                                foreach (Layer l in limite)
                                {
                                    // Every matching layer gets its own upload of the same
                                    // content, so each layer ends up with its own file id and URL.
                                    byte[] bytes = System.Text.Encoding.UTF8.GetBytes(exportedFile.Value);
                                    await AddFile(unitId, l.Id, exportedFile.Key, bytes);
                                }
                            }
                            if (i == 1)
                            {
                                foreach (Layer l in terenuri)
                                {
                                    byte[] bytes = System.Text.Encoding.UTF8.GetBytes(exportedFile.Value);
                                    await AddFile(unitId, l.Id, exportedFile.Key, bytes);
                                }
                            }

                            if (i == 2)
                            {
                                foreach (Layer l in cladiri)
                                {
                                    byte[] bytes = System.Text.Encoding.UTF8.GetBytes(exportedFile.Value);
                                    await AddFile(unitId, l.Id, exportedFile.Key, bytes);
                                }
                            }
                        }
                        // The stamp is written only after a non-null export; it goes both to the
                        // DTO and to the tracked configuration row. First throws when the unit has
                        // no configuration row, which ends in the MinValue return.
                        uat.LastEterraUpdate = DateTime.Now;
                        _db.GisunitConfigurations.First(x => x.UnitId == unitId).LastEterraUpdate = uat.LastEterraUpdate;
                        _db.Instance.SaveChanges();
                        return uat.LastEterraUpdate ?? DateTime.MinValue;
                    }
                }
                return uat.LastEterraUpdate ?? DateTime.MinValue;
            }
            catch (Exception)
            {
                return DateTime.MinValue;
            }

        }

        /// <summary>
        /// Upserts the parcels of one county and city into EterraUnits and EterraLands. Names are
        /// matched lowercase and without diacritics, so "Brașov" and "brasov" match. Nothing
        /// happens unless both county and city are given and the county is found, and every
        /// exception is swallowed, so callers learn the outcome only by querying the tables again.
        /// </summary>
        public void UpdateEterraBD(string county, string city, ServiceEterra s)
        {

            try
            {
                bool isFirst = true;
                List<CountyWorkspaceEterra> counties = s.GetCOUNTY_WORKSPACE();

                if (county != null)
                {
                    CountyWorkspaceEterra workspace = counties.Where(x => NoRODiacritics(x.Value.ToLower()) == NoRODiacritics(county.ToLower())).FirstOrDefault();
                    if (workspace != null)
                    {
                        List<AdministrativeUnitEterra> units = s.GetADMINISTRATIVEUNIT(workspace.Id);
                        if (units != null)
                        {
                            if (city != null)
                            {
                                AdministrativeUnitEterra localitate = units.Where(x => NoRODiacritics(x.Value.ToLower()) == NoRODiacritics(city.ToLower())).FirstOrDefault();
                                EterraUnit unit = _db.EterraUnits.Where(x => x.CityEterraId == localitate.Id).FirstOrDefault();

                                // The value 11 forces a download for a unit not stored yet. A
                                // stored unit is refreshed only after more than 10 whole days,
                                // e.g. 10 days 23 hours gives Days = 10 and is skipped, or when it
                                // has no lands at all.
                                int days = 11;
                                if (unit != null)
                                {
                                    days = (DateTime.Now - unit.LastUpdate).Days;
                                    // With no stored lands, isFirst later skips the per-parcel
                                    // lookup because every parcel will be new.
                                    isFirst = !_db.EterraLands.Any(x => x.EterraUnitId == unit.Id);
                                    if (isFirst)
                                    {
                                        days = 11;
                                    }
                                }
                                if (days > 10)
                                {

                                    // Only the entry at index 1 is read as the parcel collection;
                                    // with fewer than two entries the method returns before
                                    // touching any table.
                                    Dictionary<string, XGeoJson> objects = s.ExportAllDataObj(localitate.Id, county, city, false, true);
                                    if (objects != null)
                                    {
                                        if (objects.Count < 2)
                                        {
                                            return;
                                        }
                                        var o = objects.ToList()[1];
                                        XGeoJson obj = o.Value;
                                        // Properties are cast into a flat shape, and the
                                        // geometry's coordinates are kept as a JSON string.
                                        // AREA_VALUE is cast to a non-nullable decimal, so a
                                        // parcel without an area throws and ends the update before
                                        // the unit or any land is written.
                                        var parcels = obj.Features.Select(x => new
                                        {
                                            ADMIN_UNIT_ID = (long?)x.Properties.ADMIN_UNIT_ID,
                                            APPLICATION_ID = (long?)x.Properties.APPLICATION_ID,
                                            AREA_VALUE = (decimal)x.Properties.AREA_VALUE,
                                            BEGIN_LIFESPAN_VERSION = (long?)x.Properties.BEGIN_LIFESPAN_VERSION,
                                            CREATED_DTM = (long?)x.Properties.CREATED_DTM,
                                            IMMOVABLE_ID = (long?)x.Properties.IMMOVABLE_ID,
                                            INSPIRE_ID = (string)x.Properties.INSPIRE_ID,
                                            IS_ACTIVE = (int?)x.Properties.IS_ACTIVE,
                                            NATIONAL_CADASTRAL_REFERENCE = (string)x.Properties.NATIONAL_CADASTRAL_REFERENCE,
                                            OBJECTID = (long?)x.Properties.OBJECTID,
                                            STATUS = (int?)x.Properties.STATUS,
                                            VALID_FROM = (long?)x.Properties.VALID_FROM,
                                            VALID_TO = (long?)x.Properties.VALID_TO,
                                            WORKSPACE_ID = (int?)x.Properties.WORKSPACE_ID,
                                            Coordinates = JsonConvert.SerializeObject(x.Geometry.Coordinates),

                                        }).ToList();
                                        // The unit row is created or refreshed with the names and
                                        // ids found remotely; LastUpdate is set to now before the
                                        // lands are saved.
                                        if (unit == null)
                                        {
                                            unit = new EterraUnit();
                                            unit.LastUpdate = DateTime.Now;
                                            unit.County = workspace.Value;
                                            unit.City = localitate.Value;
                                            unit.CityEterraId = localitate.Id;
                                            unit.CountyEterraId = workspace.Id;
                                            _db.EterraUnits.Add(unit);
                                        }
                                        else
                                        {
                                            unit.LastUpdate = DateTime.Now;
                                            unit.County = workspace.Value;
                                            unit.City = localitate.Value;
                                            unit.CityEterraId = localitate.Id;
                                            unit.CountyEterraId = workspace.Id;
                                        }
                                        // Saving here first gives a newly added unit its Id before
                                        // the lands copy unit.Id.
                                        _db.Instance.SaveChanges();
                                        // Each parcel is matched on unit Id and ImmovableId. The
                                        // lookup queries the database, so lands added earlier in
                                        // this same pass are not seen until the final save.
                                        // Parcels missing from the export are left in the table
                                        // unchanged, and null values become 0 or "".
                                        parcels.ForEach(x =>
                                        {
                                            EterraLand land = null;
                                            if (!isFirst)
                                            {
                                                land = _db.EterraLands.Where(s => s.EterraUnitId == unit.Id && s.ImmovableId == x.IMMOVABLE_ID).FirstOrDefault();
                                            }
                                            if (land == null)
                                            {
                                                land = new EterraLand();
                                                land.EterraUnitId = unit.Id;
                                                land.AdminUnitId = x.ADMIN_UNIT_ID ?? 0;
                                                land.ApplicationId = x.APPLICATION_ID ?? 0;
                                                land.AreaValue = x.AREA_VALUE;
                                                land.BeginLifespanVersion = x.BEGIN_LIFESPAN_VERSION ?? 0;
                                                land.CreatedDtm = x.CREATED_DTM ?? 0;
                                                land.ImmovableId = x.IMMOVABLE_ID ?? 0;
                                                land.InspireId = x.INSPIRE_ID ?? "";
                                                land.IsActive = x.IS_ACTIVE ?? 0;
                                                land.NationalCadastralReference = x.NATIONAL_CADASTRAL_REFERENCE ?? "";
                                                land.Objectid = x.OBJECTID ?? 0;
                                                land.Status = x.STATUS ?? 0;
                                                land.ValidFrom = x.VALID_FROM ?? 0;
                                                land.ValidTo = x.VALID_TO ?? 0;
                                                land.WorkspaceId = x.WORKSPACE_ID ?? 0;
                                                land.Geometry = x.Coordinates;
                                                _db.EterraLands.Add(land);
                                            }
                                            else
                                            {
                                                land.EterraUnitId = unit.Id;
                                                land.AdminUnitId = x.ADMIN_UNIT_ID ?? 0;
                                                land.ApplicationId = x.APPLICATION_ID ?? 0;
                                                land.AreaValue = x.AREA_VALUE;
                                                land.BeginLifespanVersion = x.BEGIN_LIFESPAN_VERSION ?? 0;
                                                land.CreatedDtm = x.CREATED_DTM ?? 0;
                                                land.ImmovableId = x.IMMOVABLE_ID ?? 0;
                                                land.InspireId = x.INSPIRE_ID ?? "";
                                                land.IsActive = x.IS_ACTIVE ?? 0;
                                                land.NationalCadastralReference = x.NATIONAL_CADASTRAL_REFERENCE ?? "";
                                                land.Objectid = x.OBJECTID ?? 0;
                                                land.Status = x.STATUS ?? 0;
                                                land.ValidFrom = x.VALID_FROM ?? 0;
                                                land.ValidTo = x.VALID_TO ?? 0;
                                                land.WorkspaceId = x.WORKSPACE_ID ?? 0;
                                                land.Geometry = x.Coordinates;
                                            }
                                        });
                                        // All land inserts and updates are stored in one save.
                                        _db.Instance.SaveChanges();
                                    }
                                }

                            }
                        }
                    }
                }
            }
            catch (Exception)
            {

            }

        }

        /// <summary>
        /// Uploads one file through the file manager service under user id 0, then, when a non-zero
        /// file id comes back, sets the layer's VectorUrl.
        /// </summary>
        private async Task AddFile(int unitId, int layerId, string filename, byte[] bytes)
        {
            List<FormFileLikeDTO> files = new List<FormFileLikeDTO>();
            int adminUserId = 0;


            // The content type is "application/" plus the text after the last dot, so
            // "parcele.geojson" gives "application/geojson"; a name without a dot uses the whole
            // name.
            FormFileLikeDTO f = new FormFileLikeDTO()
            {
                FileName = filename,
                Name = filename,
                FileBytes = bytes,
                Length = bytes.Length,
                ContentType = "application/" + string.Join("", [filename.Split(".").Last()])
            };
            files.Add(f);
            var fileIds = await _fileManagerService.UploadFilesToAzure(files, unitId, adminUserId);
            if ((fileIds.Item2 ?? 0) != 0)
            {
                // The token is the JSON list [unitId, fileId], e.g. [12, 345], which is encrypted
                // to form the blob reference.
                List<int> tokenValues = new List<int>()
                    {
                      unitId,
                        fileIds.Item2 ?? 0,
                    };
                string encryptedId = EncryptDecryptServices.EncryptString(JsonConvert.SerializeObject(tokenValues), "");
                encryptedId = encryptedId.Replace("+", "PLUS").Replace("/", "BARA");

                Layer layer = _db.Layers.FirstOrDefault(l => l.Id == layerId);
                layer.VectorUrl = $"blob://{encryptedId}";
                _db.Instance.SaveChanges();
            }
        }



        /// <summary>
        /// Looks the land-book PDF up by its number with the unit's stored eterra settings.
        /// </summary>
        public byte[] GetCFDocument(string cf, int unitId)
        {
            // Blocks on the asynchronous configuration read, then delegates to
            // DownloadCFPDFBYCadastral with the unit's stored account, county and city.
            GISUATCofigDTO uat = _unitRepository.GetConfigUat(unitId, null, isInternal: true).GetAwaiter().GetResult();
            return DownloadCFPDFBYCadastral(new CF_PDF_ReqDTO { username = uat.UserNameEterra, password = uat.PasswordEterra, county = uat.CountyEterra, uat = uat.UatEterra, cf = cf });
        }


        /// <summary>
        /// Returns the GIS API's response body for a land-book number, or an empty string when the
        /// token request or data request fails or the token is empty.
        /// </summary>
        public async Task<string> GetGisDataByCF(string cf, int unitId)
        {
            var config = await _unitRepository.GetConfigUat(unitId, null, isInternal: true);
            var unit = await _unitRepository.GetUnit(unitId, null);

            // Get the API URL from configuration
            string apiUrl = config.PelvavioApiDomainUrl ?? "https://api.gisdata.example";
            try
            {
                // The API account comes from the host's settings GisDataApi:Username and
                // GisDataApi:Password.
                var user = new { Username = _configuration["GisDataApi:Username"], Password = _configuration["GisDataApi:Password"] };
                string json = Newtonsoft.Json.JsonConvert.SerializeObject(user);
                var body = new StringContent(json, Encoding.UTF8, "application/json");

                // Create HttpClient instance
                using (var client = new HttpClient())
                {
                    // Get JWT token by posting the username and password to the authenticate API
                    using var tokenResponse = await client.PostAsync($"{apiUrl}/api/authorize/tokenBody", body).ConfigureAwait(false);
                    // A non-success status throws here and ends in the empty-string return.
                    tokenResponse.EnsureSuccessStatusCode();

                    // The whole response body is used as the bearer token, with no JSON parsing.
                    string token = await tokenResponse.Content.ReadAsStringAsync();

                    if (!string.IsNullOrEmpty(token))
                    {
                        // Add the JWT token to the Authorization header for Bearer authentication
                        client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);

                        // Make a request to the GetGisData endpoint with the token
                        string cif = unit.Company.Cif == "14146589" ? "4241222" : unit.Company.Cif;
                        var objectResponse = await client.GetAsync($"{apiUrl}/api/gis/{cif}/{cf}").ConfigureAwait(false);
                        objectResponse.EnsureSuccessStatusCode();

                        // Read the response
                        string objectString = await objectResponse.Content.ReadAsStringAsync();
                        return objectString;
                    }
                }
            }
            catch (Exception)
            {
            }

            return string.Empty; // Return empty if there is an error or no token
        }


        /// <summary>
        /// Fetches a land-book document by immovable and workspace id using the unit's stored
        /// account. Missing settings become empty strings. The response is decoded from Base64, and
        /// null or invalid text ends in a null return.
        /// </summary>
        public async Task<byte[]> GetCFDocumentAsync(string IMMOVABLE_ID, string WORKSPACE_ID, int unitId)
        {

            GISUATCofigDTO uat = await _unitRepository.GetConfigUat(unitId, null, isInternal: true);
            VizualizareCFRequest req = new VizualizareCFRequest();
            req.username = uat.UserNameEterra ?? "";
            req.password = uat.PasswordEterra ?? "";
            req.county = uat.CountyEterra ?? "";
            req.uat = uat.UatEterra ?? "";
            ServiceEterra s = new ServiceEterra(req.username, req.password);
            var response = s.GetCF(IMMOVABLE_ID, WORKSPACE_ID);





            try
            {
                // Decode the Base64 string to get a byte array

                byte[] bytes = Convert.FromBase64String(response);
                // Now you have your PDF as a byte array
                return bytes;
            }
            catch (Exception)
            {
            }

            return null;




        }
        /// <summary>
        /// Lowercase-only replacement of six Romanian letters: comma-below ș and ț, ă, î, â and
        /// cedilla ş. Callers lowercase first, e.g. "Mureș" becomes "mureș" and then "mures".
        /// </summary>
        string NoRODiacritics(string text)
        {

            text = text.Replace("ș", "s").Replace("ț", "t").Replace("ă", "a").Replace("î", "i").Replace("â", "a").Replace("ş", "s");
            return text;
        }
        /// <summary>
        /// Returns the land-book document for a cadastral reference through the local parcel
        /// tables, or null when the guards fail, no unit or parcel is found, or decoding fails. A
        /// request is refused when both username and password are empty or the reference has fewer
        /// than 4 characters.
        /// </summary>
        public byte[] DownloadCFPDFBYCadastral(CF_PDF_ReqDTO req)
        {
            if (req?.username.Length == 0 && req?.password.Length == 0)
            {
                return null;
            }
            if (req?.cf.Length < 4)
            {
                return null;
            }
            if (req?.county.Length < 0)
            {
                return null;
            }
            if (req?.uat.Length < 0)
            {
                return null;
            }

            // County and city are overwritten on the caller's request object with their normalized
            // form, which is also the form UpdateEterraBD receives.
            req.county = NoRODiacritics((req?.county ?? "").ToLower());
            req.uat = NoRODiacritics((req?.uat ?? "").ToLower());
            ServiceEterra s = new ServiceEterra(req?.username, req?.password);
            // All units are loaded so the name match can run NoRODiacritics in memory.
            List<EterraUnit> allUnits = _db.EterraUnits.ToList();
            EterraUnit unitEterra = allUnits.Where(x => NoRODiacritics(x.County.ToLower()) == req.county && NoRODiacritics(x.City.ToLower()) == req.uat).FirstOrDefault();
            if (unitEterra == null)
            {
                // An unknown unit triggers a synchronous download, after which the tables are read
                // again.
                UpdateEterraBD(req.county, req.uat, s);

                allUnits = _db.EterraUnits.ToList();
                unitEterra = allUnits.Where(x => NoRODiacritics(x.County.ToLower()) == req.county && NoRODiacritics(x.City.ToLower()) == req.uat).FirstOrDefault();
            }
            if (unitEterra != null)
            {
                EterraLand parcel = _db.EterraLands.Where(s => s.EterraUnitId == unitEterra.Id && s.NationalCadastralReference.ToLower() == req.cf.ToLower()).FirstOrDefault();
                if (parcel == null)
                {
                    // This download runs only if UpdateEterraBD finds the unit more than 10 days
                    // old or without lands. A reference missing from a freshly synced unit
                    // therefore stays missing and yields null.
                    UpdateEterraBD(req.county, req.uat, s);
                    parcel = _db.EterraLands.Where(s => s.EterraUnitId == unitEterra.Id && s.NationalCadastralReference.ToLower() == req.cf.ToLower()).FirstOrDefault();
                }
                else
                {
                    int days = (DateTime.Now - unitEterra.LastUpdate).Days;
                    bool hasParcels = _db.EterraLands.Any(x => x.EterraUnitId == unitEterra.Id);
                    if (days > 10 || !hasParcels)
                    {
                        // When the parcel is found but the unit is stale or empty, the refresh
                        // starts in the background without being awaited, and the current row is
                        // used for this request.
                        _ = Task.Run(() =>
                        {
                            UpdateEterraBD(req.county, req.uat, s);

                        });
                    }
                }
                if (parcel != null)
                {
                    // The stored ImmovableId and WorkspaceId are sent as strings, and the Base64
                    // reply is decoded into the document bytes.
                    var response = s.GetCF(parcel.ImmovableId.ToString(), parcel.WorkspaceId.ToString());





                    try
                    {
                        // Decode the Base64 string to get a byte array

                        byte[] bytes = Convert.FromBase64String(response);
                        // Now you have your PDF as a byte array
                        return bytes;
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            return null;
        }


        /// <summary>
        /// Same guards and normalization as DownloadCFPDFBYCadastral, but the document is requested
        /// directly by county, city and reference, without the local tables; any failure returns
        /// null.
        /// </summary>
        public byte[] DownloadCFPDFBYCadastralV2(CF_PDF_ReqDTO req)
        {
            if (req?.username.Length == 0 && req?.password.Length == 0)
            {
                return null;
            }
            if (req?.cf.Length < 4)
            {
                return null;
            }
            if (req?.county.Length < 0)
            {
                return null;
            }
            if (req?.uat.Length < 0)
            {
                return null;
            }

            req.county = NoRODiacritics((req?.county ?? "").ToLower());
            req.uat = NoRODiacritics((req?.uat ?? "").ToLower());
            ServiceEterra s = new ServiceEterra(req?.username ?? "", req?.password ?? "");

            try
            {
                var response = s.GetCFV2(req.county, req.uat, req.cf) ?? "";


                // Decode the Base64 string to get a byte array

                byte[] bytes = Convert.FromBase64String(response);
                // Now you have your PDF as a byte array
                return bytes;
            }
            catch (Exception)
            {
            }


            return null;
        }
        /// <summary>
        /// Searches the owners registry by reference or owner name. A request is refused only when
        /// the reference has fewer than 4 characters and the owner name fewer than 2, so cf "12"
        /// with owner "Po" still passes. Paging defaults to page 1 with 10 rows.
        /// </summary>
        public List<ServiceEterra.OwnersRegistryItem> FilterOwnersRegistry(CF_PDF_ReqDTO req)
        {
            if (req?.username.Length == 0 && req?.password.Length == 0)
            {
                return null;
            }
            if (req?.cf.Length < 4 && (req?.Proprietar ?? "").Length < 2)
            {
                return null;
            }
            if (req?.county.Length < 0)
            {
                return null;
            }
            if (req?.uat.Length < 0)
            {
                return null;
            }

            req.county = NoRODiacritics((req?.county ?? "").ToLower());
            req.uat = NoRODiacritics((req?.uat ?? "").ToLower());
            ServiceEterra s = new ServiceEterra(req?.username ?? "", req?.password ?? "");

            try
            {
                var response = s.FilterOwnersRegistry(req.county, req.uat, req.Proprietar ?? "", req.cf, req.PageNr ?? 1, req.RowsPerPage ?? 10);
                return response;
            }
            catch (Exception)
            {
            }


            return null;
        }

        /// <summary>
        /// A negative ImmovableId is refused. Missing values default to immovable id 0, type code
        /// "T", page 1 and 10 rows, and any exception returns null.
        /// </summary>
        public List<ServiceEterra.ImmovableDetailsItem> GetImmovableDetails(CF_PDF_ReqDTO req)
        {
            if (req?.username.Length == 0 && req?.password.Length == 0)
            {
                return null;
            }
            if (req?.ImmovableId < 0)
            {
                return null;
            }
            if (req?.county.Length < 0)
            {
                return null;
            }
            if (req?.uat.Length < 0)
            {
                return null;
            }

            req.county = NoRODiacritics((req?.county ?? "").ToLower());
            req.uat = NoRODiacritics((req?.uat ?? "").ToLower());
            ServiceEterra s = new ServiceEterra(req?.username ?? "", req?.password ?? "");

            try
            {
                var response = s.GetImmovableDetails(req.county, req.uat, req.ImmovableId ?? 0, req.ImmovableTypeCode ?? "T", req.PageNr ?? 1, req.RowsPerPage ?? 10);
                return response;
            }
            catch (Exception)
            {
            }


            return null;
        }



        /// <summary>
        /// Runs only when the stored password is non-empty and otherwise returns null; exceptions
        /// from GetDetaliiParcele are not caught here and reach the caller.
        /// </summary>
        public async Task<List<ResponseEteraParcelaDetail>?> GetParcelDetailsAsync(string IMMOVABLE_ID, string WORKSPACE_ID, int unitId)
        {
            GISUATCofigDTO uat = await _unitRepository.GetConfigUat(unitId, null, isInternal: true);
            if (uat.PasswordEterra.Length > 0)
            {
                VizualizareCFRequest req = new VizualizareCFRequest();
                req.username = uat.UserNameEterra ?? "";
                req.password = uat.PasswordEterra ?? "";
                req.county = uat.CountyEterra ?? "";
                req.uat = uat.UatEterra ?? "";
                ServiceEterra s = new ServiceEterra(req.username, req.password);
                var detalii = s.GetDetaliiParcele(IMMOVABLE_ID, WORKSPACE_ID);





                try
                {
                    return detalii;
                }
                catch (Exception)
                {
                }
            }


            return null;
        }


        /// <summary>
        /// Same guard as FilterOwnersRegistry; the immovable type code defaults to "T". The method
        /// contains no await, so it completes synchronously.
        /// </summary>
        public async Task<List<ResponseEteraParcelaDetail>?> GetParcelDetailsBYcfAsync(CF_PDF_ReqDTO req)
        {
            if (req?.username.Length == 0 && req?.password.Length == 0)
            {
                return null;
            }
            if (req?.cf.Length < 4 && (req?.Proprietar??"").Length < 2)
            {
                return null;
            }
            if (req?.county.Length < 0)
            {
                return null;
            }
            if (req?.uat.Length < 0)
            {
                return null;
            }

            req.county = NoRODiacritics((req?.county ?? "").ToLower());
            req.uat = NoRODiacritics((req?.uat ?? "").ToLower());
            ServiceEterra s = new ServiceEterra(req?.username ?? "", req?.password ?? "");

            try
            {
                var detalii = s.GetDetaliiParceleBYcf(req.county, req.uat, req.cf, req.ImmovableTypeCode??"T");
                return detalii;
            }
            catch (Exception)
            {
            }
            return null;
        }
        public async Task<CfFilterResponse?> GetDetaliiToateParceleleBYcf(CF_PDF_ReqDTO req)
        {
            if (req?.username.Length == 0 && req?.password.Length == 0)
            {
                return null;
            }
            // The added cf.Length > 0 test lets an empty reference through: cf "" with no owner
            // continues, while cf "12" with no owner returns null.
            if (req?.cf.Length < 4 && (req?.Proprietar ?? "").Length < 2 && req?.cf.Length>0)
            {
                return null;
            }
            if (req?.county.Length < 0)
            {
                return null;
            }
            if (req?.uat.Length < 0)
            {
                return null;
            }

            req.county = NoRODiacritics((req?.county ?? "").ToLower());
            req.uat = NoRODiacritics((req?.uat ?? "").ToLower());
            ServiceEterra s = new ServiceEterra(req?.username ?? "", req?.password ?? "");

            try
            {
                var detalii = s.GetDetaliiToateParceleleBYcf(req.county, req.uat, req.cf);
                return detalii;
            }
            catch (Exception)
            {
            }
     
            return null;
        }

        /// <summary>
        /// Same guards and normalization as the other by-reference lookups; any exception from
        /// GetDetaliiBYcf returns null.
        /// </summary>
        public async Task<ResponseDetail?> GetDetailsBYcfAsync(CF_PDF_ReqDTO req)
        {
            if (req?.username.Length == 0 && req?.password.Length == 0)
            {
                return null;
            }
            if (req?.cf.Length < 4 && (req?.Proprietar ?? "").Length < 2)
            {
                return null;
            }
            if (req?.county.Length < 0)
            {
                return null;
            }
            if (req?.uat.Length < 0)
            {
                return null;
            }

            req.county = NoRODiacritics((req?.county ?? "").ToLower());
            req.uat = NoRODiacritics((req?.uat ?? "").ToLower());
            ServiceEterra s = new ServiceEterra(req?.username ?? "", req?.password ?? "");

            try
            {
                var detalii = s.GetDetaliiBYcf(req.county, req.uat, req.cf);
                return detalii;
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Requests details for several immovable ids in one workspace with the unit's stored
        /// account; exceptions from GetDetalii reach the caller.
        /// </summary>
        public async Task<ResponseDetail> GetDetailsAsync(List<long> IMMOVABLE_IDs, string WORKSPACE_ID, int unitId)
        {
            GISUATCofigDTO uat = await _unitRepository.GetConfigUat(unitId, null, isInternal: true);
            VizualizareCFRequest req = new VizualizareCFRequest();
            req.username = uat.UserNameEterra ?? "";
            req.password = uat.PasswordEterra ?? "";
            req.county = uat.CountyEterra ?? "";
            req.uat = uat.UatEterra ?? "";
            ServiceEterra s = new ServiceEterra(req.username, req.password);
            var detalii = s.GetDetalii(IMMOVABLE_IDs, WORKSPACE_ID);





            try
            {
                return detalii;
            }
            catch (Exception)
            {
            }


            return null;
        }


        /// <summary>
        /// Posts JSON and returns the response body as text whatever the status code;
        /// ResponseHeadersRead lets the body be read once the headers arrive.
        /// </summary>
        private async Task<string> PostAsync(string json, string url)
        {
            string result = "";
            var handler = new HttpClientHandler();
            using var client = new HttpClient(handler);
            using var request = new HttpRequestMessage(HttpMethod.Post, url);
            using var stringContent = new StringContent(json, Encoding.UTF8, "application/json");
            request.Content = stringContent;
            using var response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead).ConfigureAwait(false);
            result = await response.Content.ReadAsStringAsync();

            return result;
        }

        /// <summary>
        /// Holds the account, county and city read from the unit configuration before a
        /// ServiceEterra is built; cf is never set in this class.
        /// </summary>
        public class VizualizareCFRequest
        {
            public string username { get; set; }
            public string password { get; set; }
            public string county { get; set; }
            public string uat { get; set; }
            public string cf { get; set; }
        }

    }
}
