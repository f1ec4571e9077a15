namespace PribeVik.Common.Models.Settings;

/// <summary>
/// Application settings; the Default* values describe the super admin seeded on first start.
/// </summary>
public class AppSettings
{
    public string APIBaseURL { get; set; } = string.Empty;
    public string DefaultUserEmail { get; set; } = string.Empty;
    public string DefaultPassword { get; set; } = string.Empty;
    public string DefaultFirstName { get; set; } = string.Empty;
    public string DefaultLastName { get; set; } = string.Empty;
}
