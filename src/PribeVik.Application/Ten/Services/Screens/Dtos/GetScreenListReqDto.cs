/*
 * Carries the optional filters for a screen list query, on top of the paging and sorting fields it
 * inherits from PageSortDto.
 */
using PribeVik.Common.Models.Requests;

namespace PribeVik.Application.Ten.Services.Screens.Dtos
{
    public class GetScreenListReqDto : PageSortDto
    {
        public long? Id { get; set; }
        public string? Keyword { get; set; }
        public bool? IsActive { get; set; }
        public bool? IsVisible { get; set; }
        public long? ModuleId { get; set; }
        public long? ParentScreenId { get; set; }
        /// <summary>
        /// The service treats both date bounds as inclusive.
        /// </summary>
        public DateTime? CreatedFrom { get; set; }
        public DateTime? CreatedTo { get; set; }
    }
}
