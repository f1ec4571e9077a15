/*
 * Defines FluentValidation rules for the login, forgot-password, bulk user update and user export
 * request DTOs. Each validator gathers every failing rule's message rather than stopping at the
 * first. Allowed status and export format names are matched case-insensitively, so "active" and
 * "ACTIVE" both pass. Optional fields are checked only when they are supplied, and date ranges are
 * compared only when both ends are present.
 */
using System;
using System.Linq;
using FluentValidation;
using PribeVik.Application.Iam.Services.Accounts.Dto;

namespace PribeVik.Application.Iam.Validators;

/// <summary>
/// Validator for authentication request
/// </summary>
public class AuthenticationRequestValidator : AbstractValidator<AuthenticationRequestDto>
{
    public AuthenticationRequestValidator()
    {
        // NotEmpty rejects null, empty and whitespace-only strings, so a blank username or
        // password fails.
        RuleFor(x => x.Username)
            .NotEmpty();

        RuleFor(x => x.Password)
            .NotEmpty();
    }
}

/// <summary>
/// Validator for forgot password request
/// </summary>
public class ForgotPasswordRequestValidator : AbstractValidator<ForgotPasswordRequestDto>
{
    public ForgotPasswordRequestValidator()
    {
        RuleFor(x => x.Email)
            .NotEmpty()
            .WithMessage("Email is required");
    }
}

/// <summary>
/// Validator for bulk update users request
/// </summary>
public class BulkUpdateUsersRequestValidator : AbstractValidator<BulkUpdateUsersRequestDto>
{
    public BulkUpdateUsersRequestValidator()
    {
        // NotEmpty fails a null or empty list, and the Must applies the same count check with the
        // same message.
        RuleFor(x => x.UserIds)
            .NotEmpty().WithMessage("At least one user ID must be provided")
            .Must(ids => ids != null && ids.Count > 0).WithMessage("At least one user ID must be provided");

        // Status is optional: the When skips the rule for a null or empty value, so only a
        // supplied value must match one of the four names.
        RuleFor(x => x.Status)
            .Must(BeValidStatus).WithMessage("Invalid status. Allowed values: Invited, Active, Locked, Disabled")
            .When(x => !string.IsNullOrEmpty(x.Status));
    }

    private bool BeValidStatus(string? status)
    {
        if (string.IsNullOrEmpty(status)) return true;
        return new[] { "Invited", "Active", "Locked", "Disabled" }.Contains(status, StringComparer.OrdinalIgnoreCase);
    }
}

/// <summary>
/// Validator for export users request
/// </summary>
public class ExportUsersRequestValidator : AbstractValidator<ExportUsersRequestDto>
{
    public ExportUsersRequestValidator()
    {
        // Unlike Status, the format has no When guard, so a null or empty format fails because
        // Contains finds no match for it.
        RuleFor(x => x.ExportFormat)
            .Must(BeValidExportFormat).WithMessage("Invalid export format. Allowed values: Excel, CSV, PDF");

        // Equal bounds pass, so a range whose From equals its To is valid, while a From later than
        // its To fails.
        RuleFor(x => x.CreatedTo)
            .GreaterThanOrEqualTo(x => x.CreatedFrom)
            .WithMessage("CreatedTo must be greater than or equal to CreatedFrom")
            .When(x => x.CreatedFrom.HasValue && x.CreatedTo.HasValue);

        RuleFor(x => x.LastLoginTo)
            .GreaterThanOrEqualTo(x => x.LastLoginFrom)
            .WithMessage("LastLoginTo must be greater than or equal to LastLoginFrom")
            .When(x => x.LastLoginFrom.HasValue && x.LastLoginTo.HasValue);

        RuleFor(x => x.Status)
            .Must(BeValidStatus).WithMessage("Invalid status. Allowed values: Invited, Active, Locked, Disabled")
            .When(x => !string.IsNullOrEmpty(x.Status));
    }

    private bool BeValidExportFormat(string? format)
    {
        return new[] { "Excel", "CSV", "PDF" }.Contains(format, StringComparer.OrdinalIgnoreCase);
    }

    private bool BeValidStatus(string? status)
    {
        if (string.IsNullOrEmpty(status)) return true;
        return new[] { "Invited", "Active", "Locked", "Disabled" }.Contains(status, StringComparer.OrdinalIgnoreCase);
    }
}
