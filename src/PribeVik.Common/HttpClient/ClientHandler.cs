/*
 * Declares ClientHandler as an IClientHandler with no members of its own.
 */
namespace PribeVik.Common.HttpClient;

public class ClientHandler : IClientHandler
{
}
