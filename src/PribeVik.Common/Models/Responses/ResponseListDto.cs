namespace PribeVik.Common.Models.Responses;

/// <summary>
/// One page of a listing with its paging figures.
/// </summary>
public class ResponseListDto<T>
{
    public List<T> Items { get; set; } = new();
    public PaginationResponse? PaginationInfo { get; set; }
}

public class PaginationResponse
{
    public int PageNumber { get; set; }
    public int PageSize { get; set; }
    public int TotalCount { get; set; }
    public int TotalPages { get; set; }
    public bool HasPreviousPage { get; set; }
    public bool HasNextPage { get; set; }
    public string? Url { get; set; }
}
