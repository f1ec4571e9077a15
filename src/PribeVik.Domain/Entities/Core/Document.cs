using System.ComponentModel.DataAnnotations.Schema;
using PribeVik.Domain.Iam.Entities;

namespace PribeVik.Domain.Entities.Core;

/// <summary>
/// An uploaded file; GeneratedName is its blob name, ApplicationUser the user who created it.
/// </summary>
public class Document : BaseEntity
{
    public string? Title { get; set; }
    public string? ShortDescription { get; set; }
    public string? LongDescription { get; set; }
    public string? OriginalName { get; set; }
    public string? GeneratedName { get; set; }
    public string? Size { get; set; }
    public string? Type { get; set; }
    public long? EntityId { get; set; }
    public string? Identifier { get; set; }
    [ForeignKey(nameof(CreatedBy))]
    public User? ApplicationUser { get; set; }
}
