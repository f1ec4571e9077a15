using PribeVik.Domain.Entities.Core;

namespace PribeVik.Domain.Iam.Entities;

/// <summary>
/// An external sign-in provider (Google, Facebook, Microsoft) linked to a user, with the provider's id of the account.
/// </summary>
public class UserExternalLogin : BaseEntity
{
    public long UserId { get; set; }
    public string Provider { get; set; } = string.Empty;
    public string ProviderId { get; set; } = string.Empty;
}
