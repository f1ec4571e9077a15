/*
 * Lookup entry for a street, carrying the id and name of the block it belongs to.
 */
namespace PribeVik.Application.Esm.Services.Lookups.Dtos;

public class BlockStreetLookupResDto
{
    public long Id { get; set; }
    public string? Name { get; set; }
    public long BlockId { get; set; }
    public string? BlockName { get; set; }
}
