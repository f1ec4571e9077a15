namespace PribeVik.Common.Exceptions;

/// <summary>
/// A failure of an application rule.
/// </summary>
public class AppException(string message) : Exception(message)
{
}
