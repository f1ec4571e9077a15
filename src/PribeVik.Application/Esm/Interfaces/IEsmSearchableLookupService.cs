/*
 * Declares searchable lookups for plot files, blocks, block streets and payment plans, each taking
 * an optional search string and a page size that defaults to 20.
 */
using PribeVik.Application.Esm.Services.Lookups.Dtos;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Application.Esm.Interfaces;

public interface IEsmSearchableLookupService
{
    Task<Response<List<PlotFileLookupResDto>>> GetPlotFilesLookupAsync(string? search, int pageSize = 20);
    Task<Response<List<BlockLookupResDto>>> GetBlocksLookupAsync(string? search, int pageSize = 20);
    /// <summary>
    /// The optional blockId narrows street results; a null value applies no block filter at this
    /// level.
    /// </summary>
    Task<Response<List<BlockStreetLookupResDto>>> GetBlockStreetsLookupAsync(string? search, long? blockId, int pageSize = 20);
    Task<Response<List<PaymentPlanLookupResDto>>> GetPaymentPlansLookupAsync(string? search, int pageSize = 20);
}
