namespace PribeVik.Common.Models.StorageModels;

/// <summary>
/// Blob storage: the connection string (Azurite here) and the container.
/// </summary>
public class StorageSettings
{
    public string ConnectionString { get; set; } = "UseDevelopmentStorage=true";
    public string ContainerName { get; set; } = "uploads";
}
