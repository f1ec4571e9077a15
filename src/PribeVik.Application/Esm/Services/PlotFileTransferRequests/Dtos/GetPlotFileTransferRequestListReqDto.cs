/*
 * Filters, paging and sorting for GetListAsync, where every filter left null or empty is ignored.
 */
using PribeVik.Common.Models.Requests;

namespace PribeVik.Application.Esm.Services.PlotFileTransferRequests.Dtos;

public class GetPlotFileTransferRequestListReqDto : PageSortDto
{
    public long? Id { get; set; }
    public long? PlotFileId { get; set; }
    public long? FromCustomerId { get; set; }
    public long? ToCustomerId { get; set; }
    public byte? Status { get; set; }
    /// <summary>
    /// Matched as a substring of RequestRemarks only; rows with null remarks never match.
    /// </summary>
    public string? Keyword { get; set; }
    /// <summary>
    /// RequestedFrom and RequestedTo are both inclusive bounds on RequestedAt.
    /// </summary>
    public DateTime? RequestedFrom { get; set; }
    public DateTime? RequestedTo { get; set; }
}
