/*
 * Declares the workflow for plot file booking requests: create, get by id, list, then approve or
 * reject by id with a dedicated DTO; creation reuses the booking request DTO.
 */
using PribeVik.Application.Esm.Services.Bookings.Dtos;
using PribeVik.Application.Esm.Services.PlotFileBookingRequests.Dtos;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Application.Esm.Interfaces;

public interface IPlotFileBookingRequestService
{
    /// <summary>
    /// Accepts CreateBookingReqDto from the bookings namespace, the same input type as
    /// IBookingService.CreateBookingAsync.
    /// </summary>
    Task<Response<CreatePlotFileBookingRequestResDto>> CreateAsync(CreateBookingReqDto request);
    Task<Response<GetPlotFileBookingRequestResDto>> GetByIdAsync(long id);
    Task<Response<ResponseListDto<GetPlotFileBookingRequestListResDto>>> GetListAsync(GetPlotFileBookingRequestListReqDto request);
    Task<Response<bool>> ApproveAsync(long id, ApprovePlotFileBookingRequestDto request);
    Task<Response<bool>> RejectAsync(long id, RejectPlotFileBookingRequestDto request);
}
