namespace PribeVik.Common.Dictionaries;

/// <summary>
/// One module per application module folder. The "ten" module is seeded for tenant 1 only.
/// </summary>
public static class ModuleDictionary
{
    public static List<ModuleSeedData> GetModules() =>
    [
        Module(1, "iam", "Identity and Access"),
        Module(2, "ten", "Tenants"),
        Module(3, "common", "Common"),
        Module(4, "crm", "Customer Relationship"),
        Module(5, "esm", "Estate Management"),
        Module(6, "fms", "Finance")
    ];

    private static ModuleSeedData Module(long id, string code, string name) =>
        new() { Id = id, Code = code, Name = name, BaseUrl = "/" + code, SequenceNumber = (int)id };
}
