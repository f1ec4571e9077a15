/*
 * Extends PageSortDto with module-list filters. ModuleService applies each filter only when it has
 * a value, and CreatedFrom and CreatedTo bound CreatedDate inclusively.
 */
using PribeVik.Common.Models.Requests;

namespace PribeVik.Application.Ten.Services.Modules.Dtos;

public class GetModuleListReqDto : PageSortDto
{
    public long? Id { get; set; }
    public string? Keyword { get; set; }
    public bool? IsActive { get; set; }
    public bool? IsVisible { get; set; }
    public DateTime? CreatedFrom { get; set; }
    public DateTime? CreatedTo { get; set; }
}
