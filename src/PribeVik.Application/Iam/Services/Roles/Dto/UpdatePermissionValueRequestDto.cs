/*
 * Request body carrying the single boolean permission value to set.
 */
using System.ComponentModel.DataAnnotations;

namespace PribeVik.Application.Iam.Services.Roles.Dto
{
    public class UpdatePermissionValueRequestDto
    {
        [Required]
        public bool Value { get; set; }
    }
}
