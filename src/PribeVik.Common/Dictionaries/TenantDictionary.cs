namespace PribeVik.Common.Dictionaries;

/// <summary>
/// Per-tenant seeding choices keyed by tenant code; a tenant not listed gets every module.
/// </summary>
public static class TenantDictionary
{
    public static Dictionary<string, TenantSeedData> GetTenants() => new();
}
