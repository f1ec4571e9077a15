/*
 * Lookup entity naming a plot file status, required by every PlotFile.
 */
using PribeVik.Domain.Entities.Core;

namespace PribeVik.Domain.Entities.Esm;

public class PlotFileStatus : BaseEntity
{
    public string? Name { get; set; }
}
