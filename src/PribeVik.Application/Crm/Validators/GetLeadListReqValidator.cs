/*
 * Validates the lead list request using FluentValidation. Page number must be above zero, page
 * size must be between 1 and 100, SortBy must be one of a fixed set of field names compared
 * case-insensitively, and CreatedTo must not be earlier than CreatedFrom. The sort rule runs only
 * when SortBy is non-empty, and the date rule runs only when both dates are present.
 */
using PribeVik.Application.Crm.Services.Leads.Dtos;
using FluentValidation;

namespace PribeVik.Application.Crm.Validators;

public class GetLeadListReqValidator : AbstractValidator<GetLeadListReqDto>
{
    public GetLeadListReqValidator()
    {
        RuleFor(x => x.PageNumber)
            .GreaterThan(0)
            .WithMessage("Page number must be greater than 0");

        RuleFor(x => x.PageSize)
            .GreaterThan(0)
            .LessThanOrEqualTo(100)
            .WithMessage("Page size must be between 1 and 100");

        When(x => !string.IsNullOrEmpty(x.SortBy), () =>
        {
            RuleFor(x => x.SortBy)
                .Must(BeValidSortField)
                .WithMessage("Invalid sort field. Allowed: FirstName, LastName, Email, Company, Source, CreatedDate, IsActive, Id");
        });

        When(x => x.CreatedFrom.HasValue && x.CreatedTo.HasValue, () =>
        {
            RuleFor(x => x.CreatedTo)
                .GreaterThanOrEqualTo(x => x.CreatedFrom)
                .WithMessage("Created to date must be greater than or equal to created from date");
        });
    }

    private static bool BeValidSortField(string? sortBy)
    {
        if (string.IsNullOrEmpty(sortBy))
            return true;
        
        var allowedFields = new[] { "FirstName", "LastName", "Email", "Company", "Source", "CreatedDate", "IsActive", "Id" };
        // The comparison ignores case, so "firstname" and "FIRSTNAME" both pass as FirstName.
        return allowedFields.Contains(sortBy, StringComparer.OrdinalIgnoreCase);
    }
}
