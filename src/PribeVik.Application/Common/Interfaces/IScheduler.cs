/*
 * Declares job scheduling for user messages: run now, run at a given time, run after a parent job,
 * or recur by a cron expression.
 */
namespace PribeVik.Application.Common.Interfaces
{
    public interface IScheduler
    {
        Task<string> Enqueue(List<string> userIds, string message);
        /// <summary>
        /// Returns a job id as a string; UpdateSchedule and DeleteJob later take such an id.
        /// </summary>
        Task<string> Schedule(DateTime dateTime, List<int> userIds, string title, string description, long? entityId, string identifier, int currentUserId, bool isForReminder = false);

        Task<string> UpdateSchedule(string jobId, DateTime newDateTime, List<int> userIds, string title, string description, long? entityId, string identifier, int currentUserId);

        Task<string> ContinueJobWith(string parentJobId, TimeSpan triggerTimeSpan, List<string> userIds, string message);

        void AddOrUpdate(string jobId, List<int> userIds, string message, long? entityId, string identifier, int currentUserId, string cron);

        bool DeleteJob(string jobId, string recurringId);
    }
}
