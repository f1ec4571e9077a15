using System.Data.Common;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore.Diagnostics;

namespace PribeVik.Infrastructure.Persistence;

/// <summary>
/// The context opens an empty in-memory main database; this attaches the database file as [Ten],
/// so unqualified table names and the given "[Ten].[Tenant]" SQL both resolve to the file. It also makes instr,
/// which string.Contains becomes, ignore case as SQL Server's default collation does.
/// </summary>
public class AttachTenantDatabaseInterceptor(string databasePath) : DbConnectionInterceptor
{
    public override void ConnectionOpened(DbConnection connection, ConnectionEndEventData eventData)
    {
        IgnoreCaseInInstr(connection);
        if (Convert.ToInt64(Command(connection, "SELECT COUNT(*) FROM pragma_database_list WHERE name = 'Ten'").ExecuteScalar()) == 0)
            Command(connection, "ATTACH DATABASE $path AS Ten").ExecuteNonQuery();
    }

    public override async Task ConnectionOpenedAsync(DbConnection connection, ConnectionEndEventData eventData, CancellationToken cancellationToken = default)
    {
        IgnoreCaseInInstr(connection);
        if (Convert.ToInt64(await Command(connection, "SELECT COUNT(*) FROM pragma_database_list WHERE name = 'Ten'").ExecuteScalarAsync(cancellationToken)) == 0)
            await Command(connection, "ATTACH DATABASE $path AS Ten").ExecuteNonQueryAsync(cancellationToken);
    }

    private static void IgnoreCaseInInstr(DbConnection connection) =>
        ((SqliteConnection)connection).CreateFunction("instr", (string? text, string? part) =>
            text == null || part == null ? (long?)null : text.IndexOf(part, StringComparison.OrdinalIgnoreCase) + 1, isDeterministic: true);

    private DbCommand Command(DbConnection connection, string sql)
    {
        var command = connection.CreateCommand();
        command.CommandText = sql;
        var parameter = command.CreateParameter();
        parameter.ParameterName = "$path";
        parameter.Value = databasePath;
        command.Parameters.Add(parameter);
        return command;
    }
}
