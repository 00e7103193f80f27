/*
 * Carries request parameters, with defaults for the optional ones, so a newly built request starts
 * at page 1 with 10 rows, ImmovableId 0 and type code "T".
 */
namespace CyvaVia.Models
{
    public class CF_PDF_ReqDTO
    {
        public string username {  get; set; }
        public string password { get; set; }
        public string county { get; set; }
        public string uat { get; set; }
        public string cf { get; set; }
        public string? Proprietar { get; set; } = "";
        public string? MotivCerere { get; set; }="Informare";
        public int? PageNr { get; set; } = 1;
        public int? RowsPerPage { get; set; } = 10;
        public long? ImmovableId { get; set; } = 0;
        public string? ImmovableTypeCode { get; set; } = "T";

    }
}
