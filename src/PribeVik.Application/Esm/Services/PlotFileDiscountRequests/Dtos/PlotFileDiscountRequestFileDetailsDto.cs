/*
 * Plot file identity for a discount list entry: an application form number that defaults to an
 * empty string, plus optional street and block.
 */
namespace PribeVik.Application.Esm.Services.PlotFileDiscountRequests.Dtos;

public class PlotFileDiscountRequestFileDetailsDto
{
    public long PlotFileId { get; set; }
    public string ApplicationFormNo { get; set; } = string.Empty;
    public string? Street { get; set; }
    public string? Block { get; set; }
}
