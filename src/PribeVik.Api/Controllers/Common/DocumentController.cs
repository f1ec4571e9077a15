/*
 * Exposes document operations over HTTP for authenticated callers, and each action passes its
 * bound input to the injected document service. Plain results are wrapped in 200 OK. The view and
 * download actions go through FileOrResponse, so a successful call returns the file itself.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using PribeVik.Application.Common.Interfaces;
using PribeVik.Application.Common.Services.Documents.Dto;
using PribeVik.Common.Models.Responses;

namespace PribeVik.Api.Controllers.Common;

[ApiController]
[Authorize]
[Route("api/[controller]/[action]")]
public class DocumentController : ControllerBase
{
    private readonly IDocumentService _service;

    public DocumentController(IDocumentService service) => _service = service;

    [HttpPost]
    public async Task<IActionResult> CreateUpdateDocument([FromForm] CreateDocumentRequestDto request) => Ok(await _service.CreateUpdateDocument(request));

    [HttpGet]
    public async Task<IActionResult> ViewDocument([FromQuery] long documentId) => FileOrResponse(await _service.ViewDocument(documentId));

    [HttpGet]
    public async Task<IActionResult> GetDocuments([FromQuery] GetDocumentsRequestDto request) => Ok(await _service.GetDocuments(request));

    [HttpDelete("{id}")]
    public async Task<IActionResult> DeleteDocument(long id) => Ok(await _service.DeleteDocument(id));

    [HttpGet]
    public async Task<IActionResult> DownloadDocument([FromQuery] long documentId) => FileOrResponse(await _service.DownloadDocument(documentId));

    [HttpGet]
    public async Task<IActionResult> DownloadBulkDocuments([FromQuery] BulkDownloadRequestDto request) => FileOrResponse(await _service.DownloadBulkDocuments(request));

    /// <summary>
    /// Returns the service's file result directly when IsSuccess is true. On failure the whole
    /// Response envelope is serialized with status 200, so clients must check the payload rather
    /// than the status code.
    /// </summary>
    private IActionResult FileOrResponse(Response<FileContentResult> response) => response.IsSuccess ? response.Result! : Ok(response);
}
