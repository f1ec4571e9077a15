/*
 * Declares the operations for allocations that link plot files to users: create, read by id, two
 * paged list queries, an unpaged list for one plot file, update and delete. Each result comes back
 * inside a Response wrapper.
 */
using PribeVik.Application.Esm.Services.PlotFileUserAllocations.Dtos;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Application.Esm.Interfaces;

public interface IPlotFileUserAllocationService
{
    Task<Response<PlotFileUserAllocationResDto>> CreateAsync(CreatePlotFileUserAllocationReqDto request);
    Task<Response<PlotFileUserAllocationResDto>> GetByIdAsync(long id);
    /// <summary>
    /// Shares its request DTO with GetListAsync, so the same filter and paging fields serve both
    /// list queries.
    /// </summary>
    Task<Response<ResponseListDto<PlotFileUserAllocationResDto>>> GetMyAllocationsAsync(GetPlotFileUserAllocationListReqDto request);
    Task<Response<List<PlotFileUserAllocationResDto>>> GetByPlotFileIdAsync(long plotFileId);
    Task<Response<ResponseListDto<PlotFileUserAllocationResDto>>> GetListAsync(GetPlotFileUserAllocationListReqDto request);
    Task<Response<bool>> UpdateAsync(long id, UpdatePlotFileUserAllocationReqDto request);
    Task<Response<bool>> DeleteAsync(long id);
}
