using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Primitives;
using Microsoft.VisualBasic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NetTopologySuite.Geometries.Utilities;
using System.Data;
using System.Dynamic;
using System.Linq;
using System.Net.Mail;
using System.Net.Sockets;
using System.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using PELVAVIODocumentManagementSystem_Backend_Service.Models.DocumentManageement;
using SELVOLIO_Backend_v2_DB.Models;
using SELVOLIO_Backend_v2_DB.Models.ContextGeneral;
using CyvaVia.Interfaces;
using CyvaVia.Interfaces.Repositories;
using CyvaVia.Models;
using CyvaVia.Services;

namespace CyvaVia.Repositories
{
    public partial class LayersRepository : ILayersRepository
    {
        public async Task UploadFiles(IFormCollection formCollection)
        {
            int unitId;
            int userId;
            formCollection.TryGetValue("unitId", out StringValues unitIdStr);
            // A missing key leaves an empty StringValues, which converts to a null string that
            // Convert.ToInt32 turns into 0. Non-numeric text throws FormatException.
            unitId = Convert.ToInt32(unitIdStr);


            formCollection.TryGetValue("userId", out StringValues userIdStr);
            userId = Convert.ToInt32(userIdStr);
            formCollection.TryGetValue("layerId", out StringValues layerIdStr);
            int layerId = Convert.ToInt32(layerIdStr);
            formCollection.TryGetValue("uploadEntityConnectorActionId", out StringValues uploadEntityConnectorActionIdStr);




            // Files are handled one at a time. Each iteration uploads a single file, rewrites the
            // same layer's VectorUrl and saves, so the last successful file's reference is the one
            // that remains.
            foreach (var formFile in formCollection.Files)
            {
                // Kopálása a fájl tartalmának egy memóriába
                var fileBytes = await ConvertFormFileToArray(formFile);

                //Adatok átadása egy a formfile-oklt mutató objektum példányának
                FormFileLikeDTO fileLikeDTO = new FormFileLikeDTO()
                {
                    FileName = formFile.FileName,
                    Name = formFile.Name,
                    FileBytes = fileBytes,
                    Length = fileBytes.Length,
                    ContentType = formFile.ContentType
                };

                // The upload service takes a list, so each file is wrapped in a list of its own.
                List<FormFileLikeDTO> listOfFiles = new List<FormFileLikeDTO>();
                listOfFiles.Add(fileLikeDTO);

                //Feltöltjük a fájlt a az Azure tárolóba


                var (errorCode, formFileId) = await _fileManagerService.UploadFilesToAzure(listOfFiles, unitId, userId);

                // A null or zero file id skips the layer update and the save for this file, and
                // the loop moves on to the next file.
                if (formFileId is not null and not 0)
                {

                    // Order is unit, file, user. For example, unit 5, file 42 and user 7 serialize
                    // to [5,42,7] before encryption.
                    List<int> addData = new List<int>()
                    {   unitId,
                        (int)formFileId,
                        userId
                    };
                    //Adat szerializálása
                    var addDataString = EncryptDecryptServices.EncryptString(JsonConvert.SerializeObject(addData));

                    //Elkészítjük az URL-t. Problémámat okoz a base64 stringben a "/" és "+" karakter
                    addDataString = addDataString.Replace("+", "PLUS").Replace("/", "BARA");


                    //Hozzáadjuk az URL-hez
                    var layer = _db.Layers.FirstOrDefault(l => l.Id == layerId);
                    layer!.VectorUrl = "blob://" + addDataString;

                    //Feltesszük a tipust, hogy Geoemtrysaving file legyen
                    int? layerTypeId = _db.LayerTypes.FirstOrDefault(x => x.Name.ToLower() == "geometrysavingfile")?.Id;

                    // The type name match ignores case. Both ids are nullable, so if no
                    // geometrysavingfile type exists, a layer whose TypeId is null also enters
                    // this branch.
                    if (layer.TypeId == layerTypeId)
                    {
                        // Any exception is rethrown. That skips SaveChanges for this file and
                        // stops the loop, so later files are not processed.
                        try
                        {



                            //1. Elmentjük a geometriát az kiválasztott rétegbe:
                            string json = System.Text.Encoding.UTF8.GetString(fileBytes) ?? "";

                            // This is only a substring pre-filter: the three words may appear
                            // anywhere in the text, not necessarily as GeoJSON keys. Text that
                            // fails it leaves the layer type unchanged.
                            if (json.Contains("type") && json.Contains("name") && json.Contains("coordinates"))
                            {

                                XGeoJson? xGeoJson = JsonConvert.DeserializeObject<XGeoJson>(json);

                                if (xGeoJson is not null)
                                {

                                    // The target layer comes from the form, overriding whatever
                                    // the uploaded JSON contains, and the operation is set to
                                    // "all" before handing off.
                                    xGeoJson.LayerId = layerId;
                                    xGeoJson.Operation = "all";

                                    // The type and format change only after AddUpdateGeometrys
                                    // completes without throwing.
                                    await AddUpdateGeometrys(xGeoJson);

                                    //2. Ha sikerült a geojsont menteni, tipust valtoztatunk és csak vektorra
                                    layer.VectorFormatId = _db.LayerVectorFormats.FirstOrDefault(x => x.Name == "WithFeatures")?.Id??1;




                                    // The WithFeatures lookup is case-sensitive and falls back to
                                    // format id 1. A missing "vector" type sets TypeId to null.
                                    layer.TypeId = _db.LayerTypes.FirstOrDefault(x => x.Name.ToLower() == "vector")?.Id;




                                }
                                xGeoJson = null;
                            }
                            json = null;

                        }
                        catch (Exception ex)
                        {
                            throw;
                        }
                    }
                    //Ment a fájlMenedzsmentbe
                    _db.Instance.SaveChanges();
                    // The layer changes for this file are already committed at this point. The
                    // following assignments only drop local references before the next file.
                    addData = null;
                    addDataString = null;
                    layer = null;
                }
                fileBytes = null;
                listOfFiles = null;
                fileLikeDTO = null;


            }
        }
    }
}
