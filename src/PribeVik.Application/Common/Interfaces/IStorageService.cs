/*
 * Declares file storage by generated blob name: upload from a form file or a stream, replace,
 * delete, read as bytes or as a stream result, and build SAS tokens or SAS-signed URLs.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace PribeVik.Application.Common.Interfaces
{
    public interface IStorageService
    {
        Task<bool> CreateReplaceDocument(IFormFile? file, string GeneratedName);

        Task<bool> DeleteDocument(string fileName);

        Task<byte[]> GetDocumentByName(string fileName);

        Task<FileStreamResult> GetDocument(string fileName);

        Task<string> UploadFileAsync(IFormFile file, string generatedName);

        string GenerateSasToken(string blobName, string? originalFileName = null);

        string GetBlobUrlWithSas(string blobUrl);

        string GenerateContainerSasToken();

        Task<Stream> DownloadImageAsync(string url);

        Task<string> UploadFileStream(Stream fileStream, string fileName);
    }
}
