/*
 * Declares the asynchronous contract for plot-file records, covering their lifecycle, querying,
 * reporting and batch reservation; every operation returns its payload wrapped in a Response.
 */
using PribeVik.Application.Esm.Services.PlotFiles.Dtos;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Application.Esm.Interfaces;

public interface IPlotFileService
{
    Task<Response<CreatePlotFileResDto>> CreatePlotFileAsync(CreatePlotFileReqDto request);
    Task<Response<GetPlotFileResDto>> GetPlotFileByIdAsync(long id);
    Task<Response<ResponseListDto<GetPlotFileListResDto>>> GetPlotFilesAsync(GetPlotFileListReqDto request);
    /// <summary>
    /// The report payload comes back as a raw byte array inside the Response, not as a stream or
    /// file path.
    /// </summary>
    Task<Response<byte[]>> DownloadPlotFileReportAsync(PlotFileReportRequestDto request);
    Task<Response<bool>> UpdatePlotFileAsync(long id, UpdatePlotFileReqDto request);
    Task<Response<bool>> DeletePlotFileAsync(long id);
    Task<Response<bool>> ReservePlotFilesAsync(IList<long> plotFileIds);
    Task<Response<bool>> ReleasePlotFilesAsync(IList<long> plotFileIds);
    Task<Response<List<PlotFileForMergeResDto>>> GetPlotFilesForMergeByCustomerAsync(long customerId);
}
