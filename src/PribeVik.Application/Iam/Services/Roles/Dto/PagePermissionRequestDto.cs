/*
 * Defines the permission flags for one screen, identified by ScreenId alone, with no role field.
 */
namespace PribeVik.Application.Iam.Services.Roles.Dto
{
    public class PagePermissionRequestDto
    {
        public long ScreenId { get; set; }
        public bool CanView { get; set; }
        public bool CanCreate { get; set; }
        public bool CanEdit { get; set; }
        public bool CanDelete { get; set; }
        public bool CanExport { get; set; }
    }
}
