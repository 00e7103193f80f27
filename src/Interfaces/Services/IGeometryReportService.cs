/*
 * Declares a synchronous Print that returns byte arrays keyed by string.
 */
using System.Collections.Generic;

using CyvaVia.Models.Reports;

namespace CyvaVia.Interfaces.Services
{
    public interface IGeometryReportService
    {
        Dictionary<string, byte[]> Print(GeometryReportReqDTO req);
    }


}
