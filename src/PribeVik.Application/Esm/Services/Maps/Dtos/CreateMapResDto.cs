/*
 * Result returned after a map is created, mapped from the entity once the repository has added it.
 */
using System;

namespace PribeVik.Application.Esm.Services.Maps.Dtos
{
    public class CreateMapResDto
    {
        public long Id { get; set; }
        public string Name { get; set; } = null!;
        public string? Notes { get; set; }
        public bool IsActive { get; set; }
        public DateTime CreatedDate { get; set; }
    }
}
