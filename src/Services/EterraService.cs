/*
 * Thin service layer over IEterraRepository: each method forwards its arguments unchanged to one
 * repository method and returns that result, so all behaviour and errors come from the repository.
 * The request and response types come from the AncpiGetDataLib library.
 */
using Microsoft.EntityFrameworkCore;
using CyvaVia.Interfaces.Repositories;
using CyvaVia.Interfaces.Services;
using CyvaVia.Models;
using CyvaVia.Repositories;
using AncpiGetDataLib.Models;
using static AncpiGetDataLib.ServiceEterra;

namespace CyvaVia.Services
{
    public class EterraService : IEterraService
    {
        private readonly IEterraRepository _CFRepository;

        public EterraService(IEterraRepository cfRepository)
        {
            _CFRepository = cfRepository;
        }
        public async Task<DateTime> UpdateEterraLayers(int unitId)
        {
            return await _CFRepository.UpdateEterraLayers(unitId);
        }

        /// <summary>
        /// Synchronous counterpart that holds the caller until the repository returns the bytes. It
        /// takes a single cf string, while GetCFDocumentAsync takes separate IMMOVABLE_ID and
        /// WORKSPACE_ID values.
        /// </summary>
        public byte[] GetCFDocument(string cf,int unitId)
        {
            return _CFRepository.GetCFDocument(cf, unitId);
        }

        public async Task<byte[]> GetCFDocumentAsync(string IMMOVABLE_ID, string WORKSPACE_ID, int unitId)
        {
            return await _CFRepository.GetCFDocumentAsync(IMMOVABLE_ID, WORKSPACE_ID, unitId);
        }

        public byte[] DownloadCFPDFBYCadastral(CF_PDF_ReqDTO req)
        {
            return _CFRepository.DownloadCFPDFBYCadastral(req);
        }
        /// <summary>
        /// Routes to the repository's V2 method while using the same CF_PDF_ReqDTO request shape as
        /// the first version.
        /// </summary>
        public byte[] DownloadCFPDFBYCadastralV2(CF_PDF_ReqDTO req)
        {
            return _CFRepository.DownloadCFPDFBYCadastralV2(req);
        }


        /// <summary>
        /// Returns the repository's task directly without awaiting, so no async state machine is
        /// added here and the caller awaits the repository's own task.
        /// </summary>
        public Task<string> GetGisDataByCF(string cf, int unitId)
        {
            return _CFRepository.GetGisDataByCF(cf, unitId);
        }


        /// <summary>
        /// The service and repository names differ: GetDetails calls GetDetailsAsync and passes the
        /// whole ID list through in one call.
        /// </summary>
        public async Task<ResponseDetail> GetDetails(List<long> IMMOVABLE_IDs, string WORKSPACE_ID, int unitId)
        {
            return await _CFRepository.GetDetailsAsync(IMMOVABLE_IDs, WORKSPACE_ID, unitId);
        }

        public async Task<List<ResponseEteraParcelaDetail>> GetParcelDetails(string IMMOVABLE_ID, string WORKSPACE_ID, int unitId)
        {
            return await _CFRepository.GetParcelDetailsAsync(IMMOVABLE_ID, WORKSPACE_ID, unitId);
        }

        public async Task<ResponseDetail> GetDetailsBYcf(CF_PDF_ReqDTO req)
        {
            return await _CFRepository.GetDetailsBYcfAsync(req);
        }

        public async Task<List<ResponseEteraParcelaDetail>> GetParcelDetailsBYcf(CF_PDF_ReqDTO req)
        {
            return await _CFRepository.GetParcelDetailsBYcfAsync(req);
        }

        public async Task<CfFilterResponse> GetDetaliiToateParceleleBYcf(CF_PDF_ReqDTO req)
        {
            return await _CFRepository.GetDetaliiToateParceleleBYcf(req);
        }

        public List<OwnersRegistryItem> FilterOwnersRegistry(CF_PDF_ReqDTO req)
        {
            return _CFRepository.FilterOwnersRegistry(req);
        }

        public List<ImmovableDetailsItem> GetImmovableDetails(CF_PDF_ReqDTO req)
        {
            return _CFRepository.GetImmovableDetails(req);
        }
 

    }
}
