/*
 * Carries one lookup entry as a numeric id and display name.
 */
namespace PribeVik.Application.Fms.Services.Lookups.Dtos
{
    public class FmsLookupItemDto
    {
        public long Id { get; set; }
        public string Name { get; set; }
    }
}
