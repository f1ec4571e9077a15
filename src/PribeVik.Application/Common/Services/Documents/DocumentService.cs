/*
 * Manages uploaded documents by keeping a database row for each file's metadata alongside the
 * file's bytes in a storage service, linked by a generated storage name. Creating and updating
 * write the file to storage first and only then add or update the row, so a failed upload leaves
 * no row pointing at a missing file. Deleting removes the stored file and then the row. Single
 * downloads and views read the row, then fetch the bytes by its generated name. Bulk download zips
 * every active document attached to one entity and identifier, and listing pages through active
 * rows and attaches a storage link to each.
 */
#nullable disable
using AutoMapper;
using PribeVik.Application.Common.Interfaces;
using PribeVik.Application.Common.Services.Documents.Dto;
using PribeVik.Application.Iam.Interfaces;
using PribeVik.Common.Extensions;
using PribeVik.Common.Helpers;
using PribeVik.Common.Models.Requests;
using PribeVik.Common.Models.Responses;
using PribeVik.Common.Models.StorageModels;
using PribeVik.Domain.Constants;
using PribeVik.Domain.Entities.Core;
using PribeVik.Domain.Iam.Entities;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System.Collections.Concurrent;
using System.IO.Compression;

namespace PribeVik.Application.Common.Services.Documents
{
    /// <summary>
    /// The failures each method checks for are returned as IsSuccess false with a Message rather
    /// than thrown, and for boolean results IsSuccess and Result always carry the same value.
    /// </summary>
    public class DocumentService : IDocumentService
    {
        private readonly IMapper _mapper;
        private readonly ICurrentUserService _currentUserService;
        private readonly ILogger<DocumentService> _logger;
        /// <summary>
        /// Every read here goes through TableNoTracking, so entities fetched for change are handed
        /// back explicitly through Update or Delete.
        /// </summary>
        private readonly IRepository<Document> _documentRepository;
        /// <summary>
        /// Holds the file bytes, addressed by each document's GeneratedName rather than by its
        /// OriginalName.
        /// </summary>
        private readonly IStorageService _storageService;

        public DocumentService(IMapper mapper, ILogger<DocumentService> logger, ICurrentUserService currentUserService, IRepository<Document> documentRepository, IStorageService storageService)
        {
            _mapper = mapper;
            _currentUserService = currentUserService;
            _logger = logger;
            _documentRepository = documentRepository;
            _storageService = storageService;
        }

        /// <summary>
        /// Creates a document when request.Id is null and updates the row with that Id otherwise; a
        /// file is mandatory only for creation.
        /// </summary>
        public async Task<Response<bool>> CreateUpdateDocument(CreateDocumentRequestDto request)
        {
            _logger.LogInformation("CreateUpdateDocument Method Running");

            // A create without a file is rejected before any storage or database work, since the
            // new row's name, size and type all come from the file.
            if (request.Id == null && request.File == null)
            {
                return new Response<bool>
                {
                    IsSuccess = false,
                    Message = "File is required",
                    Result = false
                };
            }

            // The storage name is a new GUID plus the text after the last dot of the uploaded
            // name, so "report.final.pdf" becomes "<guid>.pdf" and a name with no dot such as
            // "README" becomes "<guid>.README"; Size is stored as the byte count in text, e.g.
            // "1024".
            if (request.Id == null)
            {
                // Create new document
                var document = new Document
                {
                    Title = request.Title,
                    ShortDescription = request.Description,
                    LongDescription = request.Description,
                    OriginalName = request.File.FileName,
                    Size = request.File.Length.ToString(),
                    Type = request.File.ContentType,
                    GeneratedName = Guid.NewGuid().ToString() + "." + request.File.FileName.Split(".").Last(),
                    EntityId = request.EntityId,
                    Identifier = request.Identifier,
                    IsActive = true
                };

                // The record is added only once its file is stored.
                var createResult = await _storageService.CreateReplaceDocument(request.File, document.GeneratedName);
                // If the upload fails, the row is never added and the response below reports
                // failure.
                if (createResult)
                    await _documentRepository.AddAndGetId(document);

                _logger.LogInformation($"{nameof(CreateUpdateDocument)} {ApplicationConstants.METHOD_EXECUTED} - Document created with ID: {document.Id}");

                return new Response<bool>
                {
                    IsSuccess = createResult,
                    Message = createResult ? "Added Successfully" : "Failed to store file",
                    Result = createResult
                };
            }
            else
            {
                // Update existing document
                var document = await _documentRepository.TableNoTracking
                    .FirstOrDefaultAsync(c => c.Id == request.Id);

                // An Id that matches no row is reported as Not Found without touching storage.
                if (document == null)
                {
                    return new Response<bool>
                    {
                        IsSuccess = false,
                        Message = "Not Found",
                        Result = false
                    };
                }

                // Update document properties
                document.Title = request.Title;
                // Both description columns receive the same text, as on creation.
                document.LongDescription = request.Description;
                document.ShortDescription = request.Description;

                // Replace file in storage if new file provided
                if (request.File != null)
                {
                    // A new upload replaces the stored file only when its name, byte count or
                    // content type differs from the row's; an upload with the same name, a length
                    // of 1024 against a stored Size of "1024", and the same type counts as the
                    // same file, so only title and description change.
                    if (request.File.FileName != document.OriginalName || request.File.Length.ToString() != document.Size || request.File.ContentType != document.Type)
                    {
                        // The old name is kept so that file can be removed once the replacement is
                        // stored.
                        var oldGeneratedName = document.GeneratedName;
                        document.GeneratedName = Guid.NewGuid().ToString() + "." + request.File.FileName.Split(".").Last();
                        document.OriginalName = request.File.FileName;
                        document.Size = request.File.Length.ToString();
                        document.Type = request.File.ContentType;

                        // Upload new file to storage; the old file is deleted only once the new one is stored
                        if (!await _storageService.CreateReplaceDocument(request.File, document.GeneratedName))
                        {
                            // Returning here skips the Update, so the database row keeps its old
                            // metadata even though the in-memory entity was already changed.
                            return new Response<bool>
                            {
                                IsSuccess = false,
                                Message = "Failed to store file",
                                Result = false
                            };
                        }

                        // Delete old file if exists
                        if (!string.IsNullOrEmpty(oldGeneratedName))
                        {
                            // This runs only after the new upload has succeeded, so the row never
                            // ends up without a stored file.
                            await _storageService.DeleteDocument(oldGeneratedName);
                        }
                    }
                }

                // The row is saved whether or not the file was replaced, and the repository's
                // result becomes the response.
                var updateResult = await _documentRepository.Update(document);

                _logger.LogInformation($"{nameof(CreateUpdateDocument)} {ApplicationConstants.METHOD_EXECUTED} - Document updated with ID: {request.Id}");

                return new Response<bool>
                {
                    IsSuccess = updateResult,
                    Message = updateResult ? "Updated Successfully" : "Unable to Update",
                    Result = updateResult
                };
            }
        }

        /// <summary>
        /// Removes the stored file first and then the row; a row with an empty GeneratedName is
        /// deleted without a storage call, and inactive rows can be deleted too because the lookup
        /// does not filter on IsActive.
        /// </summary>
        public async Task<Response<bool>> DeleteDocument(long documentId)
        {
            _logger.LogInformation("DeleteDocument Method Running");

            var document = await _documentRepository.TableNoTracking
                .FirstOrDefaultAsync(x => x.Id == documentId);

            if (document == null)
            {
                return new Response<bool>
                {
                    IsSuccess = false,
                    Message = "Not Found",
                    Result = false
                };
            }

            // Delete from storage
            if (!string.IsNullOrEmpty(document.GeneratedName))
            {
                await _storageService.DeleteDocument(document.GeneratedName);
            }

            await _documentRepository.Delete(document);

            _logger.LogInformation($"DeleteDocument {ApplicationConstants.METHOD_EXECUTED}");

            return new Response<bool>
            {
                IsSuccess = true,
                Message = "Deleted Successfully",
                Result = true
            };
        }

        /// <summary>
        /// Returns the whole file of an active document as in-memory bytes; inactive rows and rows
        /// with no storage name both count as Not Found.
        /// </summary>
        public async Task<Response<FileContentResult>> DownloadDocument(long documentId)
        {
            _logger.LogInformation("DownloadDocument Method Running");

            var file = await _documentRepository.TableNoTracking.FirstOrDefaultAsync(c => c.Id == documentId && c.IsActive == true);

            if (file == null || string.IsNullOrEmpty(file.GeneratedName))
            {
                _logger.LogInformation($"DownloadDocument {ApplicationConstants.METHOD_EXECUTED} - Document not found");
                return new Response<FileContentResult>
                {
                    IsSuccess = false,
                    Message = "Not Found",
                    Result = null
                };
            }

            // Get file from storage
            var fileContent = await _storageService.GetDocument(file.GeneratedName);

            // A row whose file is missing from storage is reported the same way as a missing row.
            if (fileContent == null)
            {
                _logger.LogInformation($"DownloadDocument {ApplicationConstants.METHOD_EXECUTED} - File not found in storage");
                return new Response<FileContentResult>
                {
                    IsSuccess = false,
                    Message = "Not Found",
                    Result = null
                };
            }

            // The storage stream is copied into memory because FileContentResult takes a byte
            // array, so the whole file is held in memory at once.
            using var memoryStream = new MemoryStream();
            await fileContent.FileStream.CopyToAsync(memoryStream);

            // The content type falls back from the storage's value to the row's Type and then to
            // application/octet-stream; the download name prefers the original upload name over
            // the GUID-based one.
            var result = new FileContentResult(memoryStream.ToArray(), fileContent.ContentType ?? file.Type ?? "application/octet-stream")
            {
                FileDownloadName = file.OriginalName ?? file.GeneratedName
            };

            _logger.LogInformation($"DownloadDocument {ApplicationConstants.METHOD_EXECUTED}");

            return new Response<FileContentResult>
            {
                IsSuccess = true,
                Message = "Downloaded Successfully",
                Result = result
            };
        }

        /// <summary>
        /// Zips every active document that has a storage name and matches both EntityId and
        /// Identifier into a single archive.
        /// </summary>
        public async Task<Response<FileContentResult>> DownloadBulkDocuments(BulkDownloadRequestDto request)
        {
            _logger.LogInformation("DownloadBulkDocuments Method Running");

            var documents = await _documentRepository.TableNoTracking
                .Where(d => d.EntityId == request.EntityId && d.Identifier == request.Identifier && d.IsActive && d.GeneratedName != null)
                .ToListAsync();

            if (documents.Count > 0)
            {
                // The archive is opened with leaveOpen true so zipStream survives the archive's
                // disposal, and the archive must be disposed at the end of its block before
                // ToArray so the zip's central directory gets written.
                using var zipStream = new MemoryStream();
                using (var archive = new ZipArchive(zipStream, ZipArchiveMode.Create, true))
                {
                    foreach (var document in documents)
                    {
                        var bytes = await _storageService.GetDocumentByName(document.GeneratedName);
                        // Entries are named by the original upload name, falling back to the
                        // storage name, and each entry stream is closed at the end of its loop
                        // pass before the next entry is created.
                        using var entryStream = archive.CreateEntry(document.OriginalName ?? document.GeneratedName).Open();
                        await entryStream.WriteAsync(bytes);
                    }
                }

                _logger.LogInformation($"DownloadBulkDocuments {ApplicationConstants.METHOD_EXECUTED}");
                // The zip name joins identifier and entity id, so Identifier "invoice" with
                // EntityId 42 gives "invoice-42.zip".
                return new Response<FileContentResult>
                {
                    IsSuccess = true,
                    Message = "Downloaded Successfully",
                    Result = new FileContentResult(zipStream.ToArray(), "application/zip") { FileDownloadName = $"{request.Identifier}-{request.EntityId}.zip" }
                };
            }

            _logger.LogInformation($"DownloadBulkDocuments {ApplicationConstants.METHOD_EXECUTED}");
            // When nothing matches, the method returns failure with a null result rather than an
            // empty zip.
            return new Response<FileContentResult>
            {
                IsSuccess = false,
                Message = "No files are currently attached",
                Result = null

            };
        }

        /// <summary>
        /// Works like DownloadDocument, but reads the bytes directly by name and takes the content
        /// type only from the row's Type, not from storage.
        /// </summary>
        public async Task<Response<FileContentResult>> ViewDocument(long documentId)
        {
            _logger.LogInformation("ViewDocument Method Running");

            var file = await _documentRepository.TableNoTracking.FirstOrDefaultAsync(c => c.Id == documentId && c.IsActive == true);

            if (file == null || string.IsNullOrEmpty(file.GeneratedName))
            {
                _logger.LogInformation($"ViewDocument {ApplicationConstants.METHOD_EXECUTED} - Document not found");
                return new Response<FileContentResult>
                {
                    IsSuccess = false,
                    Message = "Not Found",
                    Result = null
                };
            }

            // Get file from storage for viewing
            var fileBytes = await _storageService.GetDocumentByName(file.GeneratedName);

            // A null or zero-length byte array is treated as a missing file, so an empty stored
            // file cannot be viewed.
            if (fileBytes == null || fileBytes.Length == 0)
            {
                _logger.LogInformation($"ViewDocument {ApplicationConstants.METHOD_EXECUTED} - File not found in storage");
                return new Response<FileContentResult>
                {
                    IsSuccess = false,
                    Message = "Not Found",
                    Result = null
                };
            }

            var result = new FileContentResult(fileBytes, file.Type ?? "application/octet-stream")
            {
                FileDownloadName = file.OriginalName ?? file.GeneratedName
            };

            _logger.LogInformation($"ViewDocument {ApplicationConstants.METHOD_EXECUTED}");

            return new Response<FileContentResult>
            {
                IsSuccess = true,
                Message = "Fectched Successfully",
                Result = result
            };
        }

        /// <summary>
        /// Lists one page of active documents across all entities, with the creator's name and a
        /// storage link for each row.
        /// </summary>
        public async Task<Response<ResponseListDto<GetDocumentsResponseDto>>> GetDocuments(GetDocumentsRequestDto request)
        {
            _logger.LogInformation("GetDocuments Method Running");

            var response = new ResponseListDto<GetDocumentsResponseDto>();
            var query = _documentRepository.TableNoTracking.Where(d => d.IsActive == true)
                .Include(d => d.ApplicationUser);

            // The total is counted over the unpaged filter so the pagination info can describe
            // every page, not just this one.
            var totalRecords = await query.CountAsync();

            // The projection runs in the database and fetches only the needed columns; a null
            // CreatedBy becomes 0 and a missing user gives a null CreatedByName.
            var documents = await query
                .PageBy(request.PageNumber, request.PageSize)
                .Select(d => new
                {
                    d.Id,
                    d.GeneratedName,
                    d.OriginalName,
                    d.Title,
                    d.ShortDescription,
                    d.LongDescription,
                    CreatedByName = d.ApplicationUser != null ? string.Format("{0} {1}", d.ApplicationUser.FirstName, d.ApplicationUser.LastName) : null,
                    CreatedBy = (int)(d.CreatedBy ?? 0),
                    CreatedDate = d.CreatedDate
                })
                .ToListAsync();

            // The storage link is added here in memory because it calls the storage service once
            // per row; Name prefers the original upload name, Description prefers the short
            // description, missing values become empty strings, and rows without a storage name
            // get no BlobUrl.
            response.Items = documents.Select(d => new GetDocumentsResponseDto
            {
                Id = d.Id,
                Name = d.OriginalName ?? d.GeneratedName ?? string.Empty,
                Title = d.Title ?? string.Empty,
                Description = d.ShortDescription ?? d.LongDescription ?? string.Empty,
                CreatedByName = d.CreatedByName,
                CreatedBy = d.CreatedBy,
                CreatedDate = d.CreatedDate,
                BlobUrl = !string.IsNullOrEmpty(d.GeneratedName) 
                    ? _storageService.GenerateSasToken(d.GeneratedName, d.OriginalName) 
                    : null
            }).ToList();

            // Built from the request's page number and size plus the unpaged total counted above.
            response.PaginationInfo = PaginationHelper.CreatePaginationResponse(request.PageNumber, totalRecords, request.PageSize, "");

            _logger.LogInformation($"GetDocuments {ApplicationConstants.METHOD_EXECUTED}");

            return new Response<ResponseListDto<GetDocumentsResponseDto>>
            {
                IsSuccess = true,
                Message = "Fectched Successfully",
                Result = response
            };
        }
    }
}
