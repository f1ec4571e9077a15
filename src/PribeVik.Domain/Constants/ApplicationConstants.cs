/*
 * Holds a shared fragment of log text as a compile-time constant.
 */
namespace PribeVik.Domain.Constants;

public static class ApplicationConstants
{
    public const string METHOD_EXECUTED = "Method Executed";
}
