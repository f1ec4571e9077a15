using PribeVik.Domain.Entities.Core;

namespace PribeVik.Application.Common.Interfaces;

/// <summary>
/// Data access for one entity type. Delete marks rows deleted; deleted rows are not read back.
/// </summary>
public interface IRepository<T> where T : BaseEntity
{
    IQueryable<T> Table { get; }
    IQueryable<T> TableNoTracking { get; }
    Task<bool> Add(T entity);
    Task<bool> Add(IEnumerable<T> entities);
    Task<T> AddAndGetId(T entity);
    Task<bool> Update(T entity);
    Task<bool> Update(IEnumerable<T> entities);
    Task Delete(T entity);
    Task Delete(IEnumerable<T> entities);
    Task<List<TResult>> ExecuteSqlQuery<TResult>(string sql, params object[] parameters) where TResult : class;
}
