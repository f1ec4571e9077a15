using System;

namespace PribeVik.Application.Esm.Services.MapVersions.Dtos;

/// <summary>
/// Response DTO for CreateMapVersion method
/// </summary>
public class CreateMapVersionResDto
{
    /// <summary>
    /// Gets or sets the Id property
    /// </summary>
    public long Id { get; set; }

    /// <summary>
    /// Gets or sets the MapId property
    /// </summary>
    public long MapId { get; set; }

    /// <summary>
    /// Gets or sets the VersionNo property
    /// </summary>
    public int VersionNo { get; set; }

    /// <summary>
    /// Gets or sets the GovtRefNo property
    /// </summary>
    public string? GovtRefNo { get; set; }

    /// <summary>
    /// Gets or sets the ApprovedDate property
    /// </summary>
    public DateTime? ApprovedDate { get; set; }

    /// <summary>
    /// Gets or sets the IsCurrent property
    /// </summary>
    public bool IsCurrent { get; set; }

    /// <summary>
    /// Gets or sets the Remarks property
    /// </summary>
    public string? Remarks { get; set; }

    /// <summary>
    /// Gets or sets the IsActive property
    /// </summary>
    public bool IsActive { get; set; }

    /// <summary>
    /// Gets or sets the CreatedDate property
    /// </summary>
    public DateTime CreatedDate { get; set; }
}
