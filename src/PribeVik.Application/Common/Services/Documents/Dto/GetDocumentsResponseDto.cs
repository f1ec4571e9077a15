/*
 * One row of the list that GetDocuments returns. It names the creator both by int id and by
 * display name, and carries a blob URL.
 */
using System;

namespace PribeVik.Application.Common.Services.Documents.Dto
{
    public class GetDocumentsResponseDto
    {
        public long Id { get; set; }
        public string Name { get; set; } = string.Empty;
        public string Title { get; set; } = string.Empty;
        public string Description { get; set; } = string.Empty;
        public string CreatedByName { get; set; }
        public int CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        public string BlobUrl { get; set; }
    }
}
