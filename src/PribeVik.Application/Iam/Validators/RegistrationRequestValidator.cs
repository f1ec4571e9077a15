/*
 * Rejects a registration request whose Email is null, empty or whitespace, and checks nothing
 * else.
 */
using FluentValidation;
using PribeVik.Application.Iam.Services.Accounts.Dto;

namespace PribeVik.Application.Iam.Validators
{
    public class RegistrationRequestValidator : AbstractValidator<RegistrationRequestDto>
    {
        public RegistrationRequestValidator()
        {
            RuleFor(x => x.Email).NotEmpty();
        }
    }
}
