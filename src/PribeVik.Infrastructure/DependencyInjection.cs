/*
 * Registers the infrastructure services for dependency injection and prepares the SQLite database
 * file. AddInfrastructure and EnsureDatabaseCreated both get the file location from DatabasePath,
 * so they use the same file. EnsureDatabaseCreated works on its own direct file connection,
 * outside the context that is registered here.
 */
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using PribeVik.Application.Common.Interfaces;
using PribeVik.Application.Iam.Interfaces;
using PribeVik.Common.Models.StorageModels;
using PribeVik.Infrastructure.Identity;
using PribeVik.Infrastructure.Persistence;
using PribeVik.Infrastructure.Services;

namespace PribeVik.Infrastructure;

public static class DependencyInjection
{
    public static IServiceCollection AddInfrastructure(this IServiceCollection services, IConfiguration configuration)
    {
        var databasePath = DatabasePath(configuration);
        // The registered context opens an in-memory database; the file path reaches it only
        // through AttachTenantDatabaseInterceptor.
        services.AddDbContext<AppDbContext>(o => o.UseSqlite("Data Source=:memory:")
            .AddInterceptors(new AttachTenantDatabaseInterceptor(databasePath)));
        // Open generic registration, so IRepository<T> resolves to Repository<T> for any entity
        // type, with one instance per scope.
        services.AddScoped(typeof(IRepository<>), typeof(Repository<>));

        services.AddHttpContextAccessor();
        services.AddScoped<ICurrentUserService, CurrentUserService>();
        // The Jwt, Email and Storage sections are bound to their settings types for services that
        // read them through the options system.
        services.Configure<JwtSettings>(configuration.GetSection("Jwt"));
        services.AddScoped<ITokenGenerator, TokenGenerator>();
        services.AddScoped<IIdentityService, IdentityService>();

        services.Configure<EmailSettings>(configuration.GetSection("Email"));
        services.AddScoped<IEmailSender, EmailSender>();
        services.Configure<StorageSettings>(configuration.GetSection("Storage"));
        services.AddScoped<IStorageService, StorageService>();
        return services;
    }

    /// <summary>
    /// Creates the database file and its tables if missing (on a plain connection to the file);
    /// returns true when the database is new.
    /// </summary>
    public static bool EnsureDatabaseCreated(this IServiceProvider services, IConfiguration configuration)
    {
        var databasePath = DatabasePath(configuration);
        // Creates the folder that holds the file; this does nothing if the folder already exists.
        Directory.CreateDirectory(Path.GetDirectoryName(databasePath)!);
        var options = new DbContextOptionsBuilder<AppDbContext>().UseSqlite($"Data Source={databasePath}").Options;
        // Built directly rather than resolved, so it uses the plain file connection and not the
        // interceptor setup; the provider must be able to resolve ICurrentUserService.
        using var context = new AppDbContext(options, services.GetRequiredService<ICurrentUserService>());
        // True only when EF Core created the schema on this call; an existing schema is left as it
        // is and is not updated.
        var created = context.Database.EnsureCreated();
        // Runs on every call, after creation so the file exists; SQLite keeps WAL mode in the
        // file, so repeating the call leaves the mode unchanged.
        context.Database.ExecuteSqlRaw("PRAGMA journal_mode=WAL;");
        return created;
    }

    /// <summary>
    /// Parses the DefaultConnection string and makes its Data Source absolute against the current
    /// directory; for example, Data Source=data/app.db run from /srv gives /srv/data/app.db.
    /// </summary>
    private static string DatabasePath(IConfiguration configuration)
        => Path.GetFullPath(new SqliteConnectionStringBuilder(configuration.GetConnectionString("DefaultConnection")).DataSource);
}
