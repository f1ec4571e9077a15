/*
 * Routes notification requests from authenticated callers to the notification service. The first
 * four actions return the service result in a 200 OK body. The rest return a bare Task, so the
 * caller gets an empty 200 response with no payload once the service call finishes.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using PribeVik.Application.Common.Interfaces;
using PribeVik.Application.Common.Services.Notifications.Dto;

namespace PribeVik.Api.Controllers.Common;

[ApiController]
[Authorize]
[Route("api/[controller]/[action]")]
public class NotificationController : ControllerBase
{
    private readonly INotificationService _service;

    public NotificationController(INotificationService service) => _service = service;

    [HttpGet]
    public async Task<IActionResult> GetNotifications([FromQuery] GetNotificationRequestDto request) => Ok(await _service.GetNotifications(request));

    [HttpPost]
    public async Task<IActionResult> CreateNotification(CreateNotificationRequestDto request) => Ok(await _service.CreateNotification(request));

    [HttpPost]
    public async Task<IActionResult> MarkNotificationRead(MarkNotificationReadRequestDto request) => Ok(await _service.MarkNotificationRead(request.NotificationId));

    [HttpPost]
    public async Task<IActionResult> MarkAllReadNotifications() => Ok(await _service.MarkAllReadNotifications());

    [HttpPost]
    public Task ReminderNotification(List<int> userIds, [FromQuery] string action) => _service.ReminderNotification(userIds, action);

    [HttpPost]
    public Task ScheduleNotification(List<int> userIds, [FromQuery] long entityId, [FromQuery] string identifier, [FromQuery] int currentUserId) => _service.ScheduleNotification(userIds, entityId, identifier, currentUserId);

    [HttpPost]
    public Task ScheduleReminderNotification(List<int> userIds, [FromQuery] int currentUserId) => _service.ScheduleReminderNotification(userIds, currentUserId);

    [HttpPost]
    public Task CommentNotification(List<int> userIds, [FromQuery] string action) => _service.CommentNotification(userIds, action);

    [HttpPost]
    public Task CommandNotification(List<int> userIds, [FromQuery] long entityId, [FromQuery] string identifier) => _service.CommandNotification(userIds, entityId, identifier);

    [HttpPost]
    public Task TaskNotification(List<int> userIds, [FromQuery] long entityId, [FromQuery] string identifier) => _service.TaskNotification(userIds, entityId, identifier);
}
