namespace PribeVik.Infrastructure.Services;

/// <summary>Section "Email": mail goes as .eml files into PickupDirectory; links point at WebUrl.</summary>
public class EmailSettings
{
    public string PickupDirectory { get; set; } = "mail";
    public string From { get; set; } = "no-reply@localhost";
    public string WebUrl { get; set; } = "http://localhost";
}
