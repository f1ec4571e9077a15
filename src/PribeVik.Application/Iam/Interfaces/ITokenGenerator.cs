/*
 * Declares how a User is turned into an authentication response wrapped in Response.
 */
using PribeVik.Application.Iam.Services.Accounts.Dto;
using PribeVik.Common.Models.Responses;
using PribeVik.Domain.Iam.Entities;

namespace PribeVik.Application.Iam.Interfaces;

public interface ITokenGenerator
{
    Task<Response<AuthenticationResponseDto>> GenerateUserToken(User user);
}
