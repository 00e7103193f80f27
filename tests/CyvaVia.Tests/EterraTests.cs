/*
 * Tests for the eTerra service, run against on-disk registry data under Data/eterra, pointed to by
 * an environment variable set in the constructor. Each test builds a fresh TestHost. Unit settings
 * are written through IUnitService and layers straight into the database, and then the test checks
 * the stored files, database rows and lookup results. One group of lookups reads credentials from
 * the unit's stored settings. Another takes them from each request, and a wrong password makes it
 * return null. The last test starts an HTTP server in a child process and compares its record with
 * what GetGisDataByCF returns.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using AncpiGetDataLib;
using CyvaVia.Interfaces.Services;
using CyvaVia.Models;
using CyvaVia.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PELVAVIOAuthenticatorDB.Models.User;
using PELVAVIODocumentManagementSystem_Backend.Interfaces;
using SELVOLIO_Backend_v2_DB.Models.ContextGeneral;
using Xunit;

namespace CyvaVia.Tests
{
    public class EterraTests
    {
        private const string User = "eterra.test";
        private const string Password = "Parola-Test-1";
        private static readonly string Registry = Path.Combine(AppContext.BaseDirectory, "Data", "eterra");

        public EterraTests()
        {
            // The variable is process-wide, so it is set on every test construction with the same
            // value rather than once per host.
            Environment.SetEnvironmentVariable(ServiceEterra.RegistryDirVariable, Registry);
        }

        private static byte[] Pdf(int immovableId) => File.ReadAllBytes(Path.Combine(Registry, "143450", "cf", immovableId + ".pdf"));

        /// <summary>
        /// Builds a request for the fixed county and UAT. Passing only cf gives the correct
        /// credentials, and a different password gives the failing case.
        /// </summary>
        private static CF_PDF_ReqDTO Req(string cf, string password = Password) =>
            new CF_PDF_ReqDTO { username = User, password = password, county = "Sibiu", uat = "Săliște", cf = cf };

        /// <summary>
        /// Writes the eTerra settings of one unit. The defaults match the registry folder and
        /// credentials. Tests override adminUnitId, password or apiUrl to get an unconfigured,
        /// refused or remote case. The config is read first so the update keeps its other fields.
        /// </summary>
        private static async Task Configure(TestHost host, int unitId, string password = Password, int adminUnitId = 143450, string apiUrl = "")
        {
            IUnitService units = host.Get<IUnitService>();
            GISUATCofigDTO config = await units.GetConfigUatAsync(unitId, null);
            config.CountyEterra = "Sibiu";
            config.UatEterra = "Săliște";
            config.AdministrativeUnitIdEterra = adminUnitId;
            config.UserNameEterra = User;
            config.PasswordEterra = password;
            config.PelvavioApiDomainUrl = apiUrl;
            await units.UpdateConfigUatAsync(config, unitId, null);
        }

        private static async Task<Layer> AddLayer(TestHost host, int unitId, string category, string name)
        {
            // Single throws unless the unit has exactly one category with that name. Layers are
            // added directly, so VectorUrl starts null and is only filled by the service.
            int categoryId = (await host.Get<ILayerCategoriesService>().GetAllByUnitIdAsync(unitId)).Single(c => c.Name == category).Id;
            Layer layer = new Layer { Name = name, Description = "", UnitId = unitId, CategoryId = categoryId };
            host.Db.Layers.Add(layer);
            host.Db.SaveChanges();
            return layer;
        }

        private static int FreePort()
        {
            // Port 0 makes the operating system pick a free loopback port. Stopping the listener
            // releases it so a server, or nothing at all, can use it next.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        [Fact]
        public async Task UpdateEterraLayers_stores_the_locality_files_on_the_eterra_layers_once_per_two_days()
        {
            using var host = new TestHost();
            await Configure(host, 5);
            // Unit 6 gets administrative unit id 0, which the last assertions use as the
            // unconfigured case.
            await Configure(host, 6, adminUnitId: 0);
            var expected = new Dictionary<Layer, string>
            {
                [await AddLayer(host, 5, "eTerra", "Limite UAT")] = "limite.geojson",
                [await AddLayer(host, 5, "eTerra", "Terenuri")] = "terenuri.geojson",
                [await AddLayer(host, 5, "eTerra", "Cladiri")] = "cladiri.geojson",
            };
            // Same layer name pattern but in the "General" category, so it must be left untouched.
            Layer otherCategory = await AddLayer(host, 5, "General", "Terenuri vechi");
            Layer noAdminId = await AddLayer(host, 6, "eTerra", "Terenuri");
            IEterraService service = host.Get<IEterraService>();
            IDocumentManagementServices store = host.Documents;
            // Taken before the call so the returned update time can be checked as not earlier.
            DateTime before = DateTime.Now;

            DateTime time = await service.UpdateEterraLayers(5);

            Assert.True(time >= before);
            Assert.Equal(time, host.Db.GisunitConfigurations.Single(c => c.UnitId == 5).LastEterraUpdate);
            int folderId = (await store.GetFoldersByNameFromRoot(5, "gis", 0)).Single().Id;
            var files = (await store.GetFolderById(folderId, true, null)).Files;
            foreach (var (layer, file) in expected)
            {
                Assert.StartsWith("blob://", layer.VectorUrl);
                string token = layer.VectorUrl.Substring(7).Replace("PLUS", "+").Replace("BARA", "/");
                List<int> ids = JsonConvert.DeserializeObject<List<int>>(EncryptDecryptServices.DecryptString(token, ""));
                Assert.Equal(5, ids[0]);
                var stored = files.Single(f => f.Id == ids[1]);
                Assert.Equal(file, stored.Name);
                Assert.Equal(File.ReadAllBytes(Path.Combine(Registry, "143450", file)), stored.FileBytes);
            }
            Assert.Null(otherCategory.VectorUrl);

            // A second call within two days returns the same time and uploads nothing, so the
            // folder still holds three files.
            Assert.Equal(time, await service.UpdateEterraLayers(5));
            Assert.Equal(3, (await store.GetFolderById(folderId, true, null)).Files.Count);

            // Moving the last update back two days makes the next call run again and add three
            // more files (3 + 3 = 6).
            host.Db.GisunitConfigurations.Single(c => c.UnitId == 5).LastEterraUpdate = time.AddDays(-2);
            host.Db.SaveChanges();
            Assert.True(await service.UpdateEterraLayers(5) > time);
            Assert.Equal(6, (await store.GetFolderById(folderId, true, null)).Files.Count);

            // Unit 6 has administrative id 0, so the update returns DateTime.MinValue and its
            // eTerra layer gets no URL.
            Assert.Equal(DateTime.MinValue, await service.UpdateEterraLayers(6));
            Assert.Null(noAdminId.VectorUrl);
        }

        [Fact]
        public async Task Lookups_with_the_units_stored_settings_return_the_registry_data()
        {
            using var host = new TestHost();
            await Configure(host, 5);
            // Unit 6 stores a different password, so each lookup for it is expected to return
            // null.
            await Configure(host, 6, password: "Parola-Gresita");
            IEterraService service = host.Get<IEterraService>();

            Assert.Equal(Pdf(1001), service.GetCFDocument("50123", 5));
            Assert.Equal(Pdf(1002), await service.GetCFDocumentAsync("1002", "33", 5));
            var details = await service.GetDetails(new List<long> { 1001, 1002 }, "33", 5);
            // Immovables 1001 and 1002 yield two land references and their "-C1" buildings.
            // Ordinal ordering makes the comparison independent of return order.
            Assert.Equal(new[] { "50123", "50123-C1", "50124", "50124-C1" }, details.Parcels.Select(p => p.NationalCadastralReference).OrderBy(x => x, StringComparer.Ordinal));
            Assert.Equal(new[] { "Ionescu Maria", "Ionescu Ștefan", "Popescu Ion" }, details.Owners.Select(o => o.Name).OrderBy(x => x, StringComparer.Ordinal));
            var parcel = Assert.Single(await service.GetParcelDetails("1003", "33", 5));
            // Parcel of immovable 1003: land book 50125, type T, area 2100.25.
            Assert.Equal(("50125", "T", 2100.25m), (parcel.LandBookNumber, parcel.TypeCode, parcel.Area));

            Assert.Null(service.GetCFDocument("50123", 6));
            Assert.Null(await service.GetCFDocumentAsync("1002", "33", 6));
            Assert.Null(await service.GetDetails(new List<long> { 1001 }, "33", 6));
            Assert.Null(await service.GetParcelDetails("1003", "33", 6));
        }

        [Fact]
        public async Task DownloadCFPDFBYCadastral_fills_the_cache_on_first_use_and_checks_its_request()
        {
            using var host = new TestHost();
            IEterraService service = host.Get<IEterraService>();

            // The first call with an empty cache creates one EterraUnit with city 143450 and
            // county 33, and stores the locality's three lands.
            Assert.Equal(Pdf(1001), service.DownloadCFPDFBYCadastral(Req("50123")));

            EterraUnit unit = Assert.Single(host.Db.EterraUnits.ToList());
            Assert.Equal((143450L, 33L), (unit.CityEterraId, unit.CountyEterraId));
            Assert.Equal(new[] { "50123", "50124", "50125" }, host.Db.EterraLands.Where(l => l.EterraUnitId == unit.Id).Select(l => l.NationalCadastralReference).OrderBy(x => x).ToArray());
            // Each cached geometry is stored as JSON text whose root is an array.
            Assert.All(host.Db.EterraLands, l => Assert.Equal(JTokenType.Array, JToken.Parse(l.Geometry).Type));
            Assert.Equal(Pdf(1002), service.DownloadCFPDFBYCadastral(Req("50124")));

            // A cached row alone is not enough: reference "501" points at immovable 1001, yet the
            // call returns null.
            host.Db.EterraLands.Add(new EterraLand { EterraUnitId = unit.Id, NationalCadastralReference = "501", ImmovableId = 1001, WorkspaceId = 33 });
            host.Db.SaveChanges();
            Assert.Null(service.DownloadCFPDFBYCadastral(Req("501")));
            // Empty username and password also give null.
            CF_PDF_ReqDTO noCredentials = Req("50123", "");
            noCredentials.username = "";
            Assert.Null(service.DownloadCFPDFBYCadastral(noCredentials));
        }

        [Fact]
        public void DownloadCFPDFBYCadastral_finds_the_parcel_after_syncing_a_known_locality_with_an_empty_cache()
        {
            using var host = new TestHost();
            // The locality is already cached with a fresh LastUpdate but has no lands. The call
            // still syncs and stores all three.
            host.Db.EterraUnits.Add(new EterraUnit { County = "Sibiu", City = "Săliște", CountyEterraId = 33, CityEterraId = 143450, LastUpdate = DateTime.Now });
            host.Db.SaveChanges();

            Assert.Equal(Pdf(1002), host.Get<IEterraService>().DownloadCFPDFBYCadastral(Req("50124")));
            Assert.Equal(3, host.Db.EterraLands.Count());
        }

        [Fact]
        public async Task Request_lookups_return_the_registry_data_for_their_arguments()
        {
            using var host = new TestHost();
            IEterraService service = host.Get<IEterraService>();

            Assert.Equal(Pdf(1003), service.DownloadCFPDFBYCadastralV2(Req("50125")));

            var details = await service.GetDetailsBYcf(Req("50124"));
            // Land 50124 returns its land part (T) and its building (C), both on immovable 1002.
            Assert.Equal(new[] { "T", "C" }, details.Parcels.Select(p => p.TypeCode));
            Assert.All(details.Parcels, p => Assert.Equal(1002, p.ImmovableId));
            Assert.Equal(new[] { "Ionescu Maria", "Ionescu Ștefan" }, details.Owners.Select(o => o.Name));

            CF_PDF_ReqDTO buildings = Req("50123");
            // ImmovableTypeCode "C" limits the parcels of 50123 to its building.
            buildings.ImmovableTypeCode = "C";
            Assert.Equal("50123-C1", Assert.Single(await service.GetParcelDetailsBYcf(buildings)).NationalCadastralReference);

            // An empty cf lists all three parcels with Total 3. "501" is a prefix of each
            // reference yet gives null, so matching is not by prefix.
            var all = await service.GetDetaliiToateParceleleBYcf(Req(""));
            Assert.Equal(3, all.Total);
            Assert.Equal(new long[] { 1001, 1002, 1003 }, all.Parcels.Select(p => p.ImmovableId));
            Assert.Equal(1002, Assert.Single((await service.GetDetaliiToateParceleleBYcf(Req("50124"))).Parcels).ImmovableId);
            Assert.Null(await service.GetDetaliiToateParceleleBYcf(Req("501")));

            CF_PDF_ReqDTO owners = Req("");
            // "IONESCU" matches both Ionescu owners regardless of case. With one row per page, the
            // first call gives Maria and page 2 gives Ștefan.
            owners.Proprietar = "IONESCU";
            owners.RowsPerPage = 1;
            Assert.Equal("Ionescu Maria", Assert.Single(service.FilterOwnersRegistry(owners)).Name);
            owners.PageNr = 2;
            var second = Assert.Single(service.FilterOwnersRegistry(owners));
            Assert.Equal(("Ionescu Ștefan", "50124"), (second.Name, second.LandBookNumber));

            CF_PDF_ReqDTO lands = Req("");
            // Three lands in pages of two leave only 1003 on page 2.
            lands.PageNr = 2;
            lands.RowsPerPage = 2;
            Assert.Equal(1003, Assert.Single(service.GetImmovableDetails(lands)).ImmovableId);
            CF_PDF_ReqDTO building = Req("");
            building.ImmovableId = 1002;
            building.ImmovableTypeCode = "C";
            var item = Assert.Single(service.GetImmovableDetails(building));
            Assert.Equal(("50124-C1", "50124"), (item.NationalCadastralReference, item.LandBookNumber));
            Assert.Equal(new[] { "Ionescu Maria", "Ionescu Ștefan" }, item.Owners);

            // With a wrong password, every request lookup returns null.
            Assert.Null(service.DownloadCFPDFBYCadastralV2(Req("50125", "gresit")));
            Assert.Null(await service.GetDetailsBYcf(Req("50124", "gresit")));
            Assert.Null(await service.GetParcelDetailsBYcf(Req("50123", "gresit")));
            Assert.Null(await service.GetDetaliiToateParceleleBYcf(Req("", "gresit")));
            Assert.Null(service.FilterOwnersRegistry(Req("50124", "gresit")));
            Assert.Null(service.GetImmovableDetails(Req("", "gresit")));
        }

        [Fact]
        public async Task GetGisDataByCF_returns_the_servers_record_and_empty_text_when_refused()
        {
            string root = AppContext.BaseDirectory;
            // Walks up from the test output directory until a parent contains "stubs", to locate
            // the server assembly.
            while (!Directory.Exists(Path.Combine(root, "stubs")))
            {
                root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
            }
            string url = "http://127.0.0.1:" + FreePort();
            ProcessStartInfo start = new ProcessStartInfo("dotnet") { UseShellExecute = false };
            // ArgumentList passes each argument unquoted, including paths with spaces. The server
            // gets the data file and the credentials TestHost uses.
            foreach (string arg in new[] { Path.Combine(root, "stubs/GisDataApi/bin/Debug/net10.0/GisDataApi.dll"), "--urls", url,
                "--GisDataFile=" + Path.Combine(AppContext.BaseDirectory, "Data", "gisdata.json"), "--GisDataUser=" + TestHost.GisDataUser,
                "--GisDataPassword=" + TestHost.GisDataPassword, "--Logging:LogLevel:Default=Warning" })
            {
                start.ArgumentList.Add(arg);
            }
            using Process server = Process.Start(start);
            try
            {
                using (HttpClient client = new HttpClient())
                {
                    // Polls every 200 ms until the server accepts a connection. Any HTTP status
                    // ends the wait, because GetAsync only throws when it cannot connect. From the
                    // 151st attempt the filter no longer catches, so the error fails the test.
                    for (int i = 0; ; i++)
                    {
                        try
                        {
                            await client.GetAsync(url + "/api/gis/0/0");
                            break;
                        }
                        catch (HttpRequestException) when (i < 150)
                        {
                            await Task.Delay(200);
                        }
                    }
                }
                using var host = new TestHost();
                // The unit needs a company CIF before GetGisDataByCF is called.
                host.SignIn.AddUnit(new UnitDTO { Id = 5, Company = new CompanyDTO { Cif = "14146589" } });
                await Configure(host, 5, apiUrl: url);
                IEterraService service = host.Get<IEterraService>();

                JObject record = JObject.Parse(await service.GetGisDataByCF("50123", 5));
                Assert.Equal(("4241222", "50123", "Popescu Ion"), ((string)record["cif"], (string)record["cf"], (string)record["owner"]));

                // A port freed by FreePort has no listener, so the call is refused and returns an
                // empty string.
                await Configure(host, 5, apiUrl: "http://127.0.0.1:" + FreePort());
                Assert.Equal("", await service.GetGisDataByCF("50123", 5));
            }
            finally
            {
                // Runs even when an assertion fails. Kill(true) also ends any child processes of
                // the server.
                server.Kill(true);
            }
        }
    }
}
