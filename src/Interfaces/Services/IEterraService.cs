/*
 * Declares operations that, for a unit id, refresh layers, return documents as byte arrays and
 * fetch details, either from explicit immovable and workspace ids or from a single CF_PDF_ReqDTO
 * request.
 */
using AncpiGetDataLib.Models;
using static AncpiGetDataLib.ServiceEterra;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CyvaVia.Models;

namespace CyvaVia.Interfaces.Services
{
    public interface IEterraService
    {
        /// <summary>
        /// Completes with a DateTime rather than a status flag.
        /// </summary>
        Task<DateTime> UpdateEterraLayers(int unitId);
        /// <summary>
        /// Synchronous and keyed by one cf string; GetCFDocumentAsync instead takes separate
        /// IMMOVABLE_ID and WORKSPACE_ID strings.
        /// </summary>
        byte[] GetCFDocument(string cf, int unitId);
        Task<byte[]> GetCFDocumentAsync(string IMMOVABLE_ID, string WORKSPACE_ID, int unitId);
        byte[] DownloadCFPDFBYCadastral(CF_PDF_ReqDTO req);
        byte[] DownloadCFPDFBYCadastralV2(CF_PDF_ReqDTO req);
        Task<string> GetGisDataByCF(string cf, int unitId);
        Task<ResponseDetail> GetDetails(List<long> IMMOVABLE_IDs, string WORKSPACE_ID, int unitId);
        Task<List<ResponseEteraParcelaDetail>> GetParcelDetails(string IMMOVABLE_ID, string WORKSPACE_ID, int unitId);
        Task<ResponseDetail> GetDetailsBYcf(CF_PDF_ReqDTO req);
        Task<List<ResponseEteraParcelaDetail>> GetParcelDetailsBYcf(CF_PDF_ReqDTO req);
        Task<CfFilterResponse> GetDetaliiToateParceleleBYcf(CF_PDF_ReqDTO req);
        List<OwnersRegistryItem> FilterOwnersRegistry(CF_PDF_ReqDTO req);
        List<ImmovableDetailsItem> GetImmovableDetails(CF_PDF_ReqDTO req);
    }
}
