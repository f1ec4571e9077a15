/*
 * Carries a document create or update: a null Id means create, and File is required then but
 * optional on update.
 */
#nullable disable
using Microsoft.AspNetCore.Http;

namespace PribeVik.Application.Common.Services.Documents.Dto
{
    public class CreateDocumentRequestDto
    {
        public long? Id { get; set; }

        public string Title { get; set; }

        /// <summary>
        /// Defaults to empty, and the service copies it into both description columns.
        /// </summary>
        public string Description { get; set; } = string.Empty;

        public long? EntityId { get; set; }

        public string Identifier { get; set; }

        public IFormFile File { get; set; }

        public List<IFormFile> Attachments { get; set; }

        public bool? IsForReport { get; set; } = false;

        public bool? IsForExpense { get; set; } = false;
    }
}
