using PribeVik.Common.Models.Responses;

namespace PribeVik.Application.Esm.Services.Dealers.Dtos;

public class ImageUploadResult<T>
{
    public string? ImageUrl { get; set; }
    public Response<T>? ErrorResponse { get; set; }
}
