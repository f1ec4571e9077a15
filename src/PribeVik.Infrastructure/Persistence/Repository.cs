/*
 * Generic repository over one DbSet of AppDbContext. Every write saves at once, so Stamp and the
 * query filters always apply. Reads are exposed as tracking or no-tracking queries. Entities read
 * through TableNoTracking come back detached, which is why Update reattaches them or copies their
 * values onto a tracked instance. Delete is a soft delete routed through Update.
 */
using Microsoft.EntityFrameworkCore;
using PribeVik.Application.Common.Interfaces;
using PribeVik.Domain.Entities.Core;

namespace PribeVik.Infrastructure.Persistence;

public class Repository<T>(AppDbContext context) : IRepository<T> where T : BaseEntity
{
    private readonly DbSet<T> _set = context.Set<T>();

    public IQueryable<T> Table => _set;
    public IQueryable<T> TableNoTracking => _set.AsNoTracking();

    public async Task<bool> Add(T entity)
    {
        await _set.AddAsync(entity);
        // Returns whether any row was written.
        return await context.SaveChangesAsync() > 0;
    }

    public async Task<bool> Add(IEnumerable<T> entities)
    {
        await _set.AddRangeAsync(entities);
        return await context.SaveChangesAsync() > 0;
    }

    public async Task<T> AddAndGetId(T entity)
    {
        // SaveChanges sets the generated Id on the entity, so the same instance is returned.
        await Add(entity);
        return entity;
    }

    public Task<bool> Update(T entity) => Update([entity]);

    public async Task<bool> Update(IEnumerable<T> entities)
    {
        foreach (var entity in entities)
        {
            // Entities the context already tracks are saved as they are.
            if (context.Entry(entity).State != EntityState.Detached) continue;
            // A detached copy of a row this context already tracks updates the tracked row.
            var tracked = _set.Local.FirstOrDefault(e => e.Id == entity.Id);
            // Copying values avoids tracking a second instance with the same key, which EF
            // refuses.
            if (tracked != null) context.Entry(tracked).CurrentValues.SetValues(entity);
            else _set.Update(entity);
        }
        await context.SaveChangesAsync();
        // Always true; a failing save throws instead.
        return true;
    }

    public Task Delete(T entity) => Delete([entity]);

    public async Task Delete(IEnumerable<T> entities)
    {
        var list = entities.ToList();
        list.ForEach(e => e.IsDeleted = true);
        // A soft delete marks only the given rows, not the rows loaded along with them.
        foreach (var e in list.Where(e => context.Entry(e).State == EntityState.Detached && _set.Local.All(t => t.Id != e.Id)))
            context.Entry(e).State = EntityState.Modified;
        // Entities just marked Modified pass Update's detached check, and detached copies of
        // tracked rows have their values, IsDeleted included, copied onto the tracked instance.
        await Update(list);
    }

    /// <summary>
    /// Mapped entity types are queried through their DbSet, so the query filters apply; any other
    /// result type runs as a plain SQL query with no filters.
    /// </summary>
    public async Task<List<TResult>> ExecuteSqlQuery<TResult>(string sql, params object[] parameters) where TResult : class
        => context.Model.FindEntityType(typeof(TResult)) != null
            ? await context.Set<TResult>().FromSqlRaw(sql, parameters).AsNoTracking().ToListAsync()
            : await context.Database.SqlQueryRaw<TResult>(sql, parameters).ToListAsync();
}
