namespace PribeVik.Infrastructure.Services;

/// <summary>Section "Storage": blob connection string (Azurite here) and container.</summary>
public class StorageSettings
{
    public string ConnectionString { get; set; } = "UseDevelopmentStorage=true";
    public string ContainerName { get; set; } = "uploads";
}
