/*
 * Response shape holding a single first-name field.
 */
#nullable disable
namespace PribeVik.Application.Common.Services.Documents.Dto
{
    public class DocumentProjectResponseDto
    {
        public string FirstName { get; set; }
    }
}
