/*
 * Declares create, read by id, paged list, report download, update and delete for plot sizes.
 * Create, read and list each have their own DTO, while update and delete return only a success
 * flag.
 */
using PribeVik.Application.Esm.Services.PlotSizes.Dtos;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Application.Esm.Interfaces;

public interface IPlotSizeService
{
    Task<Response<CreatePlotSizeResDto>> CreatePlotSizeAsync(CreatePlotSizeReqDto request);
    Task<Response<GetPlotSizeResDto>> GetPlotSizeByIdAsync(long id);
    Task<Response<ResponseListDto<GetPlotSizeListResDto>>> GetPlotSizesAsync(GetPlotSizeListReqDto request);
    /// <summary>
    /// The report comes back as raw bytes inside the Response, leaving the file format to the
    /// implementation.
    /// </summary>
    Task<Response<byte[]>> DownloadPlotSizeReportAsync(PlotSizeReportRequestDto request);
    Task<Response<bool>> UpdatePlotSizeAsync(long id, UpdatePlotSizeReqDto request);
    Task<Response<bool>> DeletePlotSizeAsync(long id);
}
