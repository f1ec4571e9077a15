/*
 * Checks a password change. The old password must be 7 to 15 characters. The new one must also be
 * 7 to 15, differ from the old one and contain a digit. The confirmation must equal the new
 * password.
 */
using FluentValidation;
using PribeVik.Application.Iam.Services.Accounts.Dto;

namespace PribeVik.Application.Iam.Validators;

public class PasswordResetValidator : AbstractValidator<PasswordResetRequestDto>
{
    public PasswordResetValidator()
    {
        RuleFor(p => p.OldPassword)
            .NotEmpty().WithMessage("Your old password cannot be empty")
            .MinimumLength(7).WithMessage("Your old password length must be at least 7.")
            .MaximumLength(15).WithMessage("Your old password length must not exceed 15.");

        // The digit pattern is unanchored and needs one digit anywhere, so "abcdefg1" passes and
        // "abcdefgh" fails.
        RuleFor(p => p.NewPassword)
           .NotEmpty().WithMessage("Your new password cannot be empty")
           .NotEqual(p => p.OldPassword).WithMessage("New password cannot be equal to your old password")
           .MinimumLength(7).WithMessage("Your new password length must be at least 7.")
           .MaximumLength(15).WithMessage("Your new password length must not exceed 15.")
           .Matches("[0-9]+").WithMessage("Your new password must contain at least one digit.");

        // The comparison is exact, so a difference in case fails.
        RuleFor(p => p.ConfirmPassword)
           .NotEmpty().WithMessage("Your confirm password cannot be empty")
           .Equal(p => p.NewPassword).WithMessage("Your confirm password must match your new password.");
    }
}
