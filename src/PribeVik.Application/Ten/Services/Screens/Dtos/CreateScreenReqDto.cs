/*
 * Defines the request that creates a screen under a module.
 */
namespace PribeVik.Application.Ten.Services.Screens.Dtos
{
    public class CreateScreenReqDto
    {
        public long ModuleId { get; set; }
        /// <summary>
        /// Null means the screen has no parent screen.
        /// </summary>
        public long? ParentScreenId { get; set; }
        public string Code { get; set; } = null!;
        public string Name { get; set; } = null!;
        public string? Description { get; set; }
        public string? RouteUrl { get; set; }
        public string? Icon { get; set; }
        public string? Color { get; set; }
        public int SequenceNumber { get; set; }
        /// <summary>
        /// Both flags start as true, so a new screen is visible and requires sign-in unless the
        /// request says otherwise. There is no active flag here.
        /// </summary>
        public bool IsVisible { get; set; } = true;
        public bool RequiresAuth { get; set; } = true;
        public string? JsonConfig { get; set; }
    }
}
