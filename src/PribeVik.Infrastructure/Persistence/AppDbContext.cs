/*
 * EF Core context that builds its model by reflection over the domain assembly and attaches a
 * soft-delete and tenant filter to every root entity type. The tenant comes from
 * ICurrentUserService through CurrentTenantId, which the filters read on each query rather than
 * once when the model is built. Both save overloads call Stamp before saving, so audit and tenant
 * columns are filled on every repository write.
 */
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using PribeVik.Application.Iam.Interfaces;
using PribeVik.Domain.Entities.Core;
using PribeVik.Domain.Ten.Entities;

namespace PribeVik.Infrastructure.Persistence;

/// <summary>
/// Registers every BaseEntity of the Domain assembly, hides deleted rows and rows of other tenants
/// (tenant 0 rows are shared) and stamps the audit columns on save.
/// </summary>
public class AppDbContext(DbContextOptions<AppDbContext> options, ICurrentUserService currentUser) : DbContext(options)
{
    /// <summary>
    /// Referenced by the query filters; as an instance member, EF reads it from the context running
    /// the query, so each request is filtered by its own tenant.
    /// </summary>
    public long CurrentTenantId => currentUser.TenantId;

    protected override void ConfigureConventions(ModelConfigurationBuilder builder)
    {
        // SQLite cannot sum or order decimals; strings compare case-insensitively as on SQL Server.
        builder.Properties<decimal>().HaveConversion<double>();
        builder.Properties<string>().UseCollation("NOCASE");
    }

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        // Every concrete BaseEntity subclass becomes an entity type even when no configuration
        // class mentions it.
        foreach (var type in typeof(BaseEntity).Assembly.GetTypes()
                     .Where(t => t is { IsClass: true, IsAbstract: false } && t.IsSubclassOf(typeof(BaseEntity))))
        {
            modelBuilder.Entity(type);
        }

        // Configuration classes, the seed classes among them, run after registration so they can
        // refine those types.
        modelBuilder.ApplyConfigurationsFromAssembly(typeof(AppDbContext).Assembly);

        var applyFilter = typeof(AppDbContext).GetMethod(nameof(ApplyFilter), BindingFlags.NonPublic | BindingFlags.Instance)!;
        // Only root types get a filter because EF accepts query filters only on the root of a
        // hierarchy; ToList takes a snapshot before the model is changed.
        foreach (var entityType in modelBuilder.Model.GetEntityTypes()
                     .Where(e => e.BaseType == null && e.ClrType.IsSubclassOf(typeof(BaseEntity))).ToList())
        {
            // ApplyFilter is generic so its lambda can be typed on T; reflection supplies T for
            // each CLR type.
            applyFilter.MakeGenericMethod(entityType.ClrType).Invoke(this, [modelBuilder]);
        }
    }

    /// <summary>
    /// A current tenant of 0 turns tenant filtering off, and tenant-0 rows are visible to every
    /// tenant; e.g. with current tenant 5 only rows of tenants 0 and 5 are returned.
    /// </summary>
    private void ApplyFilter<T>(ModelBuilder modelBuilder) where T : BaseEntity
    {
        // The tenant registry is read before any tenant is known, so it only hides deleted rows.
        if (typeof(T) == typeof(Tenant))
            modelBuilder.Entity<T>().HasQueryFilter(e => !e.IsDeleted);
        else
            modelBuilder.Entity<T>().HasQueryFilter(e => !e.IsDeleted
                && (CurrentTenantId == 0 || e.TenantId == 0 || e.TenantId == CurrentTenantId));
    }

    public override int SaveChanges(bool acceptAllChangesOnSuccess)
    {
        Stamp();
        return base.SaveChanges(acceptAllChangesOnSuccess);
    }

    public override Task<int> SaveChangesAsync(bool acceptAllChangesOnSuccess, CancellationToken cancellationToken = default)
    {
        Stamp();
        return base.SaveChangesAsync(acceptAllChangesOnSuccess, cancellationToken);
    }

    private void Stamp()
    {
        // A missing or zero user id leaves CreatedBy null rather than 0.
        var userId = currentUser.UserId > 0 ? currentUser.UserId : (long?)null;
        foreach (var entry in ChangeTracker.Entries<BaseEntity>())
        {
            var e = entry.Entity;
            if (entry.State == EntityState.Added)
            {
                // A CreatedBy already set by the caller is kept.
                e.CreatedBy ??= userId;
                // Tenant rows never take a tenant; other new rows with tenant 0 get the caller's,
                // so a row saved through this context stays shared only when the caller's tenant
                // is also 0.
                if (e.TenantId == 0 && e is not Tenant) e.TenantId = currentUser.TenantId;
            }
            else if (entry.State == EntityState.Modified)
            {
                // Without a user, the previous ModifiedBy is kept while ModifiedDate still moves
                // forward.
                e.ModifiedBy = userId ?? e.ModifiedBy;
                e.ModifiedDate = DateTime.UtcNow;
            }
        }
    }
}
