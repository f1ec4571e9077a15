using PribeVik.Application.Fms.Services.GlJournals.Dtos;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Application.Fms.Interfaces;

/// <summary>
/// Declares create, read by id, paged list, update and delete for GL journals. Each operation is
/// wrapped in a Response, and update and delete report success as a bool.
/// </summary>
public interface IGlJournalService
{
    Task<Response<CreateGlJournalResDto>> CreateAsync(CreateGlJournalReqDto request);
    Task<Response<GetGlJournalResDto>> GetByIdAsync(long id);
    Task<Response<ResponseListDto<GetGlJournalListResDto>>> GetListAsync(GetGlJournalListReqDto request);
    Task<Response<bool>> UpdateAsync(long id, UpdateGlJournalReqDto request);
    Task<Response<bool>> DeleteAsync(long id);
}
