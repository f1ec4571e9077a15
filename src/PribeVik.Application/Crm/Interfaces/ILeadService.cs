/*
 * Declares create, get by id, paged list, update and delete for leads, each result wrapped in a
 * Response; update and delete report success as a bool.
 */
using PribeVik.Application.Crm.Services.Leads.Dtos;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Application.Crm.Interfaces
{
    public interface ILeadService
    {
        Task<Response<CreateLeadResDto>> CreateLeadAsync(CreateLeadReqDto request);
        Task<Response<GetLeadResDto>> GetLeadByIdAsync(long id);
        Task<Response<ResponseListDto<GetLeadListResDto>>> GetLeadsAsync(GetLeadListReqDto request);
        Task<Response<bool>> UpdateLeadAsync(long id, UpdateLeadReqDto request);
        Task<Response<bool>> DeleteLeadAsync(long id);
    }
}
