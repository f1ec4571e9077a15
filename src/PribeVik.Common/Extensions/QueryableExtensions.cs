/*
 * Optional filtering, sorting and paging for listing queries: WhereIf adds a filter only when its
 * condition holds, OrderByIf builds an OrderBy or OrderByDescending call from a property name at
 * run time, and PageBy applies Skip and Take.
 */
using System.Linq.Expressions;

namespace PribeVik.Common.Extensions;

public static class QueryableExtensions
{
    public static IQueryable<T> WhereIf<T>(this IQueryable<T> query, bool condition, Expression<Func<T, bool>> predicate)
        => condition ? query.Where(predicate) : query;

    public static IEnumerable<T> WhereIf<T>(this IEnumerable<T> source, bool condition, Func<T, bool> predicate)
        => condition ? source.Where(predicate) : source;

    /// <summary>
    /// Orders by the named property (a dotted path reaches a related entity's property) when the condition holds.
    /// </summary>
    public static IQueryable<T> OrderByIf<T>(this IQueryable<T> query, bool condition, string? propertyName, bool descending)
    {
        if (!condition || string.IsNullOrWhiteSpace(propertyName))
            return query;

        var parameter = Expression.Parameter(typeof(T), "x");
        Expression body = parameter;
        foreach (var member in propertyName.Split('.'))
        {
            // Lookup ignores case, so "party.fullname" reaches Party and then FullName; an unknown
            // segment returns the query unsorted instead of throwing.
            var property = body.Type.GetProperty(member, System.Reflection.BindingFlags.IgnoreCase | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
            if (property == null)
                return query;
            body = Expression.Property(body, property);
        }

        var lambda = Expression.Lambda(body, parameter);
        // The type arguments are the entity and the final property type, and Quote keeps the
        // lambda as an expression tree so the query provider can translate the sort.
        var call = Expression.Call(typeof(Queryable), descending ? nameof(Queryable.OrderByDescending) : nameof(Queryable.OrderBy),
            new[] { typeof(T), body.Type }, query.Expression, Expression.Quote(lambda));
        return query.Provider.CreateQuery<T>(call);
    }

    /// <summary>
    /// Takes the 1-based page; a page size of zero or less returns every row.
    /// </summary>
    public static IQueryable<T> PageBy<T>(this IQueryable<T> query, int pageNumber, int pageSize)
        => pageSize <= 0 ? query : query.Skip((Math.Max(pageNumber, 1) - 1) * pageSize).Take(pageSize);
}
