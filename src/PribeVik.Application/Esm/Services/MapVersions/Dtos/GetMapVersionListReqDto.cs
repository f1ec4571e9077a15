using PribeVik.Common.Models.Requests;
using System;

namespace PribeVik.Application.Esm.Services.MapVersions.Dtos;

/// <summary>
/// Request DTO for GetMapVersionList method
/// </summary>
public class GetMapVersionListReqDto : PageSortDto
{
    /// <summary>
    /// Gets or sets the Id filter
    /// </summary>
    public long? Id { get; set; }

    /// <summary>
    /// Gets or sets the MapId filter
    /// </summary>
    public long? MapId { get; set; }

    /// <summary>
    /// Gets or sets the IsCurrent filter
    /// </summary>
    public bool? IsCurrent { get; set; }

    /// <summary>
    /// Gets or sets the IsActive filter
    /// </summary>
    public bool? IsActive { get; set; }

    /// <summary>
    /// Gets or sets the CreatedFrom date filter
    /// </summary>
    public DateTime? CreatedFrom { get; set; }

    /// <summary>
    /// Gets or sets the CreatedTo date filter
    /// </summary>
    public DateTime? CreatedTo { get; set; }
}
