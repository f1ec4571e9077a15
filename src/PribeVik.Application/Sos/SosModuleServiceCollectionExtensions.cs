/*
 * Declares an empty internal class with no members or registrations.
 */
namespace PribeVik.Application.Sos
{
    internal class SosModuleServiceCollectionExtensions
    {
    }
}
