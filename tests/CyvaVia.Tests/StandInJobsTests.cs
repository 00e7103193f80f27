/*
 * Tests unit settings, API-key login, file storage in a unit's "gis" folder, layer file uploads
 * and report generation. The services' outside dependencies are reached through TestHost members:
 * SignIn registers units and users, and Documents exposes the document store whose folders and
 * categories are checked. Where a call takes a unit and a user, the unit id comes first and the
 * user id second, as the upload test's form fields show.
 */
using System.Text;
using CyvaVia.Interfaces.Services;
using CyvaVia.Models;
using CyvaVia.Models.Reports;
using CyvaVia.Services;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Primitives;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using PELVAVIOAuthenticatorDB.Models.User;
using PELVAVIODocumentManagementSystem_Backend.Interfaces;
using PELVAVIODocumentManagementSystem_Backend.Interfaces.HierarchyTenant;
using PELVAVIODocumentManagementSystem_Backend_Service.Models.DocumentManageement;
using Xunit;

namespace CyvaVia.Tests
{
    public class StandInJobsTests
    {
        [Fact]
        public async Task Unit_settings_are_created_on_first_read_and_keep_a_short_password_out()
        {
            using var host = new TestHost();
            var units = host.Get<IUnitService>();

            // The first read of unit 3 creates its configuration row and returns a blank password.
            GISUATCofigDTO created = await units.GetConfigUatAsync(3, null);
            Assert.Equal("", created.PasswordEterra);
            Assert.Single(host.Db.GisunitConfigurations, c => c.UnitId == 3);

            // AdministrativeUnitIdEterra is an int here but is stored as the string "7", as
            // checked below.
            var settings = new GISUATCofigDTO { UserNameEterra = "user1", PasswordEterra = "secret", CountyEterra = "Sibiu", UatEterra = "Sibiu", PelvavioApiDomainUrl = "http://127.0.0.1:1", AdministrativeUnitIdEterra = 7 };
            Assert.True(await units.UpdateConfigUatAsync(settings, 3, null));
            // The test expects this two-character password to be ignored, while the new user name
            // is still saved.
            settings.PasswordEterra = "ab";
            settings.UserNameEterra = "user2";
            Assert.True(await units.UpdateConfigUatAsync(settings, 3, null));
            // Unit 4 has no configuration row, so the update reports false.
            Assert.False(await units.UpdateConfigUatAsync(settings, 4, null));

            var stored = host.Db.GisunitConfigurations.Single(c => c.UnitId == 3);
            Assert.Equal(("user2", "secret", "7"), (stored.UserNameEterra, stored.PasswordEterra, stored.AdministrativeUnitIdEterra));
            GISUATCofigDTO read = await units.GetConfigUatAsync(3, null);
            // Reads always return a blank password, and the stored "7" is parsed back to the int
            // 7.
            Assert.Equal(("user2", "", 7), (read.UserNameEterra, read.PasswordEterra, read.AdministrativeUnitIdEterra));
        }

        [Fact]
        public async Task The_api_key_logs_its_user_in_and_nothing_else_does()
        {
            using var host = new TestHost();
            // Registers unit 2 and its user with the host's sign-in so GetUnit and GISLogin can
            // find them.
            host.SignIn.AddUnit(new UnitDTO { Id = 2, Company = new CompanyDTO { Name = "Primaria", Cif = "123" } });
            var user = new UserDTO { Id = 9, UnitId = 2, EmailAddress = "ana@example.org" };
            host.SignIn.AddUser(user);
            var units = host.Get<IUnitService>();

            Assert.Equal("Primaria", (await units.GetUnit(2, user)).Company.Name);
            string key = units.GetUserApyKey(user).Name;
            // "x_ug" fills Email and Password, and the Base64Url-encoded key in x_ug picks the
            // user. The result is the same user instance followed by "Signed in".
            List<object> login = await units.GISLogin(new AuthenticationGIS { Email = "x_ug", Password = "x_ug", x_ug = Base64UrlEncoder.Encode(key) });
            Assert.Same(user, login[0]);
            Assert.Equal("Signed in", login[1]);

            string strangerKey = units.GetUserApyKey(new UserDTO { Id = 10 }).Name;
            // A key made for user 10, who was never registered, logs no one in.
            Assert.Null(await units.GISLogin(new AuthenticationGIS { Email = "x_ug", Password = "x_ug", x_ug = Base64UrlEncoder.Encode(strangerKey) }));
            // Plain credentials without a key return null.
            Assert.Null(await units.GISLogin(new AuthenticationGIS { Email = "ana@example.org", Password = "x" }));
        }

        [Fact]
        public async Task Files_go_into_the_units_GIS_folder_which_is_made_once()
        {
            using var host = new TestHost();
            var files = host.Get<IFileManagerGISService>();
            var file = new FormFileLikeDTO { FileName = "a.geojson", Name = "a.geojson", FileBytes = Encoding.UTF8.GetBytes("{}"), Length = 2, ContentType = "application/geojson" };

            // Unit 4, user 1. Uploading the same file twice must give two different file ids and
            // error code 0.
            var (error, first) = await files.UploadFilesToAzure(new List<FormFileLikeDTO> { file }, 4, 1);
            var (_, second) = await files.UploadFilesToAzure(new List<FormFileLikeDTO> { file }, 4, 1);

            Assert.Equal(0, error);
            Assert.NotEqual(first, second);
            // Only one "gis" category config and one "gis" folder exist after two uploads, so the
            // folder is created once.
            Assert.Single((await ((ICategoriesService)host.Documents).GetConfigCategoryByName(4, "gis")).Data);
            var folder = Assert.Single(await ((IDocumentManagementServices)host.Documents).GetFoldersByNameFromRoot(4, "gis", 1));
            var listed = await files.GetFolderById(4, 1, folder.Id);
            // Both files are listed in upload order, with their bytes intact.
            Assert.Equal(new[] { first.Value, second.Value }, listed.Files.Select(f => f.Id));
            Assert.Equal("{}", Encoding.UTF8.GetString(listed.Files[0].FileBytes));
        }

        [Fact]
        public async Task An_uploaded_file_becomes_the_layers_blob_and_a_saving_layer_takes_its_features()
        {
            using var host = new TestHost();
            var layers = host.Get<ILayersService>();
            var types = (await host.Get<ILayerTypesService>().GetLayerTypesAsync(0, 0)).ToDictionary(t => t.Name, t => t.Id);
            // Listing unit 6's categories also seeds them, so First() has a category to return.
            int categoryId = (await host.Get<ILayerCategoriesService>().GetAllByUnitIdAsync(6)).First().Id;
            LayerDTO layer = await layers.CreateAsync(new LayerDTO { Name = "Import", UnitId = 6, CategoryId = categoryId, TypeId = types["GeometrySavingFile"] });

            string geoJson = "{\"type\":\"FeatureCollection\",\"features\":[{\"type\":\"Feature\",\"geometry\":{\"type\":\"Point\",\"coordinates\":[24.1,45.7]},\"properties\":{\"name\":\"Well\"}}]}";
            // Headers is set because FormFile keeps its ContentType in its headers collection.
            var upload = new FormFile(new MemoryStream(Encoding.UTF8.GetBytes(geoJson)), 0, geoJson.Length, "file", "wells.geojson") { Headers = new HeaderDictionary(), ContentType = "application/geo+json" };
            // The form fields carry unit 6, user 8 and the target layer id, along with the single
            // file.
            await layers.UploadFiles(new FormCollection(new Dictionary<string, StringValues> { ["unitId"] = "6", ["userId"] = "8", ["layerId"] = layer.Id.ToString() }, new FormFileCollection { upload }));

            LayerDTO saved = await layers.GetByIdAsync(layer.Id.Value);
            Assert.StartsWith("blob://", saved.VectorUrl);
            string token = saved.VectorUrl.Substring("blob://".Length).Replace("PLUS", "+").Replace("BARA", "/");
            int[] data = JsonConvert.DeserializeObject<int[]>(EncryptDecryptServices.DecryptString(token));
            var folder = (await ((IDocumentManagementServices)host.Documents).GetFoldersByNameFromRoot(6, "gis", 8)).Single();
            var file = (await host.Get<IFileManagerGISService>().GetFolderById(6, 8, folder.Id)).Files.Single();
            // The decrypted token is [unit, file id, user], pointing at the uploaded file in unit
            // 6's "gis" folder.
            Assert.Equal(new[] { 6, file.Id, 8 }, data);
            Assert.Equal("wells.geojson", file.Name);

            // After the upload the layer's type becomes "Vector" and its format "WithFeatures".
            Assert.Equal(("Vector", "WithFeatures"), (saved.Type.Name, saved.VectorFormat.Name));
            XGeoJson read = layers.GetGeojsonFile(6, "layerID" + layer.Id, "");
            // The stored property key carries extra leading text, so "name" is found by its
            // suffix.
            Assert.Equal("Well", ((IDictionary<string, object>)Assert.Single(read.Features).Properties).Single(p => p.Key.EndsWith("DBBname")).Value);

            LayerDTO broken = await layers.CreateAsync(new LayerDTO { Name = "Broken", UnitId = 6, CategoryId = categoryId, TypeId = types["GeometrySavingFile"] });
            // Dropping the last 8 characters leaves GeoJSON that cannot be parsed, and the upload
            // must throw.
            string cut = geoJson.Substring(0, geoJson.Length - 8);
            upload = new FormFile(new MemoryStream(Encoding.UTF8.GetBytes(cut)), 0, cut.Length, "file", "cut.geojson") { Headers = new HeaderDictionary() };
            await Assert.ThrowsAnyAsync<Exception>(() => layers.UploadFiles(new FormCollection(new Dictionary<string, StringValues> { ["unitId"] = "6", ["userId"] = "8", ["layerId"] = broken.Id.ToString() }, new FormFileCollection { upload })));
        }

        [Fact]
        public void A_report_fills_the_template_in_each_format_and_appends_its_last_part()
        {
            // A unique folder under the current directory keeps test runs apart. The finally block
            // removes it.
            string folder = Path.Combine(Directory.GetCurrentDirectory(), "reports-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                // The templates are plain markup saved with a .docx name. The "Last" file is the
                // part expected to be appended at the end.
                File.WriteAllText(Path.Combine(folder, "plan.docx"), "<p>{{{NAME}}}|{{{P}}}|{{{JUDET}}}|{{{OTHER}}}</p>");
                File.WriteAllText(Path.Combine(folder, "planLast.docx"), "<p>end</p>");
                File.WriteAllText(Path.Combine(folder, "CU.docx"), "<p>{{{NAME}}}</p>");
                using var host = new TestHost();
                var reports = host.Get<IGeometryReportService>();
                var properties = new List<OptionKVDTO> { new OptionKVDTO { Key = "{{{NAME}}}", Value = "Ion" }, new OptionKVDTO { Key = "NATIONAL_CADASTRAL_REFERENCE", Value = "50123" } };
                string url = "server://" + Path.GetFileName(folder) + "/";

                foreach (var (format, extension) in new[] { ("word", ".docx"), ("pdf", ".pdf"), ("html", ".html") })
                {
                    var file = Assert.Single(reports.Print(new GeometryReportReqDTO { Format = format, WordReportUrl = url + "plan.docx", Properties = properties }));
                    Assert.Equal("plan.docx" + extension, file.Key);
                    string text = Encoding.UTF8.GetString(file.Value);
                    // NAME gets the supplied value, and P, which has no property, becomes 12
                    // non-breaking spaces. JUDET gets a value not given in the properties, and
                    // OTHER becomes a run of dots.
                    Assert.StartsWith("<p>Ion|" + string.Concat(Enumerable.Repeat("&nbsp;", 12)) + "|SIBIU|....................</p>", text);
                    Assert.EndsWith("<p>end</p>", text);
                }

                var certificate = Assert.Single(reports.Print(new GeometryReportReqDTO { Format = "word", WordReportUrl = url + "CU.docx", Properties = properties }));
                // The CU template is named after the NATIONAL_CADASTRAL_REFERENCE value instead of
                // the template file.
                Assert.StartsWith("CertificatUrbanism_50123_", certificate.Key);
                Assert.Null(reports.Print(new GeometryReportReqDTO { Format = "word", WordReportUrl = folder + "/plan.docx", Properties = properties }));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
