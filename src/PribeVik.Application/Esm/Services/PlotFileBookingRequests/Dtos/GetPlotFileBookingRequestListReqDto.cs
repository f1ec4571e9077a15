/*
 * Paging, sorting and nullable filters for GetListAsync; a null filter is skipped, Keyword matches
 * inside BookingNo and the RequestedFrom/To bounds are inclusive.
 */
using PribeVik.Common.Models.Requests;

namespace PribeVik.Application.Esm.Services.PlotFileBookingRequests.Dtos;

public class GetPlotFileBookingRequestListReqDto : PageSortDto
{
    public long? Id { get; set; }
    public long? PlotFileId { get; set; }
    public byte? Status { get; set; }
    public string? Keyword { get; set; }
    public DateTime? RequestedFrom { get; set; }
    public DateTime? RequestedTo { get; set; }
}
