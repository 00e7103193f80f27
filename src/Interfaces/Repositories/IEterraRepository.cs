/*
 * Declares the contract for a repository that fetches documents as byte arrays, GIS data as a
 * string, and parcel, owner and immovable details as model objects. Lookups are keyed by a unit id
 * together with either a single string or ids and a workspace, or by a CF_PDF_ReqDTO request.
 */
using AncpiGetDataLib.Models;
using static AncpiGetDataLib.ServiceEterra;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CyvaVia.Models;
using CyvaVia.Services;

namespace CyvaVia.Interfaces.Repositories
{
    public interface IEterraRepository
    {
        /// <summary>
        /// Asynchronous; the returned DateTime is the only result callers get back from the layer
        /// update.
        /// </summary>
        Task<DateTime> UpdateEterraLayers(int unitId);
        byte[] GetCFDocument(string cf, int unitId);
        /// <summary>
        /// Keyed by an immovable id and a workspace id, both passed as strings, instead of the
        /// single string that GetCFDocument takes.
        /// </summary>
        Task<byte[]> GetCFDocumentAsync(string IMMOVABLE_ID, string WORKSPACE_ID, int unitId);
        byte[] DownloadCFPDFBYCadastral(CF_PDF_ReqDTO req);
        /// <summary>
        /// Takes the same request type as DownloadCFPDFBYCadastral, so callers can switch between
        /// the two without changing their input.
        /// </summary>
        byte[] DownloadCFPDFBYCadastralV2(CF_PDF_ReqDTO req);
        Task<string> GetGisDataByCF(string cf, int unitId);
        /// <summary>
        /// Takes a list of numeric ids in one call, while GetParcelDetailsAsync takes a single id
        /// as a string.
        /// </summary>
        Task<ResponseDetail> GetDetailsAsync(List<long> IMMOVABLE_IDs, string WORKSPACE_ID, int unitId);
        Task<ResponseDetail> GetDetailsBYcfAsync(CF_PDF_ReqDTO req);
        Task<List<ResponseEteraParcelaDetail>> GetParcelDetailsAsync(string IMMOVABLE_ID, string WORKSPACE_ID, int unitId);
        Task<List<ResponseEteraParcelaDetail>> GetParcelDetailsBYcfAsync(CF_PDF_ReqDTO req);

        Task<CfFilterResponse> GetDetaliiToateParceleleBYcf(CF_PDF_ReqDTO req);
        List<OwnersRegistryItem> FilterOwnersRegistry(CF_PDF_ReqDTO req);
        List<ImmovableDetailsItem> GetImmovableDetails(CF_PDF_ReqDTO req);
    }
}
