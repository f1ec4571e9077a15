/*
 * Builds the paging summary for one page of a result of known size.
 */
using PribeVik.Common.Models.Responses;

namespace PribeVik.Common.Helpers;

public static class PaginationHelper
{
    public static PaginationResponse CreatePaginationResponse(int pageNumber, int totalCount, int pageSize, string? url = null)
    {
        // Rounds up. Example: 45 items at 10 per page gives 5 pages, and page 5 has a previous
        // page but no next one. A page size of 0 or less gives 0 pages, so HasNextPage is false.
        var totalPages = pageSize > 0 ? (int)Math.Ceiling(totalCount / (double)pageSize) : 0;
        return new PaginationResponse
        {
            PageNumber = pageNumber,
            PageSize = pageSize,
            TotalCount = totalCount,
            TotalPages = totalPages,
            HasPreviousPage = pageNumber > 1,
            HasNextPage = pageNumber < totalPages,
            Url = url
        };
    }
}
