/*
 * Declares the document operations: create or update from a request DTO, a paged list, delete, and
 * fetching one or several documents as file content. Each result is wrapped in a Response.
 */
using PribeVik.Application.Common.Services.Documents.Dto;
using PribeVik.Common.Models.Responses;
using Microsoft.AspNetCore.Mvc;

namespace PribeVik.Application.Common.Interfaces
{
    public interface IDocumentService
    {
        Task<Response<bool>> CreateUpdateDocument(CreateDocumentRequestDto request);

        Task<Response<FileContentResult>> ViewDocument(long documentId);

        Task<Response<ResponseListDto<GetDocumentsResponseDto>>> GetDocuments(GetDocumentsRequestDto request);

        Task<Response<bool>> DeleteDocument(long documentId);
        Task<Response<FileContentResult>> DownloadDocument(long documentId);
        Task<Response<FileContentResult>> DownloadBulkDocuments(BulkDownloadRequestDto request);
    }
}
