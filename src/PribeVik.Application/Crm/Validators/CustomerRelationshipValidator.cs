/*
 * Declares FluentValidation rules for create, update and list requests on customer relationships.
 * The create and update validators share the same related-person rules, differing only in that
 * create also requires a positive customer ID. Their optional contact fields sit inside a block
 * that runs only when the related person name is non-empty, so those fields are not checked when
 * the name is missing. The list validator bounds the paging inputs.
 */
using FluentValidation;
using PribeVik.Application.Crm.Services.Customers.Dtos;

namespace PribeVik.Application.Crm.Validators;

/// <summary>
/// Rules for a new relationship; every failing rule adds its own message rather than stopping at
/// the first error.
/// </summary>
public class CreateCustomerRelationshipReqValidator : AbstractValidator<CreateCustomerRelationshipReqDto>
{
    public CreateCustomerRelationshipReqValidator()
    {
        // GreaterThan(0) rejects zero and negatives, so an unset integer ID of 0 fails with this
        // message.
        RuleFor(x => x.CustomerId)
            .GreaterThan(0).WithMessage("Customer ID is required");

        RuleFor(x => x.RelationshipTypeId)
            .GreaterThan(0).WithMessage("Relationship type is required");

        // NotEmpty fails on null, empty or whitespace-only names, while MaximumLength passes null,
        // so an empty name yields only the required error.
        RuleFor(x => x.RelatedPersonName)
            .NotEmpty().WithMessage("Related person name is required")
            .MaximumLength(200).WithMessage("Related person name cannot exceed 200 characters");

        // Everything below applies only when the name has text. For example, name "Ana" with email
        // "abc" fails the email format rule, but an empty name with email "abc" reports only the
        // missing name.
        When(x => !string.IsNullOrEmpty(x.RelatedPersonName), () =>
        {
            RuleFor(x => x.RelatedPersonName)
                .NotEmpty().WithMessage("Related person name is required when creating relationship with non-customer")
                .MaximumLength(200).WithMessage("Related person name cannot exceed 200 characters");

            When(x => !string.IsNullOrEmpty(x.RelatedPersonCNIC), () =>
            {
                RuleFor(x => x.RelatedPersonCNIC)
                    .MaximumLength(30).WithMessage("Related person CNIC cannot exceed 30 characters");
            });

            When(x => !string.IsNullOrEmpty(x.RelatedPersonPhone), () =>
            {
                RuleFor(x => x.RelatedPersonPhone)
                    .MaximumLength(50).WithMessage("Related person phone cannot exceed 50 characters");
            });

            // Each optional field is checked only when supplied, so null or empty values skip both
            // the format and the length limits.
            When(x => !string.IsNullOrEmpty(x.RelatedPersonEmail), () =>
            {
                RuleFor(x => x.RelatedPersonEmail)
                    .EmailAddress().WithMessage("Invalid email format")
                    .MaximumLength(150).WithMessage("Related person email cannot exceed 150 characters");
            });

            When(x => !string.IsNullOrEmpty(x.RelatedPersonAddress), () =>
            {
                RuleFor(x => x.RelatedPersonAddress)
                    .MaximumLength(500).WithMessage("Related person address cannot exceed 500 characters");
            });
        });
    }
}

/// <summary>
/// Same related-person rules as the create validator, with no customer ID rule.
/// </summary>
public class UpdateCustomerRelationshipReqValidator : AbstractValidator<UpdateCustomerRelationshipReqDto>
{
    public UpdateCustomerRelationshipReqValidator()
    {
        RuleFor(x => x.RelationshipTypeId)
            .GreaterThan(0).WithMessage("Relationship type is required");

        RuleFor(x => x.RelatedPersonName)
            .NotEmpty().WithMessage("Related person name is required")
            .MaximumLength(200).WithMessage("Related person name cannot exceed 200 characters");

        // As in the create validator, the contact-field checks below run only when the name is
        // non-empty.
        When(x => !string.IsNullOrEmpty(x.RelatedPersonName), () =>
        {
            RuleFor(x => x.RelatedPersonName)
                .NotEmpty().WithMessage("Related person name is required when creating relationship with non-customer")
                .MaximumLength(200).WithMessage("Related person name cannot exceed 200 characters");

            When(x => !string.IsNullOrEmpty(x.RelatedPersonCNIC), () =>
            {
                RuleFor(x => x.RelatedPersonCNIC)
                    .MaximumLength(30).WithMessage("Related person CNIC cannot exceed 30 characters");
            });

            When(x => !string.IsNullOrEmpty(x.RelatedPersonPhone), () =>
            {
                RuleFor(x => x.RelatedPersonPhone)
                    .MaximumLength(50).WithMessage("Related person phone cannot exceed 50 characters");
            });

            When(x => !string.IsNullOrEmpty(x.RelatedPersonEmail), () =>
            {
                RuleFor(x => x.RelatedPersonEmail)
                    .EmailAddress().WithMessage("Invalid email format")
                    .MaximumLength(150).WithMessage("Related person email cannot exceed 150 characters");
            });

            When(x => !string.IsNullOrEmpty(x.RelatedPersonAddress), () =>
            {
                RuleFor(x => x.RelatedPersonAddress)
                    .MaximumLength(500).WithMessage("Related person address cannot exceed 500 characters");
            });
        });
    }
}

/// <summary>
/// Validates paging input for relationship lists.
/// </summary>
public class GetCustomerRelationshipListReqValidator : AbstractValidator<GetCustomerRelationshipListReqDto>
{
    public GetCustomerRelationshipListReqValidator()
    {
        RuleFor(x => x.PageNumber)
            .GreaterThan(0).WithMessage("Page number must be greater than 0");

        // Accepts 1 through 100 inclusive. A value of 0 fails only the first rule and 101 fails
        // only the second.
        RuleFor(x => x.PageSize)
            .GreaterThan(0).WithMessage("Page size must be greater than 0")
            .LessThanOrEqualTo(100).WithMessage("Page size cannot exceed 100");
    }
}
