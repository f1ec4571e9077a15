/*
 * Registers AutoMapper maps by member name from the stored Notification entity to its response
 * DTO, and from the create request to the entity.
 */
using AutoMapper;
using PribeVik.Application.Common.Services.Notifications.Dto;
using PribeVik.Domain.Entities.Cosmos;

namespace PribeVik.Application.Common.Mappings
{
    public class NotificationMappingProfile : Profile
    {
        public NotificationMappingProfile()
        {
            CreateMap<Notification, GetNotificationResponseDto>();
            CreateMap<CreateNotificationRequestDto, Notification>();
        }
    }
}
