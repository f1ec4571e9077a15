/*
 * Stores and reads per-user notification records through a generic repository. The list and
 * mark-read methods scope every query to the user id from the current-user service. The fan-out
 * methods (reminders, schedules, comments, deactivations, tasks) build a title and message, mostly
 * using the acting user's first name from the identity service, and pass a list of user ids to one
 * private helper that turns each id into a record and saves them in a single batch. Reads use
 * untracked queries whose results are then handed back to the repository's update methods.
 */
using AutoMapper;
using AutoMapper.QueryableExtensions;
using PribeVik.Application.Common.Interfaces;
using PribeVik.Application.Common.Services.Notifications.Dto;
using PribeVik.Application.Iam.Interfaces;
using PribeVik.Common.Helpers;
using PribeVik.Common.Enums;
using PribeVik.Common.Extensions;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Entities.Cosmos;
using PribeVik.Domain.Iam.Entities;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using PribeVik.Common.Models.Settings;
using Microsoft.Extensions.Options;

namespace PribeVik.Application.Common.Services.Notifications
{
    public class NotificationService : INotificationService
    {
        private readonly AzureNotificationHubSettings _azureNotificationHubSettings;
        private readonly IRepository<Notification> _notificationRepository;
        private readonly ICurrentUserService _currentUserService;
        private readonly ILogger<NotificationService> _logger;
        private readonly IMapper _mapper;
        private readonly IIdentityService _identityService;
        private readonly IRepository<User> _userRepository;

        public NotificationService(
            IMapper mapper,
            ILogger<NotificationService> logger,
            IIdentityService identityService,
            IOptions<AzureNotificationHubSettings> azureNotificationHubSettings,
            IRepository<Notification> notificationRepository,
            ICurrentUserService currentUserService,
            IRepository<User> userRepository)
        {
            _mapper = mapper;
            _logger = logger;
            // The options value is read once here, so this instance keeps the settings as they
            // were at construction.
            _azureNotificationHubSettings = azureNotificationHubSettings.Value;
            _notificationRepository = notificationRepository;
            _currentUserService = currentUserService;
            _userRepository = userRepository;
            _identityService = identityService;
        }

        /// <summary>
        /// Returns one page of the current user's notifications with the total matching count, plus
        /// the user's overall unread count carried as JSON in the pagination info.
        /// </summary>
        public async Task<Response<ResponseListDto<GetNotificationResponseDto>>> GetNotifications(GetNotificationRequestDto request)
        {
            _logger.LogInformation("GetNotifications Method Running");

            // Both outcomes are "CreatedDate", so whatever the caller sent, the list is sorted by
            // creation date.
            request.SortBy = request.SortBy == "CreatedDate" ? "CreatedDate" : "CreatedDate";

            var userId = _currentUserService.UserId;
            // Each WhereIf filter applies only when its request value is set, and the keyword
            // matches either title or message; the query is not run until it is counted and paged
            // below.
            var query = _notificationRepository.TableNoTracking
                .Where(x => x.UserId == userId)
                .WhereIf(request.IsRead.HasValue, x => x.IsRead == request.IsRead!.Value)
                .WhereIf(!string.IsNullOrEmpty(request.Type), x => x.Type == request.Type)
                .WhereIf(!string.IsNullOrEmpty(request.Keyword), x => 
                    x.Title.Contains(request.Keyword!) || 
                    x.Message.Contains(request.Keyword!))
                .OrderByIf(!string.IsNullOrEmpty(request.SortBy), request.SortBy!, !request.SortOrder);

            // Counted before paging so the total covers every matching row: for 45 matches and a
            // page size of 10 the total is 45 while the page holds at most 10 items.
            var totalCount = await query.CountAsync();
            var items = await query
                .PageBy(request.PageNumber, request.PageSize)
                .ProjectTo<GetNotificationResponseDto>(_mapper.ConfigurationProvider)
                .ToListAsync();

            // A separate query that ignores the IsRead, Type and Keyword filters, so the unread
            // figure is the user's full unread total even when the list itself is filtered.
            var unreadCount = await _notificationRepository.TableNoTracking
                .Where(x => x.UserId == userId && !x.IsRead)
                .CountAsync();

            // Serialized to a string such as {"unreadCount":3} and passed as the extra-data
            // argument of the pagination response.
            var extraData = new { unreadCount };
            var result = new ResponseListDto<GetNotificationResponseDto>
            {
                Items = items,
                PaginationInfo = PaginationHelper.CreatePaginationResponse(
                    request.PageNumber,
                    totalCount,
                    request.PageSize,
                    JsonConvert.SerializeObject(extraData)
                )
            };

            _logger.LogInformation("GetNotifications Method Executed");
            return new Response<ResponseListDto<GetNotificationResponseDto>> { IsSuccess = true, Message = "Fectched Successfully", Result = result };
        }

        /// <summary>
        /// Builds one record per user id, all sharing the same title, message and type, and saves
        /// them in one repository call. With an empty list nothing is saved and the result is true;
        /// otherwise the result is whatever the repository's Add returns.
        /// </summary>
        private async Task<bool> InsertUserNotification(List<int> userIds, string title, string description, long? entityId, string identifier, string NotificationType, int NotificationTemplate)
        {
            List<Notification> notifications = new List<Notification>();

            foreach (var item in userIds)
            {
                // Data is JSON only when an entity id is given, e.g. entity 42 with identifier
                // "abc" gives {"EntityId":42,"Identifier":"abc","NotificationTemplate":n}; without
                // an entity id Data is null and the template number is not stored anywhere, while
                // the identifier still becomes ActionUrl.
                var notification = new Notification
                {
                    UserId = item,
                    Title = title,
                    Message = description,
                    Type = NotificationType,
                    Data = entityId.HasValue ? JsonConvert.SerializeObject(new { EntityId = entityId, Identifier = identifier, NotificationTemplate }) : null,
                    ActionUrl = identifier
                };
                notifications.Add(notification);
            }

            // The short-circuit means an empty list never reaches the repository.
            return notifications.Count <= 0 || await _notificationRepository.Add(notifications);
        }

        /// <summary>
        /// Notifies the listed users that the current user performed an action on a reminder:
        /// action "updated" gives the title "Reminder updated" and the message "&lt;first name&gt;
        /// updated a Reminder".
        /// </summary>
        public async Task ReminderNotification(List<int> userIds, string action)
        {
            var user = await _identityService.FindByIdAsync(_currentUserService.UserId);

            // True unless the list is exactly one id equal to 0, so a lone 0 produces no records;
            // an empty list passes this check, but the helper then saves nothing.
            if (userIds.Count <= 0 || userIds[0] != 0 || userIds.Count != 1)
            {
                await InsertUserNotification(userIds, "Reminder " + action, user.FirstName + " " + action + " a Reminder", null, null, EnumHelper.DescriptionAttr(NotificationTypeEnum.Info), (int)TemplateEnum.Reminder);
            }
        }

        /// <summary>
        /// Takes the acting user's id as an argument rather than from the current-user service, and
        /// stores the entity id and identifier so every record gets JSON data and an action link.
        /// </summary>
        public async Task ScheduleNotification(List<int> userIds, long entityId, string identifier, int currentUserId)
        {
            var user = await _identityService.FindByIdAsync(currentUserId);

            // Either branch makes the same call, so a list holding only 0 is stored as a
            // notification for user id 0 like any other list.
            if (userIds.Count == 1 && userIds[0] == 0)
            {
                await InsertUserNotification(userIds, "Scheduler", user.FirstName + " created a Deadline", entityId, identifier, EnumHelper.DescriptionAttr(NotificationTypeEnum.Warning), (int)TemplateEnum.NotificationCreated);
            }
            else
            {
                await InsertUserNotification(userIds, "Scheduler", user.FirstName + " created a Deadline", entityId, identifier, EnumHelper.DescriptionAttr(NotificationTypeEnum.Warning), (int)TemplateEnum.NotificationCreated);
            }
        }

        /// <summary>
        /// Announces a new reminder from the given acting user; any exception is written to the
        /// console and rethrown.
        /// </summary>
        public async Task ScheduleReminderNotification(List<int> userIds, int currentUserId)
        {
            try
            {
                Console.WriteLine("User list index error: " + userIds + " | description: " + userIds);
                var user = await _identityService.FindByIdAsync(currentUserId);
                Console.WriteLine("User by id: " + userIds + " | description: " + userIds);

                // Same rule as ReminderNotification: nothing is inserted when the list is exactly
                // one 0.
                if (userIds.Count != 1 || userIds[0] != 0)
                {
                    await InsertUserNotification(userIds, "Scheduler", user.FirstName + " created a Reminder", null, null, EnumHelper.DescriptionAttr(NotificationTypeEnum.Info), (int)TemplateEnum.Reminder);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error scheduling job user: " + ex.Message);
                // A bare throw keeps the original exception and stack trace for the caller.
                throw;
            }
        }

        /// <summary>
        /// Sends to every listed id with no zero check; the title is "Comment " followed by the
        /// action, and no entity data is stored.
        /// </summary>
        public async Task CommentNotification(List<int> userIds, string action)
        {
            var user = await _identityService.FindByIdAsync(_currentUserService.UserId);

            await InsertUserNotification(userIds, "Comment " + action, user.FirstName + " mentioned you in a comment", null, null, EnumHelper.DescriptionAttr(NotificationTypeEnum.Warning), (int)TemplateEnum.NotificationCreated);
        }

        /// <summary>
        /// Records a deactivation notice whose Data holds the entity id and identifier, so both the
        /// JSON and ActionUrl are filled.
        /// </summary>
        public async Task CommandNotification(List<int> userIds, long entityId, string identifier)
        {
            var user = await _identityService.FindByIdAsync(_currentUserService.UserId);

            await InsertUserNotification(userIds, "User Deactivated", user.FirstName + " deactivated a user", entityId, identifier, EnumHelper.DescriptionAttr(NotificationTypeEnum.Warning), (int)TemplateEnum.DeactivateUser);
        }

        /// <summary>
        /// Uses fixed text and does not look up the acting user, so it needs no current or passed
        /// user id.
        /// </summary>
        public async Task TaskNotification(List<int> userIds, long entityId, string identifier)
        {
            await InsertUserNotification(userIds, "New Task Added", "Task Added", entityId, identifier, EnumHelper.DescriptionAttr(NotificationTypeEnum.Warning), (int)TemplateEnum.NotificationCreated);
        }

        /// <summary>
        /// Marks all of the current user's unread notifications as read in one batch update.
        /// IsSuccess is false both when the update fails and when nothing was unread.
        /// </summary>
        public async Task<Response<bool>> MarkAllReadNotifications()
        {
            _logger.LogInformation("MarkAllReadNotifications Method Running");

            var userId = _currentUserService.UserId;
            // Loaded without tracking, so the changes below are saved only through the explicit
            // Update call.
            var notifications = await _notificationRepository.TableNoTracking
                .Where(x => x.UserId == userId && !x.IsRead)
                .ToListAsync();

            var isUpdated = false;
            if (notifications != null && notifications.Count > 0)
            {
                foreach (var notification in notifications)
                {
                    notification.IsRead = true;
                    // DateTime.UtcNow is read once per item, so read times within one batch can
                    // differ slightly.
                    notification.ReadDate = DateTime.UtcNow;
                }
                isUpdated = await _notificationRepository.Update(notifications);
            }

            _logger.LogInformation("MarkAllReadNotifications Method Executed");
            return new Response<bool> { IsSuccess = isUpdated, Message = isUpdated ? "Updated Successfully" : "No notification to update", Result = isUpdated };
        }

        /// <summary>
        /// Marks one notification read only if it belongs to the current user; an id owned by
        /// someone else gets the same not-found response as an id that does not exist.
        /// </summary>
        public async Task<Response<bool>> MarkNotificationRead(string notificationId)
        {
            _logger.LogInformation("MarkNotificationRead Method Running");

            var userId = _currentUserService.UserId;
            // The key is compared as text, so the argument must match the Id's ToString form
            // exactly.
            var notification = await _notificationRepository.TableNoTracking
                .FirstOrDefaultAsync(x => x.Id.ToString() == notificationId && x.UserId == userId);
            
            if (notification == null)
            {
                return new Response<bool> { IsSuccess = false, Message = "Notification not found", Result = false };
            }

            notification.IsRead = true;
            notification.ReadDate = DateTime.UtcNow;
            var isUpdated = await _notificationRepository.Update(notification);

            _logger.LogInformation("MarkNotificationRead Method Executed");
            return new Response<bool> { IsSuccess = isUpdated, Message = isUpdated ? "Updated Successfully" : "Unable to Update", Result = isUpdated };
        }

        /// <summary>
        /// Stores an unread notification for whatever user id the request names, not only the
        /// current user, then maps the entity returned by the repository after the insert into the
        /// response shape.
        /// </summary>
        public async Task<Response<GetNotificationResponseDto>> CreateNotification(CreateNotificationRequestDto request)
        {
            _logger.LogInformation("CreateNotification Method Running");

            var notification = new Notification
            {
                UserId = request.UserId,
                Title = request.Title,
                Message = request.Message,
                Type = request.Type,
                Data = request.Data,
                ActionUrl = request.ActionUrl,
                IsRead = false
            };

            var result = await _notificationRepository.AddAndGetId(notification);
            var responseDto = _mapper.Map<GetNotificationResponseDto>(result);

            _logger.LogInformation("CreateNotification Method Executed");
            return new Response<GetNotificationResponseDto> { IsSuccess = true, Message = "Created Successfully", Result = responseDto };
        }
    }
}
