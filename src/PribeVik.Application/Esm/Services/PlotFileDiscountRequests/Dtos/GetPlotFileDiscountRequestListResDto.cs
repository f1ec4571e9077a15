/*
 * List entry grouped per plot file: its booking, an optional customer, the file details and its
 * discounts. FileDetails and Discounts start non-null, so an entry without discounts carries an
 * empty list.
 */
namespace PribeVik.Application.Esm.Services.PlotFileDiscountRequests.Dtos;

public class GetPlotFileDiscountRequestListResDto
{
    public long PlotFileId { get; set; }
    public long? BookingId { get; set; }
    public string? BookingNo { get; set; }
    public PlotFileDiscountRequestCustomerDto? CustomerDetails { get; set; }
    public PlotFileDiscountRequestFileDetailsDto FileDetails { get; set; } = new();
    public List<PlotFileDiscountItemDto> Discounts { get; set; } = [];
}
