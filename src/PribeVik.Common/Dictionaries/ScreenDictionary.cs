/*
 * Builds the seed list of screens from a fixed table of module ids, module route prefixes and
 * service codes. Ids, names, routes and ordering are all derived from the table's order, so
 * editing the table changes these values.
 */
namespace PribeVik.Common.Dictionaries;

/// <summary>
/// One screen per application service of each module (see ModuleDictionary for the module ids).
/// </summary>
public static class ScreenDictionary
{
    private static readonly (long ModuleId, string Module, string[] Codes)[] Services =
    [
        (1, "iam", ["account", "role", "role-screen-permission", "audit-log", "dashboard", "external-auth", "tenant-switch"]),
        (2, "ten", ["tenant", "tenant-configuration", "module", "screen"]),
        (3, "common", ["document", "notification"]),
        (4, "crm", ["crm-lookup", "customer", "customer-address", "customer-contact", "customer-relationship", "lead",
            "opportunity", "pipeline", "pipeline-stage"]),
        (5, "esm", ["base-price-rule", "block", "block-street", "booking", "dealer", "esm-dashboard", "esm-searchable-lookup",
            "land", "lookup", "map", "map-version", "payment-plan-config", "plot-file", "plot-file-booking-request",
            "plot-file-discount-request", "plot-file-merge-request", "plot-file-refund-request", "plot-file-transfer-request",
            "plot-file-user-allocation", "plot-size", "premium-rule", "voucher"]),
        (6, "fms", ["bank-account", "fms-lookup", "gl-account", "gl-journal", "gl-period", "payment"])
    ];

    /// <summary>
    /// Ids count up across all modules in table order: iam gets 1 to 7, ten 8 to 11, common 12 to
    /// 13, crm 14 to 22, esm 23 to 44 and fms 45 to 50. Inserting a code therefore shifts the id of
    /// every screen after it.
    /// </summary>
    public static List<ScreenSeedData> GetScreens()
    {
        var screens = new List<ScreenSeedData>();
        foreach (var (moduleId, module, codes) in Services)
        {
            for (var i = 0; i < codes.Length; i++)
            {
                // Example: "role-screen-permission" under iam becomes Name "Role Screen
                // Permission" and route "/iam/role-screen-permission". Each hyphen-separated part
                // must be non-empty, because its first character is read. SequenceNumber restarts
                // at 1 in each module.
                screens.Add(new ScreenSeedData
                {
                    Id = screens.Count + 1,
                    ModuleId = moduleId,
                    Code = codes[i],
                    Name = string.Join(' ', codes[i].Split('-').Select(w => char.ToUpperInvariant(w[0]) + w[1..])),
                    RouteUrl = $"/{module}/{codes[i]}",
                    SequenceNumber = i + 1
                });
            }
        }
        return screens;
    }
}
