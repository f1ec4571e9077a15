/*
 * Declares a push of a text message to one user by id.
 */
namespace PribeVik.Application.Common.Interfaces
{
    public interface INotificationHub
    {
        void NotifyAsync(int userId, string message);
    }
}
