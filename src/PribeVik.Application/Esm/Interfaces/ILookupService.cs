/*
 * Declares five parameterless asynchronous lookups that each return a plain list of option DTOs in
 * Response, with no search or paging.
 */
using PribeVik.Application.Esm.Services.Lookups.Dtos;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Application.Esm.Interfaces;

public interface ILookupService
{
    Task<Response<List<FeatureTypeLookupResDto>>> GetFeatureTypesAsync();
    Task<Response<List<VoucherTypeLookupResDto>>> GetVoucherTypesAsync();
    Task<Response<List<VoucherStatusLookupResDto>>> GetVoucherStatusesAsync();
    Task<Response<List<PlotFileStatusLookupResDto>>> GetPlotFileStatusesAsync();
    Task<Response<List<PlotUseTypeLookupResDto>>> GetPlotUseTypesAsync();
}
