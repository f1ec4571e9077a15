/*
 * Serves five fixed pick lists. Each public method builds an untracked, name-ordered query for its
 * entity and passes it to GetLookupAsync, along with its own name for the log lines. Filtering,
 * projection and the response envelope therefore live in one place. Adding a lookup takes three
 * things: a new repository parameter, a one-line method and an AutoMapper map from the entity to
 * its DTO.
 */
using AutoMapper;
using AutoMapper.QueryableExtensions;
using PribeVik.Application.Common.Interfaces;
using PribeVik.Application.Esm.Interfaces;
using PribeVik.Application.Esm.Services.Lookups.Dtos;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Entities.Core;
using PribeVik.Domain.Entities.Esm;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace PribeVik.Application.Esm.Services.Lookups;

/// <summary>
/// Fixed lookup lists: active rows only, ordered by name.
/// </summary>
public class LookupService(
    IRepository<FeatureType> featureTypeRepository,
    IRepository<VoucherType> voucherTypeRepository,
    IRepository<VoucherStatus> voucherStatusRepository,
    IRepository<PlotFileStatus> plotFileStatusRepository,
    IRepository<PlotUseType> plotUseTypeRepository,
    ILogger<LookupService> logger,
    IMapper mapper) : ILookupService
{
    public Task<Response<List<FeatureTypeLookupResDto>>> GetFeatureTypesAsync()
        => GetLookupAsync<FeatureType, FeatureTypeLookupResDto>(featureTypeRepository.TableNoTracking.OrderBy(x => x.Name), nameof(GetFeatureTypesAsync));

    public Task<Response<List<VoucherTypeLookupResDto>>> GetVoucherTypesAsync()
        => GetLookupAsync<VoucherType, VoucherTypeLookupResDto>(voucherTypeRepository.TableNoTracking.OrderBy(x => x.Name), nameof(GetVoucherTypesAsync));

    public Task<Response<List<VoucherStatusLookupResDto>>> GetVoucherStatusesAsync()
        => GetLookupAsync<VoucherStatus, VoucherStatusLookupResDto>(voucherStatusRepository.TableNoTracking.OrderBy(x => x.Name), nameof(GetVoucherStatusesAsync));

    public Task<Response<List<PlotFileStatusLookupResDto>>> GetPlotFileStatusesAsync()
        => GetLookupAsync<PlotFileStatus, PlotFileStatusLookupResDto>(plotFileStatusRepository.TableNoTracking.OrderBy(x => x.Name), nameof(GetPlotFileStatusesAsync));

    public Task<Response<List<PlotUseTypeLookupResDto>>> GetPlotUseTypesAsync()
        => GetLookupAsync<PlotUseType, PlotUseTypeLookupResDto>(plotUseTypeRepository.TableNoTracking.OrderBy(x => x.Name), nameof(GetPlotUseTypesAsync));

    /// <summary>
    /// TEntity must derive from BaseEntity so that IsActive is available to the filter. ProjectTo
    /// turns the configured entity-to-DTO map into the SQL select, so only DTO columns are read,
    /// and a missing map fails at run time. The Where added after OrderBy keeps the name order. An
    /// empty or fully inactive table still returns success with an empty list.
    /// </summary>
    private async Task<Response<List<TDto>>> GetLookupAsync<TEntity, TDto>(IQueryable<TEntity> query, string method)
        where TEntity : BaseEntity
    {
        logger.LogInformation("{Method} Method Running", method);

        var items = await query
            .Where(x => x.IsActive)
            .ProjectTo<TDto>(mapper.ConfigurationProvider)
            .ToListAsync();

        logger.LogInformation("{Method} Method Executed", method);
        return new Response<List<TDto>>
        {
            IsSuccess = true,
            Message = "Fectched Successfully",
            Result = items
        };
    }
}
