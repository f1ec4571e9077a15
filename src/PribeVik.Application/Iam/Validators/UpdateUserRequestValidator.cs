/*
 * Registers no rules, so every update request validates successfully.
 */
using FluentValidation;
using PribeVik.Application.Iam.Constants;
using PribeVik.Application.Iam.Services.Accounts.Dto;

namespace PribeVik.Application.Iam.Validators;
public class UpdateUserRequestValidator : AbstractValidator<UpdateUserRequestDto>
{
    public UpdateUserRequestValidator()
    {

    }

    /// <summary>
    /// True when every character is a letter. An empty name also passes.
    /// </summary>
    private bool BeValidName(string name)
    {
        return name.All(char.IsLetter);
    }
}
