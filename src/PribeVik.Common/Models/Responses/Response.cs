/*
 * Defines the common result envelope and a generic form that adds the Result payload.
 */
namespace PribeVik.Common.Models.Responses;

/// <summary>
/// The envelope every service call answers with.
/// </summary>
public class Response
{
    /// <summary>
    /// Defaults to true, so an envelope built with the parameterless constructor reports success
    /// until the flag is changed.
    /// </summary>
    public bool IsSuccess { get; set; } = true;
    public string? Message { get; set; }
    public List<string>? Errors { get; set; }
}

public class Response<T> : Response
{
    public Response()
    {
    }

    /// <summary>
    /// isSuccess and message are optional. Errors is never set by these constructors.
    /// </summary>
    public Response(T? result, bool isSuccess = true, string? message = null)
    {
        Result = result;
        IsSuccess = isSuccess;
        Message = message;
    }

    public T? Result { get; set; }
}
