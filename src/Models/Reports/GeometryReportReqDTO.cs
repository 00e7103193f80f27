/*
 * Request body shapes for a geometry report: an output format, a Word report URL, and a list of
 * key-value property pairs.
 */
using System.ComponentModel.DataAnnotations;

namespace CyvaVia.Models.Reports
{
    public class GeometryReportReqDTO
    {
        public string Format { get; set; }
        public string WordReportUrl { get; set; }
        public List<OptionKVDTO> Properties { get; set; } 
    }

    public class OptionKVDTO
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }


}
