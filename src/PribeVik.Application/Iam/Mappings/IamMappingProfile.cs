using AutoMapper;
using PribeVik.Application.Iam.Services.Accounts.Dto;
using PribeVik.Application.Iam.Services.Roles.Dto;
using PribeVik.Domain.Iam.Entities;

namespace PribeVik.Application.Iam.Mappings;

/// <summary>
/// Maps users and roles to the account and role DTOs. A registered user's name is the e-mail.
/// </summary>
public class IamMappingProfile : Profile
{
    public IamMappingProfile()
    {
        CreateMap<RegistrationRequestDto, User>()
            .ForMember(d => d.UserName, o => o.MapFrom(s => s.Email));
        CreateMap<User, RegistrationRequestDto>()
            .ForMember(d => d.RoleIds, o => o.MapFrom(s => s.UserRoles.Where(ur => !ur.IsDeleted).Select(ur => ur.RoleId)));

        // A detached copy of the user's columns, without its role links.
        CreateMap<User, User>()
            .ForMember(d => d.UserRoles, o => o.Ignore());

        CreateMap<User, AuthenticationResponseDto>();
        CreateMap<User, GetProfileSettingsDto>();
        CreateMap<User, GetUserTokenDetailsResponseDto>();
        CreateMap<User, GetUserListingResponseDto>()
            .ForMember(d => d.Roles, o => o.MapFrom(s => s.UserRoles.Where(ur => !ur.IsDeleted).Select(ur => ur.Role.Name)));

        CreateMap<Role, GetRolesResponseDto>()
            .ForMember(d => d.NumberUsers, o => o.MapFrom(s => s.UserRoles.Count(ur => !ur.IsDeleted)));

        CreateMap<CreateRoleScreenPermissionRequestDto, RoleScreenPermission>();
        CreateMap<UserComment, GetUserCommentResponseDto>();
    }
}
