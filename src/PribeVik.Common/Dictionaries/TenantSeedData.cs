namespace PribeVik.Common.Dictionaries;

/// <summary>
/// Seeding choices for one tenant code; no module ids means every module.
/// </summary>
public class TenantSeedData
{
    public List<int>? IncludedModuleids { get; set; }
}
