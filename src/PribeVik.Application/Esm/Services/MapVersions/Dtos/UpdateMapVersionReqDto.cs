using System;
using System.ComponentModel.DataAnnotations;

namespace PribeVik.Application.Esm.Services.MapVersions.Dtos;

/// <summary>
/// Request DTO for updating MapVersion by ID
/// </summary>
public class UpdateMapVersionReqDto
{
    /// <summary>
    /// Gets or sets the associated map ID - required
    /// </summary>
    [Required]
    public long MapId { get; set; }

    /// <summary>
    /// Gets or sets the version number - default 1
    /// </summary>
    public int VersionNo { get; set; } = 1;

    /// <summary>
    /// Gets or sets the government reference number
    /// </summary>
    [MaxLength(100)]
    public string? GovtRefNo { get; set; }

    /// <summary>
    /// Gets or sets the approval date
    /// </summary>
    public DateTime? ApprovedDate { get; set; }

    /// <summary>
    /// Gets or sets if this is the current version
    /// </summary>
    public bool IsCurrent { get; set; } = false;

    /// <summary>
    /// Gets or sets additional remarks
    /// </summary>
    [MaxLength(500)]
    public string? Remarks { get; set; }

    /// <summary>
    /// Gets or sets if the record is active
    /// </summary>
    public bool IsActive { get; set; }
}
