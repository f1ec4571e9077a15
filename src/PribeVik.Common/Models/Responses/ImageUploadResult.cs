namespace PribeVik.Common.Models.Responses;

/// <summary>
/// Outcome of an image upload: the stored URL, or the error response the caller returns.
/// </summary>
public class ImageUploadResult<T>
{
    public string? ImageUrl { get; set; }
    public Response<T>? ErrorResponse { get; set; }
}
