/*
 * A plot size by name with optional Marla, SqYd and SqFt figures, plus the plot files and base
 * price rules that use this size.
 */
using PribeVik.Domain.Entities.Core;

namespace PribeVik.Domain.Entities.Esm;

public class PlotSize : BaseEntity
{
    public string? Name { get; set; }
    public decimal? Marla { get; set; }
    public decimal? SqYd { get; set; }
    public decimal? SqFt { get; set; }
    public ICollection<PlotFile> PlotFiles { get; set; } = new List<PlotFile>();
    public ICollection<BasePriceRule> BasePriceRules { get; set; } = new List<BasePriceRule>();
}
