/*
 * Minimal plot file reference nested in transfer request list rows.
 */
namespace PribeVik.Application.Esm.Services.PlotFileTransferRequests.Dtos;

public class PlotFileBasicDto
{
    public long Id { get; set; }
    public string? ApplicationFormNo { get; set; }
    public string? Notes { get; set; }
    public string? BlockStreetName { get; set; }
}
