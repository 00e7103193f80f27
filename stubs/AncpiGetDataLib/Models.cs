// Stands in for the result types of AncpiGetDataLib, the land-registry (eTerra) client that
// EterraRepository uses; part of the small working replacement in ServiceEterra.cs, which fills
// them from the registry files.
using System.Collections.Generic;

namespace AncpiGetDataLib.Models
{
    // A county; its Id is the registry's workspace id.
    public class CountyWorkspaceEterra
    {
        public long Id { get; set; }
        public string Value { get; set; }
    }

    // A locality (administrative unit) of a county.
    public class AdministrativeUnitEterra
    {
        public long Id { get; set; }
        public string Value { get; set; }
    }

    // One land (TypeCode "T") or building ("C") of an immovable.
    public class ResponseEteraParcelaDetail
    {
        public long ImmovableId { get; set; }
        public string LandBookNumber { get; set; }
        public string TypeCode { get; set; }
        public string NationalCadastralReference { get; set; }
        public long WorkspaceId { get; set; }
        public long AdminUnitId { get; set; }
        public long ObjectId { get; set; }
        public decimal Area { get; set; }
        public int IsActive { get; set; }
    }

    // The lands, buildings and owners of one or more immovables.
    public class ResponseDetail
    {
        public List<ResponseEteraParcelaDetail> Parcels { get; set; } = new List<ResponseEteraParcelaDetail>();
        public List<AncpiGetDataLib.ServiceEterra.OwnersRegistryItem> Owners { get; set; } = new List<AncpiGetDataLib.ServiceEterra.OwnersRegistryItem>();
    }

    // The lands found for a land-book number, or all lands of a locality.
    public class CfFilterResponse
    {
        public int Total { get; set; }
        public List<ResponseEteraParcelaDetail> Parcels { get; set; } = new List<ResponseEteraParcelaDetail>();
    }
}
