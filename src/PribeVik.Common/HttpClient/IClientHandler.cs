namespace PribeVik.Common.HttpClient;

/// <summary>
/// Outgoing HTTP calls; the application calls none yet, so the contract is empty.
/// </summary>
public interface IClientHandler
{
}
