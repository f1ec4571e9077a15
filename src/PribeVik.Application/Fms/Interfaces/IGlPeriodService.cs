using PribeVik.Application.Fms.Services.GlPeriods.Dtos;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Application.Fms.Interfaces;

/// <summary>
/// Declares create, read by id, paged list, update and delete for GL periods. Each operation is
/// wrapped in a Response, and update and delete report success as a bool.
/// </summary>
public interface IGlPeriodService
{
    Task<Response<CreateGlPeriodResDto>> CreateAsync(CreateGlPeriodReqDto request);
    Task<Response<GetGlPeriodResDto>> GetByIdAsync(long id);
    Task<Response<ResponseListDto<GetGlPeriodListResDto>>> GetListAsync(GetGlPeriodListReqDto request);
    Task<Response<bool>> UpdateAsync(long id, UpdateGlPeriodReqDto request);
    Task<Response<bool>> DeleteAsync(long id);
}
