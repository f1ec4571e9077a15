/*
 * Requires Password, ConfirmPassword, Email and Token to be non-empty, and each failing field
 * reports its own message. Only presence is checked here.
 */
using FluentValidation;
using PribeVik.Application.Iam.Services.Accounts.Dto;

namespace PribeVik.Application.Iam.Validators;

public class ResetPasswordRequestValidator : AbstractValidator<ResetPasswordRequestDto>
{
    public ResetPasswordRequestValidator()
    {
        RuleFor(x => x.Password)
            .NotEmpty()
            .WithMessage("Password is required");

        RuleFor(x => x.ConfirmPassword)
            .NotEmpty()
            .WithMessage("ConfirmPassword is required");

        RuleFor(x => x.Email)
            .NotEmpty()
            .WithMessage("Email is required");

        RuleFor(x => x.Token)
            .NotEmpty()
            .WithMessage("Token is required");
    }
}
