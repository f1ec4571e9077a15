/*
 * Defines a screen row for lists, with module and parent names added for display.
 */
namespace PribeVik.Application.Ten.Services.Screens.Dtos
{
    /// <summary>
    /// Unlike GetScreenResDto, a list row leaves out JsonConfig.
    /// </summary>
    public class GetScreenListResDto
    {
        public long Id { get; set; }
        public string Code { get; set; } = null!;
        public string Name { get; set; } = null!;
        public string? Description { get; set; }
        public string? RouteUrl { get; set; }
        public string? Icon { get; set; }
        public string? Color { get; set; }
        public int SequenceNumber { get; set; }
        public bool IsActive { get; set; }
        public bool IsVisible { get; set; }
        public bool RequiresAuth { get; set; }
        public long ModuleId { get; set; }
        /// <summary>
        /// ModuleName and ParentScreenName are nullable and stay null unless they are filled in.
        /// ParentScreenName is also null for a screen without a parent.
        /// </summary>
        public string? ModuleName { get; set; }
        public long? ParentScreenId { get; set; }
        public string? ParentScreenName { get; set; }
        public DateTime CreatedDate { get; set; }
        /// <summary>
        /// The modifier fields and ModifiedDate stay null for a screen that has never been edited.
        /// </summary>
        public long? CreatedBy { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public long? ModifiedBy { get; set; }
    }
}
