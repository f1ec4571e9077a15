namespace PribeVik.Application.Iam.Services.Roles.Dto
{
    /// <summary>
    /// What a role may do on one page (screen).
    /// </summary>
    public class PagePermissionDto
    {
        public long ScreenId { get; set; }
        public string ScreenName { get; set; }
        public bool CanView { get; set; }
        public bool CanCreate { get; set; }
        public bool CanEdit { get; set; }
        public bool CanDelete { get; set; }
        public bool CanExport { get; set; }
    }
}
