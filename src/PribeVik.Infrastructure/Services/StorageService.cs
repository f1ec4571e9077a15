/*
 * Stores files in one Azure Blob Storage container and hands out read links that expire after an
 * hour. Every method resolves its name or URL through Blob, so tenant prefixing and URL parsing
 * happen in one place. Uploads return the blob's URL, and later calls accept that URL in place of
 * the name. Content types are recorded at upload and returned on download.
 */
using Azure.Storage.Blobs;
using Azure.Storage.Blobs.Models;
using Azure.Storage.Sas;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using PribeVik.Application.Common.Interfaces;
using PribeVik.Application.Iam.Interfaces;
using PribeVik.Common.Models.StorageModels;

namespace PribeVik.Infrastructure.Services;

/// <summary>
/// Blobs live under "{tenantId}/{name}" in one container; a full blob URL is accepted wherever a name is.
/// </summary>
public class StorageService(IOptions<StorageSettings> options, ICurrentUserService currentUser) : IStorageService
{
    /// <summary>
    /// The client is built from configuration per service instance; the container itself is only
    /// created on the first upload.
    /// </summary>
    private readonly BlobContainerClient _container =
        new BlobServiceClient(options.Value.ConnectionString).GetBlobContainerClient(options.Value.ContainerName);

    private BlobClient Blob(string nameOrUrl)
    {
        // Absolute http or https URLs are reduced to their blob name with no tenant prefix added,
        // so a stored URL maps back to the blob it came from.
        if (Uri.TryCreate(nameOrUrl, UriKind.Absolute, out var uri) && uri.Scheme.StartsWith("http"))
            return _container.GetBlobClient(new BlobUriBuilder(uri).BlobName);
        // A name cut from a path-style (Azurite) blob URL still starts with the container.
        var containerPrefix = _container.Name + "/";
        // Plain names go under the caller's tenant; e.g. tenant 7 and "a.pdf" give blob "7/a.pdf",
        // while "docs/7/a.pdf" with container "docs" gives "7/a.pdf".
        return _container.GetBlobClient(nameOrUrl.StartsWith(containerPrefix)
            ? nameOrUrl[containerPrefix.Length..]
            : $"{currentUser.TenantId}/{nameOrUrl}");
    }

    private async Task<BlobClient> UploadAsync(Stream content, string name, string? contentType)
    {
        // Each upload makes sure the container exists, so the first write to an empty account
        // works.
        await _container.CreateIfNotExistsAsync();
        var blob = Blob(name);
        // A missing content type is stored as application/octet-stream, the same fallback
        // GetDocument serves.
        await blob.UploadAsync(content, new BlobUploadOptions { HttpHeaders = new BlobHttpHeaders { ContentType = contentType ?? "application/octet-stream" } });
        return blob;
    }

    public async Task<bool> CreateReplaceDocument(IFormFile? file, string GeneratedName)
    {
        // A null file writes nothing and returns false.
        if (file == null) return false;
        await using var stream = file.OpenReadStream();
        await UploadAsync(stream, GeneratedName, file.ContentType);
        return true;
    }

    /// <summary>
    /// True only when a blob was actually deleted; a missing blob gives false rather than an error.
    /// </summary>
    public async Task<bool> DeleteDocument(string fileName) => (await Blob(fileName).DeleteIfExistsAsync()).Value;

    public async Task<byte[]> GetDocumentByName(string fileName)
        => (await Blob(fileName).DownloadContentAsync()).Value.Content.ToArray();

    public async Task<FileStreamResult> GetDocument(string fileName)
    {
        var download = (await Blob(fileName).DownloadStreamingAsync()).Value;
        // The download stream is passed to the result unread, so the response copies it straight
        // from storage; the download name keeps only the last path segment, e.g. "7/a.pdf"
        // downloads as "a.pdf".
        return new FileStreamResult(download.Content, download.Details.ContentType ?? "application/octet-stream")
        {
            FileDownloadName = Path.GetFileName(fileName)
        };
    }

    public async Task<string> UploadFileAsync(IFormFile file, string generatedName)
    {
        await using var stream = file.OpenReadStream();
        // Returns the blob's full URL, which Blob later accepts in place of the name.
        return (await UploadAsync(stream, generatedName, file.ContentType)).Uri.ToString();
    }

    public string GenerateSasToken(string blobName, string? originalFileName = null)
    {
        var blob = Blob(blobName);
        // Read-only for one hour from now, and Resource "b" limits the signature to this one blob;
        // when originalFileName is given, the link tells browsers to download under that name.
        var sas = new BlobSasBuilder(BlobSasPermissions.Read, DateTimeOffset.UtcNow.AddHours(1))
        {
            BlobContainerName = blob.BlobContainerName,
            BlobName = blob.Name,
            Resource = "b",
            ContentDisposition = originalFileName == null ? null : $"attachment; filename=\"{originalFileName}\""
        };
        return blob.GenerateSasUri(sas).ToString();
    }

    /// <summary>
    /// Null or empty input is returned unchanged, so optional file fields can be passed straight
    /// through.
    /// </summary>
    public string GetBlobUrlWithSas(string blobUrl) => string.IsNullOrEmpty(blobUrl) ? blobUrl : GenerateSasToken(blobUrl);

    /// <summary>
    /// Returns only the query string without its leading "?", granting read and list on the whole
    /// container for one hour, ready to append to blob URLs.
    /// </summary>
    public string GenerateContainerSasToken()
        => _container.GenerateSasUri(BlobContainerSasPermissions.Read | BlobContainerSasPermissions.List, DateTimeOffset.UtcNow.AddHours(1)).Query.TrimStart('?');

    /// <summary>
    /// A plain name is read from the caller's tenant folder, and a full URL from its own path.
    /// </summary>
    public async Task<Stream> DownloadImageAsync(string url) => (await Blob(url).DownloadStreamingAsync()).Value.Content;

    public async Task<string> UploadFileStream(Stream fileStream, string fileName)
        => (await UploadAsync(fileStream, fileName, null)).Uri.ToString();
}
