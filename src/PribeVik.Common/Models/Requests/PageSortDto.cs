namespace PribeVik.Common.Models.Requests;

/// <summary>
/// Paging and sorting of a listing request. SortOrder true sorts ascending.
/// </summary>
public class PageSortDto
{
    public int PageNumber { get; set; } = 1;
    public int PageSize { get; set; } = 10;
    public string? SortBy { get; set; }
    public bool SortOrder { get; set; } = true;
}
