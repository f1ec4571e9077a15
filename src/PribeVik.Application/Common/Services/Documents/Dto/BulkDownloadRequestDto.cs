/*
 * Selects the documents zipped together; both fields must match exactly.
 */
#nullable disable
namespace PribeVik.Application.Common.Services.Documents.Dto
{
    public class BulkDownloadRequestDto
    {
        public long EntityId { get; set; }
        public string Identifier { get; set; }
    }
}
