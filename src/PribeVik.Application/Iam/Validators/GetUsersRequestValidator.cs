/*
 * Validates a user-listing query before it runs. The page number must be positive and the page
 * size must be 1 to 100. The sort field, status and the two date ranges are checked only when they
 * are supplied, and each rule reports its own message. The two private helpers check the strings
 * against fixed lists, ignoring case.
 */
using FluentValidation;
using PribeVik.Application.Iam.Services.Accounts.Dto;

namespace PribeVik.Application.Iam.Validators;

public class GetUsersRequestValidator : AbstractValidator<GetUserListingRequestDto>
{
    public GetUsersRequestValidator()
    {
        RuleFor(x => x.PageNumber)
            .GreaterThan(0)
            .WithMessage("Page number must be greater than 0");

        RuleFor(x => x.PageSize)
            .GreaterThan(0)
            .WithMessage("Page size must be greater than 0")
            .LessThanOrEqualTo(100)
            .WithMessage("Page size cannot exceed 100");

        // Runs only for a non-empty value, and "lastname" passes because matching ignores case.
        RuleFor(x => x.SortBy)
            .Must(BeValidSortField)
            .WithMessage("Invalid sort field. Allowed values: FirstName, LastName, Email, Status, CreatedAt, LastLoginAt")
            .When(x => !string.IsNullOrEmpty(x.SortBy));

        // Skipped unless both ends are set, so an open range with only CreatedFrom is accepted,
        // and equal dates pass.
        RuleFor(x => x.CreatedTo)
            .GreaterThanOrEqualTo(x => x.CreatedFrom)
            .WithMessage("CreatedTo must be greater than or equal to CreatedFrom")
            .When(x => x.CreatedFrom.HasValue && x.CreatedTo.HasValue);

        RuleFor(x => x.LastLoginTo)
            .GreaterThanOrEqualTo(x => x.LastLoginFrom)
            .WithMessage("LastLoginTo must be greater than or equal to LastLoginFrom")
            .When(x => x.LastLoginFrom.HasValue && x.LastLoginTo.HasValue);

        RuleFor(x => x.Status)
            .Must(BeValidStatus)
            .WithMessage("Invalid status. Allowed values: Invited, Active, Locked, Disabled")
            .When(x => !string.IsNullOrEmpty(x.Status));
    }

    private bool BeValidSortField(string sortBy)
    {
        if (string.IsNullOrEmpty(sortBy))
            return true;

        var allowedSortFields = new[]
        {
            "FirstName", "LastName", "Email", "Status", "CreatedAt", "LastLoginAt", "Id"
        };

        // The list also holds "Id", so sorting by Id is accepted.
        return allowedSortFields.Contains(sortBy, StringComparer.OrdinalIgnoreCase);
    }

    private bool BeValidStatus(string status)
    {
        if (string.IsNullOrEmpty(status))
            return true;

        var validStatuses = new[] { "Invited", "Active", "Locked", "Disabled" };
        return validStatuses.Contains(status, StringComparer.OrdinalIgnoreCase);
    }
}
