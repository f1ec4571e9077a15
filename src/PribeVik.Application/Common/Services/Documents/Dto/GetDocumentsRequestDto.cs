/*
 * Query for the document list; paging and sorting come entirely from PageSortDto.
 */
using PribeVik.Common.Models.Requests;

namespace PribeVik.Application.Common.Services.Documents.Dto
{
    public class GetDocumentsRequestDto : PageSortDto
    {
        public GetDocumentsRequestDto() { }
    }
}
