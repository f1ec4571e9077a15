/*
 * Paging and sorting input for listing notifications, with optional read-state, type and keyword
 * filters that apply only when set.
 */
using PribeVik.Common.Models.Requests;

namespace PribeVik.Application.Common.Services.Notifications.Dto
{
    public class GetNotificationRequestDto : PageSortDto
    {
        public bool? IsRead { get; set; }
        public string? Type { get; set; }
        public string? Keyword { get; set; }
    }
}
