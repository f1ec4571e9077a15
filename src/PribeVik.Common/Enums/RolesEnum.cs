using System.ComponentModel;

namespace PribeVik.Common.Enums;

/// <summary>
/// Built-in roles; the description is the role's stored name.
/// </summary>
public enum RolesEnum
{
    [Description("Super Admin")]
    SuperAdmin = 1,
    [Description("Admin")]
    Admin = 2,
    [Description("User")]
    User = 3,
    [Description("Dealer")]
    Dealer = 4
}
