// Stand-in for the host program's SQL Server database: takes the app's connection string as the
// real EasyjobContextFactory does and opens the SQLite file that its Initial Catalog names. A
// missing file fails as a wrong catalog does.
using Microsoft.Data.SqlClient;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using PrilaTo.SelvaVel.Razor.DataAccess;
using PrilaTo.SelvaVel.Razor.Services;

namespace PrilaTo.Stubs.EasyjobDatabase;

public class SqliteEasyjobContextFactory(IServiceProvider serviceProvider) : IDbContextFactory<EasyjobContext>
{
    public EasyjobContext CreateDbContext()
    {
        var connectionString = serviceProvider.GetRequiredService<ConnectionSettingsService>().ConnectionString;
        var catalog = new SqlConnectionStringBuilder(connectionString).InitialCatalog;
        if (string.IsNullOrEmpty(catalog))
            throw new InvalidOperationException("The connection string names no database.");

        return Open(catalog, SqliteOpenMode.ReadWrite);
    }

    public static EasyjobContext Open(string file, SqliteOpenMode mode) => new(new DbContextOptionsBuilder<EasyjobContext>()
        .UseSqlite($"Data Source={file};Mode={mode}")
        .Options);
}
